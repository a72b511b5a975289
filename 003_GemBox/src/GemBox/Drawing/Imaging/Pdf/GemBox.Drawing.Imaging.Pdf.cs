/*
 * Declares the contracts through which a specialized bitmap decoder fills a PDF image. The decoder
 * reports its size, resolution, XMP metadata, color profile and minimum PDF version. Its Read
 * method receives an IPdfImage to populate, along with load options and a byte array pool.
 */
namespace GemBox.Drawing.Imaging.Pdf {
    using System;
    using System.IO;
    using System.Buffers;

    internal interface IPdfImage {

        // Methods.
        void SetPixelSize(int width, int height);
        void SetColorSpace(ColorSpaceType colorSpaceType, Color[] palette, byte[] colorProfile, bool isColorProfileCompressed);
        void SetBitsPerComponent(int value);
        void SetIntent(ColorRenderingIntent value);
        void SetMaskColor(int[] value);
        IPdfImage SetMask();
        /// <summary>
        /// SetMask and SetSoftMask return another IPdfImage, so mask data is written through the
        /// same methods as the main image.
        /// </summary>
        IPdfImage SetSoftMask(int bitsPerComponent);
        void SetMatte();
        void SetDecode(DoubleInterval[] value);
        void SetSize(double width, double height);
        void SetMetadata(byte[] value);
        /// <summary>
        /// The three OpenWrite methods match the PDF FlateDecode, DCTDecode and JPXDecode filters,
        /// and the Flate arguments mirror its predictor, columns, colors and bits-per-component
        /// decode parameters.
        /// </summary>
        Stream OpenWriteFlateDecode(int predictor, int columns, int colors, int bitsPerComponent);
        Stream OpenWriteDCTDecode(bool? colorTransform);
        Stream OpenWriteJPXDecode();
        void Reset();
    }

    internal interface IPdfImageLoadOptions {

        // Public properties.
        int Version {
            get;
        }
        int FrameIndex {
            get;
        }
        bool AllowTransparency {
            get;
        }
        Color? BackdropColor {
            get;
        }
        bool SetMetadata {
            get;
        }
    }

    internal interface IPdfSpecializedBitmapDecoder {

        // Public properties.
        int MinPdfVersion {
            get;
        }
        BitmapEncodingFormat EncodingFormat {
            get;
        }
        int Width {
            get;
        }
        int Height {
            get;
        }
        double DpiX {
            get;
        }
        double DpiY {
            get;
        }
        byte[] XmpMetadata {
            get;
        }

        // Public methods.
        bool SetFrame(int frameIndex);
        byte[] GetColorProfile(out bool isZlibCompressed);
        void Read(IPdfImage image, IPdfImageLoadOptions options, ArrayPool<byte> arrayPool);
    }
}
