/*
 * Describes an image's size, stride, resolution and flags, and decodes it onto a drawing surface.
 */
using System.Buffers;

internal interface IImageInfo
{
	int GetWidth();

	int GetHeight();

	int GetStride();

	double GetDpiX();

	double GetDpiY();

	Orientation3 GetInfo();

	/// <summary>
	/// The bool result reports whether the flag at the given index exists; value is only meaningful
	/// when it is true.
	/// </summary>
	bool TryGetFlag(int index, out bool value);

	/// <summary>
	/// The byte array pool lets implementations rent their working buffers instead of allocating
	/// them.
	/// </summary>
	void Decode(IDrawingSurface surface, IPageSetup pageSetup, ArrayPool<byte> pool);
}
