/// <summary>
/// Line caps numbered 0 to 2, with a separate -1 member placed before them.
/// </summary>
internal enum PostScriptLineCap : int
{
    PostScriptGdiCap = -1,
    PostscriptFlatCap = 0,
    PostScriptRoundCap = 1,
    PostScriptSquareCap = 2,
}
