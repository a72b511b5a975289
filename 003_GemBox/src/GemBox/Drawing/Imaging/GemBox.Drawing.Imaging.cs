/*
 * Declares image format enums, pixel format codes and options, and contracts for pooled arrays and
 * image sources. IResizeableArray extends IArrayContainer, which pairs an ArrayPool with an
 * ArraySegment value, and both are IDisposable. IBitmapSource extends IImageSource with crop,
 * brightness, contrast, opacity, title, description and transparent color settings.
 */
namespace GemBox.Drawing.Imaging {
    using System;
    using System.Buffers;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.IO.Compression;
    using System.Collections.Concurrent;

    // Defines the image encoding format.
    internal enum BitmapEncodingFormat {

        // Fields.
        Unknown,
        Bmp,
        Gif,
        Icon,
        Jpeg,
        Png,
        Tiff,
        Wmp,
        Jpeg2000,
        Wmf,
        Emf,
        Svg,
    }

    /// <summary>
    /// Members carry explicit, non-sequential integer codes, so a new member needs its own explicit
    /// value and must not rely on auto-numbering.
    /// </summary>
    internal enum BitmapPixelFormat {

        // Fields.
        Default = 0,
        BlackWhite = 257,
        Gray2 = 258,
        Gray4 = 260,
        Gray8 = 264,
        Gray16 = 524560,
        Indexed1 = 66049,
        Indexed2 = 66050,
        Indexed4 = 66052,
        Indexed8 = 66056,
        Rgb24 = 1049368,
        Bgra32 = 131872,
        Pbgra32 = 394016,
        Rgb48 = 1573680,
        Rgba64 = 1704768,
        Prgba64 = 1966912,
        Cmyk32 = 1056,
    }

    /// <summary>
    /// Options combine bitwise; for example Palettized | HasAlpha is 0x003.
    /// </summary>
    [Flags]
    internal enum BitmapPixelFormatOptions {

        // Fields.
        None = 0x000,
        Palettized = 0x001,
        HasAlpha = 0x002,
        Premultiplied = 0x004,
        Has16BitChannels = 0x008,
        RgbOrder = 0x010,
    }

    internal interface IArrayContainer<T> : IDisposable {

        // Public properties.
        ArrayPool<T> ArrayPool {
            get;
        }
        /// <summary>
        /// Value is a segment, so its Offset and Count bound the usable data, not the full length
        /// of the underlying array.
        /// </summary>
        ArraySegment<T> Value {
            get;
        }

        // Public methods.
        IResizeableArray<T> Clone(int? newSize = null);
    }

    internal interface IBitmapSource : IImageSource {

        // Public properties.
        object Data {
            get;
        }
        double CropLeft {
            get;
        }
        double CropTop {
            get;
        }
        double CropRight {
            get;
        }
        double CropBottom {
            get;
        }
        double Brightness {
            get;
        }
        double Contrast {
            get;
        }
        double Opacity {
            get;
        }
        string Title {
            get;
        }
        string Description {
            get;
        }
        int? TransparentColorArgb {
            get;
        }
    }

    internal interface IImageSource {

        // Public properties.
        object DataKey {
            get;
        }
        ImageFormat DataFormat {
            get;
        }
        Stream DataStream {
            get;
        }
        double Width {
            get;
        }
        double Height {
            get;
        }
        double Dpi {
            get;
        }
    }

    /// <summary>
    /// keepContents defaults to false, so a caller that needs the old elements after a resize must
    /// pass true explicitly.
    /// </summary>
    internal interface IResizeableArray<T> : IArrayContainer<T>, IDisposable {

        // Public methods.
        void Resize(int newSize, bool keepContents = false);
    }

    /// <summary>
    /// The member order differs from BitmapEncodingFormat, so a numeric cast between the two is
    /// wrong; for example ImageFormat.Png is 1, while BitmapEncodingFormat value 1 is Bmp.
    /// </summary>
    internal enum ImageFormat {

        // Fields.
        Jpeg,
        Png,
        Tiff,
        Gif,
        Emf,
        Wmf,
        Bmp,
        Exif,
        Ico,
        Svg,
    }
}
