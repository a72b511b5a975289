/// <summary>
/// Drawing markup formats.
/// </summary>
internal enum MarkupFormat
{
    /// <summary>
    /// DrawingML_VML is 0, so the default names both formats together.
    /// </summary>
    DrawingML_VML = 0,
    DrawingML = 1,
    VML = 2
}
