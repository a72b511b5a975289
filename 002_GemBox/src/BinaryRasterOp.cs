/// <summary>
/// Specifies the raster operation to use when drawing the pen.
/// </summary>
internal enum BinaryRasterOp {

	/// <summary>
	/// Specifies that the pixel is always 0.
	/// </summary>
	R2_BLACK = 1,

	/// <summary>
	/// Later members take implicit values, so this one is 2, R2_COPYPEN is 13 and R2_WHITE is 16;
	/// reordering renumbers them.
	/// </summary>
	R2_NOTMERGEPEN,

	R2_MASKNOTPEN,

	R2_NOTCOPYPEN,

	R2_MASKPENNOT,

	R2_NOT,

	R2_XORPEN,

	R2_NOTMASKPEN,

	R2_MASKPEN,

	R2_NOTXORPEN,

	/// <summary>
	/// Specifies that the pixel remains unchanged.
	/// </summary>
	R2_NOP,

	R2_MERGENOTPEN,

	R2_COPYPEN,

	R2_MERGEPENNOT,

	R2_MERGEPEN,

	/// <summary>
	/// Specifies that the pixel is always 1.
	/// </summary>
	R2_WHITE
}
