/// <summary>
/// Line joins: -2 is not set and -1 is GDI, then miter, round and bevel take 0, 1 and 2.
/// </summary>
internal enum LineJoinStyle
{
    PostScriptNotSet = -2,
    PostScriptGdiJoin,
    PostScriptMiterJoin,
    PostScriptRoundJoin,
    PostScriptBevelJoin
}
