namespace External.Svg;

/// <summary>
/// Interface for clipable
/// </summary>
internal interface ISvgClipable
{
    /// <summary>
    /// The clip-path property provides the ability to clip rendering of a specific SVG element by applying a clipping path.
    /// </summary>
    System.Uri ClipPath { get; set; }

    /// <summary>
    /// Defines the clip rule, either nonzero or evenodd, to be used for determining clipping.
    /// </summary>
    SvgClipRule ClipRule { get; set; }

    /// <summary>
    /// Set the clip for the specified renderer
    /// </summary>
    /// <param name="renderer"></param>
    void SetClip(ISvgRenderer renderer);
}
