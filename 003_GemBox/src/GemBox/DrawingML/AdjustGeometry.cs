namespace GemBox.DrawingML;

/// <summary>
/// Parsed once per shape type and cached by AdjustGeometries, so it must not change after
/// construction.
/// </summary>
internal sealed class AdjustGeometry
{
    /// <summary>
    /// Gets the formula entries that allow for the adjustment of the shape via a user interface.
    /// </summary>
    public AdjustGuide[] Values { get; }
    /// <summary>
    /// Gets the formula entries that are computed from adjust values and are not available for adjustment.
    /// </summary>
    public AdjustGuide[] Guides { get; }
    /// <summary>
    /// Gets the list of handles that are present for the geometry.
    /// </summary>
    public AdjustHandle[] Handles { get; }
    /// <summary>
    /// Gets the list of connection sites that are present for the geometry.
    /// </summary>
    public AdjustConnectionSite[] ConnectionSites { get; }
    /// <summary>
    /// Gets the definition for the text rectangle (rectangular region where the text is displayed) within this geometry.
    /// Only a single text rectangle is specified per geometry.
    /// </summary>
    public AdjustRect TextRectangle { get; }
    /// <summary>
    /// Gets the list of paths that make up this geometry.
    /// </summary>
    public AdjustPath[] Paths { get; }

	public AdjustGeometry(AdjustPath[] paths, AdjustGuide[]? values = null, AdjustGuide[]? guides = null, AdjustHandle[]? handles = null, AdjustConnectionSite[]? connectionSites = null, AdjustRect textRectangle = default)
	{
		this.Paths = paths;
		// Missing lists are replaced with empty arrays, so callers never need a null check, except
		// for Paths, which is stored as given.
		this.Values = values ?? Empty<AdjustGuide>.Array;
		this.Guides = guides ?? Empty<AdjustGuide>.Array;
		this.Handles = handles ?? Empty<AdjustHandle>.Array;
		this.ConnectionSites = connectionSites ?? Empty<AdjustConnectionSite>.Array;
		// With no text rectangle element, the default AdjustRect is kept.
		this.TextRectangle = textRectangle;
	}
}
