namespace External.Svg;

/// <summary>
/// Interface to implementers of transformable.
/// </summary>
internal interface ISvgTransformable
{
    /// <summary>
    /// The transform attribute is a list of transform definitions, which are applied in the order provided. 
    /// If multiple transform definitions are provided, then the overall transform is the result of 
    /// post-multiplying each transform definition in the list onto the transformation matrix which is 
    /// currently in effect (i.e., the combination is M1 x M2 x M3 x ...). 
    /// </summary>
    /// <remarks>
    /// For information about setting multiple transform definitions on an SVG element, 
    /// please see: http://www.w3.org/TR/SVG/coords.html#TransformAttribute
    /// </remarks>
    External.Svg.Transforms.SvgTransformCollection Transforms { get; set; }

    /// <summary>
    /// Sets the transformations on the specified renderer.
    /// </summary>
    /// <param name="renderer"></param>
    void PushTransforms(ISvgRenderer renderer);

    /// <summary>
    /// Resets the transformations on the specified renderer.
    /// </summary>
    /// <param name="renderer"></param>
    void PopTransforms(ISvgRenderer renderer);
}
