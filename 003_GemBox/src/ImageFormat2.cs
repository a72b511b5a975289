/// <summary>Image uri kind.</summary>
internal enum ImageFormat2
{
	/// <summary>JPEG picture reference</summary>
	JPEG,
	/// <summary>TIFF picture reference</summary>
	TIFF
}
