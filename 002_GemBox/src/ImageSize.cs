/// <summary>
/// Both dimensions are unsigned 16-bit values, so each runs from 0 to 65535 and stays fixed after
/// construction.
/// </summary>
internal sealed class ImageSize {
    private readonly ushort width;
    private readonly ushort height;
    /// <summary>
    /// Initializes a new instance of the <see cref="ImageSize"/> class.
    /// </summary>
    public ImageSize(ushort width, ushort height) {
        this.width = width;
        this.height = height;
    }
    /// <summary>
    /// Gets the width.
    /// </summary>
    public ushort Width() {
        return width;
    }
    /// <summary>
    /// Gets the height.
    /// </summary>
    public ushort Height() {
        return height;
    }
}
