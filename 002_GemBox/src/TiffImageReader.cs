/*
 * Passes the stream to the base decoder tagged as TIFF and adds no behaviour of its own.
 */
#pragma warning disable IDE0022 // Use block body for methods
#pragma warning disable 165

using System.IO;

internal sealed class TiffImageReader : ImageDecoder3
{
    public TiffImageReader(Stream stream) : base(stream, ImageFormat3.Tiff)
    {
    }
}
