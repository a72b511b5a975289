/*
 * Builds a 32-bit ARGB System.Drawing Bitmap from the stored width, height and raw byte buffer
 * when the value is asked for.
 */
using System;

internal sealed class RawBitmapImage : ValueHolder<System.Drawing.Image>
{
	internal RawBitmapImage(int width, int height, byte[] bitmap)
		: base(width, height, bitmap)
	{
	}

	protected override object GetRawValue()
	{
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(GetWidth(), GetHeight(), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, GetWidth(), GetHeight()), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan = bitmapData.Scan0;
		// Copies the whole buffer to Scan0 in one block. At 32bpp a 2x2 image spans 16 bytes.
		System.Runtime.InteropServices.Marshal.Copy(GetData(), 0, scan, GetData().Length);
		bitmap.UnlockBits(bitmapData);
		return bitmap;
	}
}
