/// <summary>
/// Specifies the content characteristics of the jpx file.
/// </summary>
internal enum ImageContentFlags : uint
{
	/// <summary>
	/// The image is intended to reproduce substantially all of the useful visual information
	/// that appears in the page images.
	/// </summary>
	FullImage = 0,

	/// <summary>
	/// The image is a low-resolution sample that enables feedback without the need
	/// for complete content of the page.
	/// </summary>
	Preview = 1,

	/// <summary>
	/// The image is intended to represent a single page of a possibly multipage document.
	/// </summary>
	SinglePage = 2,

	/// <summary>
	/// Bit mask for transparency data.
	/// </summary>
	TransparencyMask = 4,

	/// <summary>
	/// The image is a low-resolution sample that enables the reader to see a page
	/// image in its entirety, but without sufficient resolution to guarantee the visibility
	/// of small marks on the page.
	/// </summary>
	AlternativePreview = 0x00010000,

	/// <summary>
	/// The image contains multiple regions having different content characteristics
	/// (e.g., JPEG2000 Core together with a binary region).
	/// </summary>
	MixedRasterContent = 8,
}
