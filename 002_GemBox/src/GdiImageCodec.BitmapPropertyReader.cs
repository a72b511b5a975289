/*
 * Reads the size, resolution, pixel format, palette and an ICC property item from a frame source's
 * bitmap through the single instance Instance2. Each getter throws once the source is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

partial class GdiImageCodec
{
    partial class BitmapFrameSource
    {
        [Serializable]
        internal sealed partial class BitmapPropertyReader
        {
            static BitmapPropertyReader()
            {
                Instance2 = new BitmapPropertyReader();
            }

            internal Size GetSize(BitmapFrameSource a) => a.GetBitmap().Size;

            internal (double, double) GetResolution(BitmapFrameSource a)
            {
                var image = a.GetBitmap();

                // Without the HasRealDpi flag, both axes are NaN.
                if ((image.Flags & (int)ImageFlags.HasRealDpi) != 0)
                {
                    double x = image.HorizontalResolution;
                    double y = image.VerticalResolution;

                    // The negated comparison turns zero, negative and NaN values into NaN.
                    if (!(x > 0))
                        x = double.NaN;
                    if (!(y > 0))
                        y = double.NaN;

                    return (x, y);
                }
                else
                {
                    return (double.NaN, double.NaN);
                }
            }

            internal PixelFormat GetPixelFormat(BitmapFrameSource a) => a.GetBitmap().PixelFormat;

            internal ColorPalette GetPalette(BitmapFrameSource a) => a.GetBitmap().Palette;

            /// <summary>
            /// This relies on an explicit conversion from Color to Brush4.
            /// </summary>
            internal Brush4 ToBrush(Color a) => (Brush4)a;

            /// <summary>
            /// Returns null when property 0x8773 is absent.
            /// </summary>
            internal PropertyItem GetIccProfile(BitmapFrameSource a) => GetPropertyItemIfPresent(a.GetBitmap(), 0x8773);
        }
    }
}
