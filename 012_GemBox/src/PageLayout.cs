/// <summary>
/// Page layout scope; Global is zero and is the default.
/// </summary>
internal enum PageLayout : int
{
    Global = 0,
    Local = 1,
}
