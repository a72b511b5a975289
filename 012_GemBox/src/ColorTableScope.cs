/// <summary>
/// Whether a color table applies globally or locally; Global is the zero default.
/// </summary>
internal enum ColorTableScope
{
    Global = 0,
    Local = 1,
}
