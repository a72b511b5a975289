/// <summary>
/// Specifies the mapping mode used to measure and display metafile text.
/// </summary>
internal enum MaskState {

	/// <summary>
	/// One unit maps to one device pixel.
	/// </summary>
	MM_TEXT = 1,

	/// <summary>
	/// One unit maps to 0.1 mm.
	/// </summary>
	MM_LOMETRIC,

	/// <summary>
	/// One unit maps to 0.01 mm.
	/// </summary>
	MM_HIMETRIC,

	/// <summary>
	/// One unit maps to 0.01 inch.
	/// </summary>
	MM_LOENGLISH,

	/// <summary>
	/// One unit maps to 0.001 inch.
	/// </summary>
	MM_HIENGLISH,

	/// <summary>
	/// One unit maps to 1/1440 inch, or 1 twip.
	/// </summary>
	MM_TWIPS,

	/// <summary>
	/// One unit maps to the unit established using functions such as
	/// SetWindowExtEx and SetViewportExtEx,
	/// and the units along the axes are equally scaled.
	/// </summary>
	MM_ISOTROPIC,

	/// <summary>
	/// One unit maps to the unit established using functions such as
	/// SetWindowExtEx and SetViewportExtEx,
	/// and the units along the axes are not constrained to be equally scaled.
	/// </summary>
	MM_ANISOTROPIC
}
