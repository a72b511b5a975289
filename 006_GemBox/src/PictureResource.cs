/*
 * Turns a document Picture into image bytes and a format, reading the picture stream lazily on the
 * first GetFormat or GetData call and caching both results. Formats other than GIF, JPEG, PNG and
 * SVG end up as PNG, with WMF and EMF going through validators and the rest through an encoder.
 * SVG data can later be rasterized to PNG in place, and GetFileName joins the folder path with a
 * name from FormatHelper.amla.
 */
using System;
using System.IO;
using GemBox.Document;

internal sealed partial class PictureResource
{
    readonly string folderPath;
    ImageFormat2 format;
    byte[] data;

    public PictureResource(Picture picture, string folderPathToSaveLinkedFile)
    {
        // -1 marks that the stream has not been read yet; any result of ReadPicture, Unknown
        // included, ends the lazy load, so a failed read is not retried.
        this.format = (ImageFormat2)(-1);
        this.picture = picture;
        this.folderPath = folderPathToSaveLinkedFile;
    }

    public ImageFormat2 GetFormat()
    {
        if (this.format == (ImageFormat2)(-1))
        {
            this.format = ReadPicture(this.picture.PictureStream, out this.data);
        }

        return this.format;
    }

    public byte[] GetData()
    {
        if (this.format == (ImageFormat2)(-1))
        {
            this.format = ReadPicture(this.picture.PictureStream, out this.data);
        }

        return this.data;
    }

    public string GetFileName()
    {
        // No separator is inserted, so folderPath must already end with whatever should come
        // before the name.
        return this.folderPath + FormatHelper.amla(this.GetFormat());
    }

    static ImageFormat2 ReadPicture(Stream stream, out byte[] streamBytes)
    {
        try
        {
            var imageFormat = ImageReaderBase.DetectFormat(stream, out _);
            switch (imageFormat)
            {
                case ImageFormat2.Wmf:
                    // The validator may replace stream through its ref argument; on success the
                    // result is taken as PNG, otherwise the format becomes Unknown, yet the bytes
                    // are still read below.
                    imageFormat = WmfValidator.bsft(stream, ref stream) ? ImageFormat2.Png : ImageFormat2.Unknown;
                    break;

                case ImageFormat2.Emf:
                    imageFormat = EmfValidator.btqu(stream, ref stream) ? ImageFormat2.Png : ImageFormat2.Unknown;
                    break;

                case ImageFormat2.Gif:
                case ImageFormat2.Jpeg:
                case ImageFormat2.Png:
                case ImageFormat2.Svg:
                    break;

                case ImageFormat2.Unknown:
                    streamBytes = null;
                    return imageFormat;

                case ImageFormat2.Icon:
                case ImageFormat2.Tiff:
                case ImageFormat2.Wmp:
                case ImageFormat2.Jpeg2000:
                default:
                    stream = ImageEncoder2.crsr.crtg(stream, ImageFormat2.Png);
                    imageFormat = ImageFormat2.Png;
                    break;
            }

            if (stream != null)
            {
                ArraySegment<byte> segment;
                // A buffer starting at 0 and filling its whole array holds exactly the stream's
                // bytes, so it is reused without copying; any other case copies through
                // ToByteArray.
                if (StreamExtensions3.TryGetBufferSegment(stream, out segment) && segment.Offset == 0 && segment.Count == segment.Array.Length)
                    streamBytes = segment.Array;
                else
                    streamBytes = StreamExtensions3.ToByteArray(stream);
            }
            else
            {
                streamBytes = null;
            }

            return imageFormat;
        }
        catch
        {
            streamBytes = null;
            return ImageFormat2.Unknown;
        }
    }

    /// <summary>
    /// Works on this.data, so GetData or GetFormat must have loaded it first; when rasterizing
    /// fails it returns false and leaves format and data as they were.
    /// </summary>
    public bool RasterizeSvg()
    {
        Stream newStream = new MemoryStream();
        try
        {
            BigEndianReader2.axkf(newStream, this.data);
            newStream.Position = 0;
            Stream svgPng = newStream;
            var svg = External.Svg.SvgRenderer.TryRasterize(External.Svg.SvgVersion.Svg11, newStream, ref svgPng, 3, 6, 72f);

            if (svg)
            {
                this.format = ImageFormat2.Png;
                var svgMemoryStream = (MemoryStream)svgPng;

                // GetBuffer returns the whole backing array, so shrinking Capacity to Length makes
                // data hold exactly the PNG bytes.
                if (svgMemoryStream.Capacity != svgMemoryStream.Length)
                    svgMemoryStream.Capacity = Convert.ToInt32(svgMemoryStream.Length);

                this.data = svgMemoryStream.GetBuffer();
            }

            return svg;
        }
        finally
        {
            // Only the input stream is disposed; the rasterized stream's buffer lives on as data.
            newStream.Dispose();
        }
    }
}
