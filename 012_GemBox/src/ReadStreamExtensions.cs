/*
 * Reads an Extent from a stream by wrapping it in a ByteSource and handing that to the decoder.
 * Any DecodeException is turned into an ImageLoadException carrying the decoder's handle.
 */
using System;
using System.Threading;

/// <exclude />
internal static class ReadStreamExtensions
{
    private static class ExceptionFactoryHolder
    {
        public static Func<DecodeException, Handle, ImageLoadException>? Factory;
    }

    public static Extent ReadFrom(this ImageDecoder2 decoder, RenderContext context, System.IO.Stream stream, CancellationToken token)
    {
        // The ByteSource is disposed in finally, whether decoding succeeds, fails or is cancelled.
        ByteSource source = new ByteSource(context, stream);
        try
        {
            return decoder.ReadExtent(source, token);
        }
        catch (DecodeException ex)
        {
            throw new ImageLoadException(decoder.GetHandle(), ex);
        }
        finally
        {
            ((IDisposable)source).Dispose();
        }
    }

    private static ImageLoadException CreateException(DecodeException error, Handle handle)
    {
        return new ImageLoadException(handle, error);
    }
}
