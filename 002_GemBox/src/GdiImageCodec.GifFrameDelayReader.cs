using System;

partial class GdiImageCodec
{
    partial class BitmapFrameSource
    {
        internal sealed partial class GifFrameDelayReader
        {
            /// <summary>
            /// Only GIF images get a frame delay; other formats return true unchanged.
            /// </summary>
            internal bool ReadFrameDelay(BitmapFrameSource a)
            {
                var image = a.GetBitmap();

                if (bhfu.GetFormat() == ImageFormat3.Gif)
                {
                    ImageDecodeSettings settings;
                    bhfv.bcoq(settings = new ImageDecodeSettings());

                    // GetPropertyItem throws when 0x5100 is absent, so the id list is checked
                    // first and a missing property yields null.
                    var frameDelay = Array.IndexOf(image.PropertyIdList, 0x5100) >= 0 ? image.GetPropertyItem(0x5100) : null;
                    if (frameDelay != null)
                    {
                        // The property holds one 4-byte delay per frame; bhfw selects the frame.
                        // Example: frame 2 reads bytes 8 to 11.
                        var delayAsInt = BitConverter.ToUInt32(frameDelay.Value, bhfw * 4);
                        // Convert `1/100 s` unit to `ms`.
                        settings.SetTimeout(TimeSpan.FromMilliseconds(delayAsInt * 10));
                    }
                }

                return true;
            }
        }
    }
}
