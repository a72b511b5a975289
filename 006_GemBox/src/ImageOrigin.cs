/// <summary>
/// Image origins.
/// </summary>
internal enum ImageOrigin
{
    /// <summary>
    /// BottomLeft is 0, so an unset origin is bottom-left, not top-left.
    /// </summary>
    BottomLeft = 0,
    BottomRight = 1,
    TopLeft = 2,
    TopRight = 3
}
