/*
 * Mutable holder that carries a pixel format, an image format and a data stream through a decode.
 * Each field stays at its default until its setter runs. Getters return whatever was last set,
 * with no checks.
 */
using System.Buffers;
using System.IO;

internal sealed class DecodeRequest : IOptions
{
    private PixelFormat3 contentDocument;
    private ImageFormat3 resourceDictionary;
    private Stream dataStream;

    public DecodeRequest()
    {
    }

    public PixelFormat3 GetContentDocument()
    {
        return contentDocument;
    }

    public void SetContentDocument(PixelFormat3 tileArea)
    {
        contentDocument = tileArea;
    }

    public ImageFormat3 GetResourceDictionary()
    {
        return resourceDictionary;
    }

    public void SetResourceDictionary(ImageFormat3 result)
    {
        resourceDictionary = result;
    }

    public Stream GetDataStream()
    {
        return dataStream;
    }

    public void SetDataStream(Stream outputStream)
    {
        dataStream = outputStream;
    }
}
