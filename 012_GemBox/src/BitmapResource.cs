/*
 * Turns the resolver's data into a 32-bit ARGB bitmap whose width is GetCode() and height
 * GetLength(), copying payload bytes straight into its locked pixel memory.
 */
using System.Drawing;

internal sealed class BitmapResource : ValueResolver<Image>
{
    internal BitmapResource(int code, int length, byte[] payload) : base(code, length, payload) { }

    protected override object ReadValue()
    {
        var bitmap = new Bitmap(GetCode(), GetLength(), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        var data = bitmap.LockBits(new Rectangle(0, 0, GetCode(), GetLength()), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        var ptr = data.Scan0;
        var payload = GetPayload();
        long capacity = (long)System.Math.Abs(data.Stride) * data.Height;
        // Capped at the locked buffer size: excess payload is dropped, and a short payload leaves
        // later pixels untouched.
        int count = (int)System.Math.Min(payload.Length, capacity);
        System.Runtime.InteropServices.Marshal.Copy(payload, 0, ptr, count);
        bitmap.UnlockBits(data);
        return bitmap;
    }
}
