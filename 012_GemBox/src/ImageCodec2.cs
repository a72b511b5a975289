/*
 * PNG-only codec: every entry point checks for ImageFormat2.Png and otherwise throws or returns
 * false. Readers come from PngDecoder and are accepted only when IsStandardHeader holds, and
 * encoders wrap PngEncoder. ResizeImage decodes the first frame, resamples it as Bgra32 when khe
 * asks for a new size and encodes it into a new MemoryStream. TryCopyPixels instead resamples a
 * PixelFrame's pixel buffer in place and swaps in a new pooled buffer.
 */
using System;
using System.Buffers;
using System.IO;

internal sealed class ImageCodec2 : CodecBase2
{
    public ImageCodec2(){}

    public override string GetFormatName() => StringResources.GetString(1104354928);

    public override string GetExtension() => StringResources.GetString(1104354919);

    /// <summary>
    /// Never returns null: a non-PNG stream or a non-standard header throws NotSupportedException.
    /// </summary>
    public override ImageReader? CreateReader(Stream stream)
    {
        if (ImageReader.DetectFormat(stream, out var _) == ImageFormat2.Png) {
            var decoder = new PngDecoder(stream);
            if (decoder.IsStandardHeader()) {
                return decoder;
            }
        }
        throw new NotSupportedException();
    }

    public override bool CanHandleFormat(ImageFormat2 type) => type == ImageFormat2.Png;

    public override ImageEncoder2? CreateEncoder(EncodeOptions data) => data.gcc() == ImageFormat2.Png ? new PngEncoder(data.gca()) : throw new NotSupportedException();

    public override Stream? ResizeImage(Stream stream, double targetWidth, double targetHeight, double resolution)
    {
        using var image = this.CreateReader(stream);

        RasterImage sourceFrame = image.GetFrames().acei(0);
        int sourceWidth = sourceFrame.Width();
        int sourceHeight = sourceFrame.__n0eeaa02d111b4e8164b8bcec();
        ArrayPool<byte> pool = ArrayPool<byte>.Shared;
        // Stays the input stream if the pixel callback never assigns a new one.
        Stream outputStream = stream;

        sourceFrame.ReadPixels((pixels) =>
        {
            DisposableBuffer<byte>? temporaryBackground = null;
            try {
                int resizedWidth, resizedHeight;
                double scale;

                // khe sets the resized size even when it returns false; in that case the original
                // pixels are wrapped without a pool and encoded at that size.
                if (CodecBase2.khe(sourceWidth, sourceHeight, targetWidth, targetHeight, resolution, out resizedWidth, out resizedHeight, out scale)) {
                    temporaryBackground = BufferFactory<byte>.osj(ImageMath.amor(PixelFormat2.Bgra32, resizedWidth) * resizedHeight, pool, false);
                    ImageResampler.ResampleBilinear(4, pixels.Array, pixels.Offset, sourceWidth, sourceHeight,
                        temporaryBackground.apau.Array, 0, resizedWidth, resizedHeight);
                } else {
                    temporaryBackground = BufferFactory<byte>.osj(pixels, (ArrayPool<byte>)null, false);
                }

                // The capacity is only a hint of four bytes per pixel; the stream grows past it as
                // needed.
                outputStream = new MemoryStream(resizedWidth * resizedHeight * 4);
                var destinationStream = new PngEncoder(outputStream);
                destinationStream.SetCompressionLevel(3);
                using (destinationStream) {
                    // Source pixel data is passed on only when the color space of the source
                    // format is Rgb; otherwise null is passed.
                    destinationStream.Encode(RasterImage.Create(resizedWidth, resizedHeight, PixelFormat2.Bgra32, temporaryBackground, null,
                        ImageMath.amon(sourceFrame.GetFormat()) == ColorSpace.Rgb ? sourceFrame.GetPixelData() : null, resolution, resolution, null),
                        null, PixelFormat2.Default, null, null);
                }
            } finally {
                // Runs even when encoding throws, so the temporary buffer is disposed on every
                // path.
                temporaryBackground?.Dispose();
            }
        }, PixelFormat2.Bgra32, null, default(BlockLayout), pool);

        // Both streams are rewound; if no new stream was made, they are the same object.
        stream.Position = 0;
        outputStream.Position = 0;
        return outputStream;
    }

    public override bool TryOpen(DecodeRequest data, out ImageReader? image)
    {
        image = null;
        // A pbt() of zero or a non-PNG format refuses before any decoder is created.
        if (data.pbt() == 0 || data.aoln() != ImageFormat2.Png) {
            return false;
        }

        var result = new PngDecoder(data.aolp());
        if (!result.IsStandardHeader()) {
            return false;
        }

        image = result;
        return true;
    }

    public override bool TryEncode(EncodeOptions container)
    {
        if (container.pbt() == 0 || container.gcc() != ImageFormat2.Png) {
            return false;
        }

        this.khf(container);

        return true;
    }

    public override bool TryCopyPixels(ResizeOperation rect)
    {
        if (rect.pbt() == 0) {
            return false;
        }

        var pixels = rect.antm().__na594f07bb22a6f8f415d0cda();
        int width2 = pixels.Width();
        int height2 = pixels.__n0eeaa02d111b4e8164b8bcec();
        // Only shrinking or keeping the size is allowed: a target wider or taller than the current
        // frame returns false.
        if (rect.antq() > width2 || rect.anto() > height2) {
            return false;
        }

        if (!rect.antm().__n655209e490d61c3fa101ede1<PixelFrame>(out var container)) {
            return false;
        }

        var resultRgbData = BufferFactory<byte>.osj(ImageMath.amor(container.kmw().kni(), rect.antq()) * rect.anto(), container.ngp(), false);
        var rgbData = container.kmw().kng();

        // amol's result divided by 8 fills the slot that ResizeImage fills with 4 for Bgra32.
        ImageResampler.ResampleBilinear(ImageMath.amol(container.kmw().kni()) / 8, rgbData.Array, rgbData.Offset, width2, height2,
            resultRgbData.apau.Array, 0, rect.antq(), rect.anto());

        // The old array goes back to the pool only after resampling has read it; then width,
        // height and buffer are replaced one after another.
        container.ngp().Return(container.kmw().kng().Array);
        container.kmw().knd(rect.antq());
        container.kmw().knf(rect.anto());
        container.kmw().knh(resultRgbData.apau);

        return true;
    }
}
