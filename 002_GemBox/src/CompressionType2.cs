/// <summary>
/// Specifies compression algorithms, also called codecs, used for image stream compression.
/// </summary>
internal enum CompressionType2 : ushort {

	/// <summary>
	/// Invalid.
	/// </summary>
	Invalid,

	/// <summary>
	/// No compression.
	/// </summary>
	None,

	/// <summary>
	/// CCITT T.4 bi-level encoding, which is the basis of the Group 3 standard. This
	/// provides 1 bit/pixel compression and currently is only supported for bi-level data.
	/// </summary>
	Ccitt1D,

	/// <summary>
	/// CCITT T.4 bi-level encoding/decoding, which is the
	/// basis of the Group 3 standard. This provides 1 bit/pixel compression
	/// and currently is only supported for bi-level data.
	/// </summary>
	CcittGroup3Fax,

	/// <summary>
	/// CCITT T.6 bi-level encoding/decoding, which is the basis of the Group 4 standard.
	/// This provides 1 bit/pixel compression and currently is only supported for bi-level
	/// data.
	/// </summary>
	CcittGroup4Fax,

	/// <summary>
	/// Lempel-Ziv-Welch compression.
	/// </summary>
	Lzw,

	/// <summary>
	/// Old-style JPEG.
	/// </summary>
	OldJpeg,

	/// <summary>
	/// JPEG DCT compression. For colorimetric data, use the method defined in
	/// Adobe Photoshop Tech Note #2, March 28, 1993.
	/// </summary>
	Jpeg,

	/// <summary>
	/// ZLIB deflate compression/decompression.
	/// </summary>
	Deflate,

	/// <summary>
	/// Specifies CCITT recommendation T.82 compression.
	/// </summary>
	ItuTRecT82,

	/// <summary>
	/// Specifies CCITT recommendation T.43 colour compression.
	/// </summary>
	ItuTRecT43,

	/// <summary>
	/// Specifies the NeXT 2-bit RLE algorithm.
	/// </summary>
	NeXT = 32766,

	/// <summary>
	/// Macintosh RLE compression/decompression.
	/// </summary>
	PackBits = 32773,

	/// <summary>
	/// ThunderScan 4-bit RLE compression/decompression.
	/// </summary>
	ThunderScan = 32809,

	/// <summary>
	/// ZLIB deflate compression/decompression.
	/// </summary>
	OldDeflate = 32946
}
