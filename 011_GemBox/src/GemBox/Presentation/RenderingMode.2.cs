namespace GemBox.Presentation
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public enum RenderingMode { Default, WPF, Skia, Internal }
}
