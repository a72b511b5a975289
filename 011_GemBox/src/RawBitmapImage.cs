/*
 * Builds a 32-bit ARGB GDI+ bitmap at the stored size and copies the raw content bytes straight
 * into its locked pixel memory.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal sealed class RawBitmapImage : ContentLoader<Image>
{
	internal RawBitmapImage(int width, int height, byte[] content) :
		base(width, height, content) { }

	protected override object CreateImage()
	{
		var content = new Bitmap(GetWidth(), GetHeight(), PixelFormat.Format32bppArgb);
		var bitmapData = content.LockBits(
			new Rectangle(0, 0, GetWidth(), GetHeight()),
			ImageLockMode.ReadWrite, content.PixelFormat
		);

		var pointer = bitmapData.Scan0;

		// One block is copied from Scan0, so the content must already follow the bitmap's row
		// stride and byte order and be no longer than the locked buffer.
		Marshal.Copy(GetContent(), 0, pointer, GetContent().Length);

		content.UnlockBits(bitmapData);

		return content;
	}
}
