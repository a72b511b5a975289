namespace External.Svg;

/// <summary>
/// Defines the clip rule, either nonzero or evenodd, to be used for determining clipping.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(SvgClipRuleConverter))]
internal enum SvgClipRule
{
    /// <summary>
    /// Represents the nonzero winding rule which determines the "insideness" of a point in the shape.
    /// </summary>
    NonZero,

    /// <summary>
    /// Represents a rule that determines the "insideness" of a point on the canvas by drawing a ray from that 
    /// point to infinity in any direction and then examining the places where a segment of the shape crosses 
    /// the ray. Starting with a count of zero, add one each time a path segment crosses the ray from left to 
    /// right and subtract one each time a path segment crosses the ray from right to left. After counting the 
    /// crossings, if the result is zero then the point is outside the path. Otherwise, it is inside.
    /// </summary>
    EvenOdd,

    /// <summary>
    /// Default value.
    /// </summary>
    Inherit
}
