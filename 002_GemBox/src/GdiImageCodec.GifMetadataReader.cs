/*
 * For GIF sources, creates a FontSettings, passes it to bhfa.aziw and then fills it from the
 * bitmap's loop count, background index and palette properties, skipping any that are missing.
 * Other formats are left untouched, and the method returns true either way.
 */
using System;
using System.Drawing.Imaging;

partial class GdiImageCodec
{
    partial class BitmapFrameSource
    {
        internal sealed partial class GifMetadataReader
        {
            internal bool ReadMetadata(BitmapFrameSource a)
            {
                int i;
                byte[] paletteBytes;

                var image = a.GetBitmap();

                if (bhez.GetFormat() == ImageFormat3.Gif)
                {
                    FontSettings settings;
                    PropertyItem loopCount, backgroundIndex, palette;

                    bhfa.aziw(settings = new FontSettings());

                    loopCount = GetPropertyItemIfPresent(image, 0x5101);
                    if (loopCount != null)
                    {
                        var loopCountAsShort = BitConverter.ToUInt16(loopCount.Value, 0);
                        // A stored 0 stays 0, and any other count n becomes n + 1; for example, 3
                        // becomes 4.
                        settings.SetFormatVersion((ushort)(loopCountAsShort == 0 ? 0 : loopCountAsShort + 1));
                    }

                    backgroundIndex = GetPropertyItemIfPresent(image, 0x5103);
                    if (backgroundIndex != null)
                    {
                        // Only the first byte of the value is used.
                        var backgroundIndexByte = backgroundIndex.Value[0];
                        settings.SetFlags(backgroundIndexByte);
                    }

                    palette = GetPropertyItemIfPresent(image, 0x5102);
                    if (palette != null)
                    {
                        paletteBytes = palette.Value;
                        // Each group of three bytes makes one entry with 255 as its first
                        // constructor argument, so 768 bytes give 256 entries.
                        var colors = settings.Glyphs = new Brush4[paletteBytes.Length / 3];
                        for (i = 0; i < paletteBytes.Length; i += 3)
                            colors[i / 3] = new Brush4(255, paletteBytes[i], paletteBytes[i + 1], paletteBytes[i + 2]);
                    }
                }

                return true;
            }
        }
    }
}
