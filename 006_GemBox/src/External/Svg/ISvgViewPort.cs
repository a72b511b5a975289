namespace External.Svg;

/// <summary>
/// Interface for svg view port.
/// </summary>
internal interface ISvgViewPort
{
    /// <summary>
    /// Specifes both the position and size of the viewport rectangle in user space.
    /// </summary>
    SvgViewBox ViewBox { get; set; }

    /// <summary>
    /// Specifies the aspect ratio of the viewBox
    /// </summary>
    SvgAspectRatio AspectRatio { get; set; }

    /// <summary>
    /// Specifies what is done when content exceeds the bounds of the element that established the viewport.
    /// </summary>
    SvgOverflow Overflow { get; set; }
}
