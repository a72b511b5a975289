/*
 * Wraps an image stream together with its SkiaSharp data and codec. A static table maps five Skia
 * encoded formats onto the program's ctb format values; any other format has no entry. Dispose
 * releases the codec and the data, clears both fields, and then disposes the base wrapper.
 */
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

internal sealed partial class ImageDecoder : bnq
{
    private sealed partial class ImageStream : amc<ImageDecoder.hr>
    {
        internal ImageStream(Stream stream, ctb imageFileFormat, SKData data, SKCodec codec) : base(stream, imageFileFormat)
        {
            imageData = data;
            imageCodec = codec;
        }

        static ImageStream()
        {
            formatMap = new Dictionary<SKEncodedImageFormat, ctb>()
            {
                { SKEncodedImageFormat.Bmp, ctb.Bmp },
                { SKEncodedImageFormat.Gif, ctb.Gif },
                { SKEncodedImageFormat.Ico, ctb.Icon },
                { SKEncodedImageFormat.Jpeg, ctb.Jpeg },
                { SKEncodedImageFormat.Png, ctb.Png }
            };
            seenEntries = new HashSet<amc<ImageDecoder.hr>.amd>();
        }

        public override void Dispose()
        {
            // Because the codec field is cleared, a second Dispose skips the Skia objects and only
            // reaches the base.
            if (imageCodec != null)
            {
                imageCodec.Dispose();
                imageCodec = null;
                imageData.Dispose();
                imageData = null;
            }
            base.Dispose();
        }
    }
}
