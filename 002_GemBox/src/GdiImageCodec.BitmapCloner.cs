/*
 * Clones the frame's bitmap over its full area into pixel format bhex and wraps the copy in a new
 * source built from bhew's stream and format; any exception returns null.
 */
using System.Drawing;

partial class GdiImageCodec
{
    partial class BitmapFrameSource
    {
        internal sealed partial class BitmapCloner
        {
            internal BitmapFrameSource CloneFrame(BitmapFrameSource a)
            {
                try
                {
                    var image = a.GetBitmap();
                    image = image.Clone(new Rectangle(default, image.Size), bhex);
                    var format = image.PixelFormat;

                    return new BitmapFrameSource(bhew.GetStream(), bhew.GetFormat(), image);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
