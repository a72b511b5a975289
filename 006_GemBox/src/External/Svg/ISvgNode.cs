namespace External.Svg;

/// <summary>
/// The most basic SVG element.
/// </summary>
internal interface ISvgNode
{
    /// <summary>
    /// The XML content for this node.
    /// </summary>
    string Content { get; }

    /// <summary>
    /// Clones current instance.
    /// </summary>
    /// <returns>Deep copy of current instance.</returns>
    ISvgNode DeepCopy();
}
