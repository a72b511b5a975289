/// <summary>
/// Specifies the different brush styles.
/// </summary>
internal enum BrushStyle : int
{
	/// <summary>
	/// Defines a solid brush.
	/// </summary>
	BS_SOLID = 0,
	
	/// <summary>
	/// Defines a null (hollow) brush.
	/// </summary>
	BS_NULL = 1,   
	
	/// <summary>
	/// Defines a hatched brush.
	/// </summary>
	BS_HATCHED = 2,   
	
	/// <summary>
	/// Defines a pattern brush.
	/// </summary>
	BS_PATTERN = 3,
	
	/// <summary>
	/// Values follow the Windows BS_ brush-style constants from 0 to 9, so every number, including
	/// this one and BS_DIBPATTERNPT, must stay unchanged.
	/// </summary>
	BS_INDEXED = 4,   
	
	/// <summary>
	/// Defines a device-independent bitmap(DIB) pattern brush.
	/// </summary>
	BS_DIBPATTERN = 5, 
	
	BS_DIBPATTERNPT = 6,

	/// <summary>
	/// Defines an 8x8 monochrome or colored pattern brush.
	/// </summary>
	BS_PATTERN8X8 = 7,
	
	/// <summary>
	/// Defines an 8x8 monochrome or colored device-independent bitmap(DIB) pattern brush.
	/// </summary>
	BS_DIBPATTERN8X8 = 8,

	/// <summary>
	/// Defines an 8x8 monochrome pattern brush.
	/// </summary>
	BS_MONOPATTERN = 9
}
