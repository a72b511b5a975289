using System;
using System.Buffers.Text;
using System.IO;
using System.Threading;

// <summary>
// Serves to serialize IMAGE files.
// </summary>
internal sealed class PnmEncoderCore : ImageEncoder4
{
    public PnmEncoderCore(RenderContext configuration, ILayoutProperties options)
    {
        this.configuration = configuration;
        this.options = options;
    }

    #region Write OBJECT
    // <summary>
    // Writes the image to the <paramref name="targetStream"/>.
    // </summary>
    public void Encode<TPixel>(BufferDescriptor<TPixel> imageValue, Stream targetStream, CancellationToken cancellationToken)
        where TPixel : unmanaged, IElement<TPixel>
    {
        Guard.NotNull<BufferDescriptor<TPixel>>(imageValue, StringResources.GetString(1104319459));
        Guard.NotNull<Stream>(targetStream, StringResources.GetString(1104342625));
        this.SetState(imageValue);
        Byte signature = this.GetSignature();
        // Writes IMAGE header.
        this.WriteHeader(targetStream, signature, SizeExtensions.ToSize(imageValue));
        this.WriteBody(targetStream, imageValue.Frame.Pixels);
        targetStream.Flush();
    }
    // <summary>
    // Sets state of this <see cref="PnmEncoderCore"/> instance.
    // </summary>
    private void SetState<TPixel>(BufferDescriptor<TPixel> imageValue)
        where TPixel : unmanaged, IElement<TPixel>
    {
        this.configuration = ImageExtensions2.GetConfiguration((Element2)imageValue);
        PnmMetadata metadata = GifHelper.GetPnmMetadata(imageValue.GetMetadata());
        this.encodingStyle = this.options.GetEncodingStyle() ?? metadata.GetEncodingStyle();
        this.colorType = this.options.GetColorType() ?? metadata.GetColorType();
        if (this.colorType != PbmColorType.BlackAndWhite)
            this.sampleSize = this.options.GetSampleSize() ?? metadata.GetSampleSize();
        else
            this.sampleSize = SampleSize.Bit;
    }
    // <summary>
    // Returns the signature based on the color type and the encoding style.
    // </summary>
    private Byte GetSignature()
    {
        Byte signature;
        if (this.colorType == PbmColorType.BlackAndWhite)
        {
            if (this.encodingStyle == EncodingStyle.Plain)
                signature = 49;
            else
                signature = 52;
        }
        else if (this.colorType == PbmColorType.Grayscale)
        {
            if (this.encodingStyle == EncodingStyle.Plain)
                signature = 50;
            else
                signature = 53;
        }
        else
        {
            if (this.encodingStyle == EncodingStyle.Plain)
                signature = 51;
            else
                signature = 54;
        }
        return signature;
    }
    #endregion
    #region Header and color palette
    // <summary>
    // Writes IMAGE file internal fields 1-4.
    // </summary>
    private void WriteHeader(Stream targetStream, Byte signature, Handle imageSize)
    {
        Span<Byte> buffer = stackalloc Byte[128];

        // Writing the internal fields.
        Int32 writeIndex = 3;
        buffer[0] = 80; // This is internal field 1 - "P".
        buffer[1] = signature; // This is internal field 1 - "Pn".
        buffer[2] = 10; // This is internal field 2 - "\n" (10,0x0A).
        Utf8Formatter.TryFormat(imageSize.GetWidth(), buffer.Slice(writeIndex), out Int32 segmentLength);
        writeIndex += segmentLength;
        buffer[writeIndex++] = 32; // This is internal field 3 - " " (32,0x20).
        Utf8Formatter.TryFormat(imageSize.GetHeight(), buffer.Slice(writeIndex), out segmentLength);
        writeIndex += segmentLength;
        buffer[writeIndex++] = 10; // This is internal field 3 - "\n" (10,0x0A).
        // Internal field 4 is additionally written only when the color type is not black and white.
        // This is internal field 4 - "255\n" (0x32,0x35,0x35,0x0A).
        // This is internal field 4 - "65535\n" (0x36,0x35,0x35,0x33,0x35,0x0A).
        if (this.colorType != PbmColorType.BlackAndWhite)
        {
            Utf8Formatter.TryFormat(this.sampleSize == SampleSize.Short ? UInt16.MaxValue : Byte.MaxValue, buffer.Slice(writeIndex), out segmentLength);
            writeIndex += segmentLength;
            buffer[writeIndex++] = 10;
        }
        StreamReadHelper.Write(targetStream, buffer, 0, writeIndex);
    }
    // <summary>
    // Writes IMAGE file BODY to the <paramref name="targetStream"/>.
    // </summary>
    private void WriteBody<TPixel>(Stream targetStream, CommandList<TPixel> pixels)
        where TPixel : unmanaged, IElement<TPixel>
    {
        if (this.encodingStyle == EncodingStyle.Plain)
            PlainPixelWriter.WritePixels(this.configuration, targetStream, pixels, this.colorType, this.sampleSize);
        else
            PixelDataWriter.WritePixels(this.configuration, targetStream, pixels, this.colorType, this.sampleSize);
    }
    #endregion
    #region Fields
    private RenderContext configuration;
    private readonly ILayoutProperties options;
    private EncodingStyle encodingStyle;
    private PbmColorType colorType;
    private SampleSize sampleSize;
    #endregion
}
