/*
 * Adapts a System.Drawing Bitmap to a pixel-format decoder by translating GDI+ raw formats and
 * pixel formats into the library's enums. Frames of all frame dimensions are flattened into one
 * list, which is built lazily and cleared on dispose. WithActiveFrame selects a frame on the
 * bitmap only when the index differs from the last one selected. The static constructor builds the
 * lookup tables that the overrides hand to the base decoder, and every instance shares them. Code
 * that reads the held bitmap through GetBitmap gets ObjectDisposedException once Dispose has run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

partial class GdiImageCodec
{
    private sealed partial class BitmapFrameSource : PixelFormatDecoder<PixelFormat>
    {
        /// <summary>
        /// A GUID missing from formatByGuid yields ImageFormat3.Unknown rather than throwing.
        /// </summary>
        internal static ImageFormat3 GetImageFormat(Bitmap a)
        {
            return formatByGuid.TryGetValue(a.RawFormat.Guid, out var retval) ? retval : ImageFormat3.Unknown;
        }

        private Bitmap GetBitmap()
        {
            return bitmap ?? throw new ObjectDisposedException(ResourceStrings.ResolveString(1898296544));
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private (FrameDimension FrameDimension, int FrameIndex)[] Frames
        {
            // The list is computed once and cached in frameCache until Dispose clears it.
            get => frameCache ?? (frameCache = GetFrameIndices(GetBitmap()));
        }

        /// <summary>
        /// Entries follow dimension order, then frame order. Example: dimensions with 3 and 2
        /// frames give 5 entries, (d0,0) to (d0,2) followed by (d1,0) and (d1,1). A null dimension
        /// list gives an empty array.
        /// </summary>
        private static (FrameDimension FrameDimension, int FrameIndex)[] GetFrameIndices(Bitmap a)
        {
            var frameDimensionIds = a.FrameDimensionsList;
            if (frameDimensionIds != null)
            {
                var list = new List<(FrameDimension, int)>();
                for (int i = 0; i < frameDimensionIds.Length; i++)
                {
                    var frameDimension = new FrameDimension(frameDimensionIds[i]);
                    var frameCount = a.GetFrameCount(frameDimension);
                    for (int j = 0; j < frameCount; j++)
                        list.Add((frameDimension, j));
                }
                return list.ToArray();
            }
            return Array.Empty<(FrameDimension, int)>();
        }

        /// <summary>
        /// An empty frame list still reports one frame, so a bitmap with no frame dimensions reads
        /// as a single image.
        /// </summary>
        protected override int GetFrameCount2()
        {
            var frameInfos = Frames;
            return frameInfos.Length == 0 ? 1 : frameInfos.Length;
        }

        protected override IDictionary<PixelFormat, PixelFormat3> ConversionTable() => typeByPixelFormat;

        protected override ResourceMap<PixelFormat3, PixelFormat> ReverseConversionTable() => converters;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected override HashSet<ConversionKey> ConvertiblePairs => convertiblePairs;

        /// <summary>
        /// Checking the id list first means an absent id, or a null list, returns null without
        /// calling GetPropertyItem.
        /// </summary>
        private static PropertyItem GetPropertyItemIfPresent(Bitmap a, int b)
        {
            if (a.PropertyIdList == null)
                return null;
            if (!a.PropertyIdList.AsSpan().Contains(b))
                return null;
            return a.GetPropertyItem(b);
        }

        /// <summary>
        /// This is the GDI+ bits per pixel, for example 24 for Format24bppRgb.
        /// </summary>
        protected override int GetPixelSize(PixelFormat a) => Image.GetPixelFormatSize(a);

        /// <summary>
        /// Setting bitmap to null makes a repeated Dispose skip the bitmap, while base.Dispose
        /// still runs each time.
        /// </summary>
        public override void Dispose()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
                frameCache = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// The argument a indexes the flattened Frames list. The selection is remembered in
        /// activeFrameIndex, so two calls with 2 switch the bitmap only once. An index outside
        /// Frames throws from the array access.
        /// </summary>
        private TResult WithActiveFrame<TResult>(int a, Func<BitmapFrameSource, TResult> b)
        {
            if (a != activeFrameIndex)
            {
                var frames = Frames;
                var image = GetBitmap();
                var frame = frames[a];
                image.SelectActiveFrame(frame.FrameDimension, frame.FrameIndex);
                activeFrameIndex = a;
            }
            return b(this);
        }

        /// <summary>
        /// Dispose disposes c, so the bitmap belongs to this source after construction.
        /// </summary>
        internal BitmapFrameSource(Stream a, ImageFormat3 b, Bitmap c) : base(a, b)
        {
            bitmap = c;
        }

        static BitmapFrameSource()
        {
            // MemoryBmp shares Bmp as its target, and Exif shares Jpeg.
            formatByGuid = new Dictionary<Guid, ImageFormat3>()
            {
                { ImageFormat.Bmp.Guid, ImageFormat3.Bmp },
                { ImageFormat.Gif.Guid, ImageFormat3.Gif },
                { ImageFormat.Icon.Guid, ImageFormat3.Icon },
                { ImageFormat.Jpeg.Guid, ImageFormat3.Jpeg },
                { ImageFormat.Png.Guid, ImageFormat3.Png },
                { ImageFormat.Tiff.Guid, ImageFormat3.Tiff },
                { ImageFormat.MemoryBmp.Guid, ImageFormat3.Bmp },
                { ImageFormat.Exif.Guid, ImageFormat3.Jpeg },
                { ImageFormat.Emf.Guid, ImageFormat3.Emf },
                { ImageFormat.Wmf.Guid, ImageFormat3.Wmf },
            };

            // Several formats collapse onto one target: both 16-bit RGB formats and Format32bppRgb
            // map to Rgb24, and Format16bppArgb1555 maps to Bgra32.
            typeByPixelFormat = new Dictionary<PixelFormat, PixelFormat3>()
            {
                { PixelFormat.Format1bppIndexed, PixelFormat3.Indexed1 },
                { PixelFormat.Format4bppIndexed, PixelFormat3.Indexed4 },
                { PixelFormat.Format8bppIndexed, PixelFormat3.Indexed8 },
                { PixelFormat.Format16bppGrayScale, PixelFormat3.Gray16 },
                { PixelFormat.Format16bppRgb555, PixelFormat3.Rgb24 },
                { PixelFormat.Format16bppRgb565, PixelFormat3.Rgb24 },
                { PixelFormat.Format16bppArgb1555, PixelFormat3.Bgra32 },
                { PixelFormat.Format24bppRgb, PixelFormat3.Rgb24 },
                { PixelFormat.Format32bppRgb, PixelFormat3.Rgb24 },
                { PixelFormat.Format32bppArgb, PixelFormat3.Bgra32 },
                { PixelFormat.Format32bppPArgb, PixelFormat3.Pbgra32 },
                { PixelFormat.Format48bppRgb, PixelFormat3.Rgb48 },
                { PixelFormat.Format64bppArgb, PixelFormat3.Rgba64 },
                { PixelFormat.Format64bppPArgb, PixelFormat3.Prgba64 },
            };

            // This is the reverse map from library format to GDI+ format. Where a third argument
            // is given, it is a converter composed by PixelConverter2.muz or a single
            // PixelConverter2 member.
            var map = new ResourceMap<PixelFormat3, PixelFormat>();
            map.AddEntry(PixelFormat3.Gray16, PixelFormat.Format16bppGrayScale, PixelConverter2.muz(Gray16Scale, PixelConverter2.mug));
            map.AddEntry(PixelFormat3.Indexed1, PixelFormat.Format1bppIndexed);
            map.AddEntry(PixelFormat3.Indexed4, PixelFormat.Format4bppIndexed);
            map.AddEntry(PixelFormat3.Indexed8, PixelFormat.Format8bppIndexed);
            map.AddEntry(PixelFormat3.Rgb24, PixelFormat.Format24bppRgb, PixelConverter2.muc);
            map.AddEntry(PixelFormat3.Bgra32, PixelFormat.Format32bppArgb);
            map.AddEntry(PixelFormat3.Pbgra32, PixelFormat.Format32bppPArgb);
            map.AddEntry(PixelFormat3.Rgb48, PixelFormat.Format48bppRgb, PixelConverter2.muz(Rgb48Scale, PixelConverter2.mui, PixelConverter2.mue));
            map.AddEntry(PixelFormat3.Rgba64, PixelFormat.Format64bppArgb, PixelConverter2.muz(Rgba64Scale, PixelConverter2.muk, PixelConverter2.muf));
            // Prgba64 targets the same Format64bppArgb as Rgba64 but adds mtz as an extra step.
            map.AddEntry(PixelFormat3.Prgba64, PixelFormat.Format64bppArgb, PixelConverter2.muz(Rgba64Scale, PixelConverter2.muk, PixelConverter2.muf, PixelConverter2.mtz));
            map.AddEntry(PixelFormat3.Cmyk32, PixelFormat.Format24bppRgb, PixelConverter2.muz(PixelConverter2.muc, PixelConverter2.mti, PixelConverter2.mtq));
            converters = map;

            convertiblePairs = new HashSet<ConversionKey>()
            {
                new ConversionKey(PixelFormat.Format32bppPArgb, PixelFormat.Format24bppRgb)
            };
        }
    }
}
