/*
 * Routes decoded sample data to a row writer chosen by colour layout and sample size. It also
 * offers extension helpers on image elements: picking an encoder from a file extension, reaching
 * the render configuration, frame data and row memory, and running operations. An abstract blender
 * adapts an object-typed blit interface to int arrays. The PixelWriter static constructor sets
 * white and black to 255 and 0 once, before first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class PixelWriter
{
    static PixelWriter()
    {
        white = new PixelValueB(byte.MaxValue);
        black = new PixelValueB(0);
    }

    /// <summary>
    /// Grayscale and Rgb each pick a byte or non-byte writer by sample size. Any other layout goes
    /// to ajbw, whatever the sample size.
    /// </summary>
    public static void WriteImageData<TPixel>(RenderContext context, RowAccessor<TPixel> rows, ByteSource source, PbmColorType layout, SampleSize sampleSize) where TPixel : unmanaged, IElement<TPixel>
    {
        if (layout == PbmColorType.Grayscale)
        {
            if (sampleSize == SampleSize.Byte)
            {
                ajbs(context, rows, source);
            }
            else
            {
                ajbt(context, rows, source);
            }
        }
        else if (layout == PbmColorType.Rgb)
        {
            if (sampleSize == SampleSize.Byte)
            {
                ajbu(context, rows, source);
            }
            else
            {
                ajbv(context, rows, source);
            }
        }
        else
        {
            ajbw(context, rows, source);
        }
    }
}

internal static class ImageExtensions2
{
    /// <summary>
    /// Path.GetExtension keeps the leading dot, so "a.png" looks up ".png". When no format matches,
    /// or a format has no encoder, a NotSupportedException is thrown whose message lists what is
    /// registered.
    /// </summary>
    public static EncoderBase GetEncoderForFile(this Element2 element, string path)
    {
        Guard.hnr<string>(path, StringResources.GetString(1104334036));

        string extension = Path.GetExtension(path);
        FormatKey format = GetConfiguration(element).GetPipeline().yxu(extension);

        if (format == null)
        {
            StringBuilder message = new StringBuilder();
            // The constructor numbers are only capacity hints for the literal length and hole
            // count; they do not limit the message.
            StringBuilder.AppendInterpolatedStringHandler handler = new StringBuilder.AppendInterpolatedStringHandler(67, 1, message);
            handler.AppendLiteral(StringResources.GetString(1104334021));
            handler.AppendFormatted(extension);
            handler.AppendLiteral(StringResources.GetString(1104334062));
            message.AppendLine(ref handler);

            // Each registered format adds a line with its display name and its values joined by a
            // resource separator.
            foreach (FormatKey registered in GetConfiguration(element).GetBundles())
            {
                message.AppendFormat(StringResources.GetString(1104333876), registered.GetDisplayName(), string.Join(StringResources.GetString(1104334798), registered.__n479fd661cf9cf076bebe9881()), Environment.NewLine);
            }
            throw new NotSupportedException(message.ToString());
        }

        EncoderBase encoder = GetConfiguration(element).GetPipeline().yyb(format);
        if (encoder == null)
        {
            StringBuilder message2 = new StringBuilder();
            StringBuilder.AppendInterpolatedStringHandler handler2 = new StringBuilder.AppendInterpolatedStringHandler(89, 2, message2);
            handler2.AppendLiteral(StringResources.GetString(1104334021));
            handler2.AppendFormatted(extension);
            handler2.AppendLiteral(StringResources.GetString(1104333858));
            handler2.AppendFormatted(format.GetDisplayName());
            handler2.AppendLiteral(StringResources.GetString(1104334062));
            message2.AppendLine(ref handler2);
            // In this case the message lists every registered format together with its encoder's
            // type name.
            foreach (KeyValuePair<FormatKey, EncoderBase> registered in GetConfiguration(element).GetPipeline().apbj)
            {
                message2.AppendFormat(StringResources.GetString(1104333876), registered.Key, registered.Value.GetType().Name, Environment.NewLine);
            }
            throw new NotSupportedException(message2.ToString());
        }

        return encoder;
    }

    public static void Apply(this Element2 element, cvf operation)
    {
        element.__n4abf4f0d57b61a5b634519db(operation);
    }

    public static Task RunAsync(this Element2 element, agd operation, CancellationToken cancellationToken)
    {
        return element.__nef0273567de382f51b5923ff(operation, cancellationToken);
    }

    public static RenderContext GetConfiguration(this Element2 element)
    {
        return GetConfiguration((IImageInfoProvider)element);
    }

    public static RenderContext GetConfiguration(this ImageBase2 image)
    {
        return GetConfiguration((IImageInfoProvider)image);
    }

    /// <summary>
    /// A null provider, or a provider whose GetInfo() returns null, falls back to the default
    /// context.
    /// </summary>
    private static RenderContext GetConfiguration(IImageInfoProvider provider)
    {
        return provider?.GetInfo() ?? RenderContext.GetDefault();
    }

    /// <summary>
    /// Throws ArgumentNullException when the source, or any link in the chain to the frame storage,
    /// is null.
    /// </summary>
    public static IMemorySegmentList<TPixel> GetFrameData<TPixel>(this CommandList<TPixel> source) where TPixel : unmanaged, IElement<TPixel>
    {
        bp<TPixel> frames = source?.aowx.Storage.aowg;
        if (frames == null)
        {
            throw new ArgumentNullException(StringResources.GetString(1104333889));
        }
        return frames;
    }

    /// <summary>
    /// rowIndex is checked against 0 and against the image height before that row's memory is
    /// fetched.
    /// </summary>
    public static Memory<TPixel> GetPixelMemory<TPixel>(this CommandList<TPixel> source, int rowIndex) where TPixel : unmanaged, IElement<TPixel>
    {
        Guard.hnr<CommandList<TPixel>>(source, StringResources.GetString(1104333951));
        Guard.hnw(rowIndex, 0, StringResources.GetString(1104333922));
        Guard.hnt(rowIndex, source.GetHeight(), StringResources.GetString(1104333922));
        return source.aowx.afqy(rowIndex);
    }

    /// <summary>
    /// Same checks as the CommandList overload, with the height taken from the descriptor.
    /// </summary>
    public static Memory<TPixel> GetPixelMemory<TPixel>(this BufferDescriptor<TPixel> source, int rowIndex) where TPixel : unmanaged, IElement<TPixel>
    {
        Guard.hnr<BufferDescriptor<TPixel>>(source, StringResources.GetString(1104333951));
        Guard.hnw(rowIndex, 0, StringResources.GetString(1104333922));
        Guard.hnt(rowIndex, source.__n0eeaa02d111b4e8164b8bcec(), StringResources.GetString(1104333922));
        return source.apdc.aovm.aowx.afqy(rowIndex);
    }

    /// <summary>
    /// Falls back to the default context's allocator when the provider has no configuration.
    /// </summary>
    internal static MemoryAllocatorBase GetOptions(this IImageInfoProvider provider) => GetConfiguration(provider).GetAllocator();
}

/// <summary>
/// Kind 3 marks this blender family. The object-typed overrides cast every buffer to int[], so an
/// array of any other type throws InvalidCastException, while null passes through as null.
/// </summary>
internal abstract class PixelBlenderBase : GlyphInfo
{
    public abstract void Blit(int[] source, int p1, int p2, int p3, int[] target, int p4, int p5, int[] alpha, int p6, int p7);

    public abstract void BlendBlit(int[] source, int p1, int p2, int p3, int[] target, int p4, int p5, int[] alpha, int p6, int p7);

    public override int Kind => 3;

    public override void Blit(object source, int p1, int p2, int p3, object target, int p4, int p5, object alpha, int p6, int p7)
    {
        Blit((int[])source, p1, p2, p3, (int[])target, p4, p5, (int[])alpha, p6, p7);
    }

    public override void BlendBlit(object source, int p1, int p2, int p3, object target, int p4, int p5, object alpha, int p6, int p7)
    {
        BlendBlit((int[])source, p1, p2, p3, (int[])target, p4, p5, (int[])alpha, p6, p7);
    }
}
