/*
 * Holds an optional bit depth and a compression mode, which starts as cml.RunLength, for encoding
 * a Canvas3 image into a stream. Both the synchronous and the cancellable asynchronous path wrap
 * this encoder and RenderScheduler.avsp of the image in a new cf, then hand it with the image and
 * stream to jce.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal sealed class ImageEncoder2 : ImageEncoderBase, IEncoderOptions {
    private ColorDepth? bitDepth;
    private cml compressionMode = cml.RunLength;
    public ImageEncoder2() {
    }
    [SpecialName]
    public ColorDepth? GetBitDepth() => bitDepth;
    public void SetBitDepth(ColorDepth? value) => bitDepth = value;
    [SpecialName]
    public cml GetCompressionMode() => compressionMode;
    public void SetCompressionMode(cml value) => compressionMode = value;
    public void Encode<TPixel>(Canvas3<TPixel> image, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
    {
        jce.bykv<TPixel>(new cf(this, RenderScheduler.avsp(image)), image, stream);
    }
    public Task EncodeAsync<TPixel>(Canvas3<TPixel> image, Stream stream, CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
    {
        return jce.byku<TPixel>(new cf(this,
            RenderScheduler.avsp(image)),
            image, stream, cancellationToken);
    }
}
