/*
 * Wraps a PDF image stream dictionary: it loads raster files into a new image, exposes typed
 * access to the dictionary entries, and turns the image into page content, form XObjects or a
 * standalone one-page document. The static constructor builds one entry descriptor per dictionary
 * key, and every getter and setter reads or writes through `blxw` with one of these descriptors.
 * While an image is being decoded, the `IGraphicsContext` members are the channel for its
 * dimensions, colour space, masks and encoded pixel streams. Display size is held apart from pixel
 * dimensions in `bmet`, and `ImageSizeScope` puts back the earlier value after a temporary
 * override.
 */
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Text;

namespace GemBox.Pdf.Content
{
    public sealed partial class PdfImage : PdfExternalObject, IGraphicsContext
    {
        static PdfImage()
        {
            // Each descriptor records the object types its key accepts and the PDF version that
            // introduced it. Width and Height use `bmeh` and `bmei`, the colour space uses `bmej`
            // (name or array), and the mask entry `bmen` accepts an array or a stream.
            bmeh = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898171734), PdfObjectType2.Number, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmei = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898155166), PdfObjectType2.Number, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmej = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898143432), PdfObjectType2.Name | PdfObjectType2.Array, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmek = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142650), PdfObjectType2.Number, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmel = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137950), PdfObjectType2.Name, 215, PdfVersion.PDF_1_1, PdfRequirement.Optional, default(PdfRequirement?));
            bmem = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137939), PdfObjectType2.Boolean, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmen = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137923), PdfObjectType2.Array | PdfObjectType2.Stream, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmeo = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898142675), PdfObjectType2.Array, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmep = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137974), PdfObjectType2.Boolean, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmeq = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137831), PdfObjectType2.Stream, 216, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
            bmer = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137952), PdfObjectType2.Number, 216, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));
            bmes = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898138002), PdfObjectType2.Array, 357, PdfVersion.PDF_1_4, PdfRequirement.Optional, default(PdfRequirement?));
            // Registering this factory lets the object layer wrap a matching dictionary as a
            // `PdfImage` through the private constructor.
            GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfImage>(dictionary => new PdfImage(dictionary)));
        }

        private PdfImage(GemBox.Pdf.Objects.PdfDictionary dictionary)
            : base(dictionary)
        {
        }

        internal static PdfImage CreateEmpty()
        {
            // A new empty stream is wrapped and initialized, so its image flag is set before any
            // entry is written.
            return Create(GemBox.Pdf.Objects.PdfStream.Create());
        }

        internal static PdfImage Create(GemBox.Pdf.Objects.PdfStream stream)
        {
            PdfImage image = new PdfImage(stream.Dictionary);
            image.Initialize();
            return image;
        }

        internal override void Initialize()
        {
            base.Initialize();
            SetFlags(PdfObjectType.Image);
        }

        public static PdfImage Load(string path, ImageLoadOptions options = null)
        {
            Guard.ThrowIfNull(path, ResourceStrings.ResolveString(1898438979));
            System.IO.Stream stream;
            Uri uri;
            // `FileLoader.ijq` opens the source. The stream belongs to this method, so the finally
            // block disposes it whether decoding succeeds or throws.
            stream = FileLoader.ijq(path, false, false, out uri);
            try
            {
                return LoadCore(stream, options);
            }
            finally
            {
                if (stream is not null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// The caller still owns the stream, and it is not disposed here.
        /// </summary>
        public static PdfImage Load(System.IO.Stream stream, ImageLoadOptions options = null)
        {
            Guard.ThrowIfNull(stream, ResourceStrings.ResolveString(1898439893));
            return LoadCore(stream, options);
        }

        internal override string GetResourceName()
        {
            return ResourceStrings.ResolveString(1898137990);
        }

        internal override PdfObjectType GetFlags()
        {
            // The image flag is read from and written to the dictionary as an optional flag value,
            // and `Initialize` depends on this pair.
            return GemBox.Pdf.Objects.PdfObjectExtensions.GetOptionalFlagValue(this, true, false, PdfObjectType.Image);
        }

        internal override void SetFlags(PdfObjectType flags)
        {
            GemBox.Pdf.Objects.PdfObjectExtensions.SetOptionalFlagValue(this, flags, true, false, PdfObjectType.Image);
        }

        public PdfSize Size
        {
            // With no explicit display size set, the size falls back to the pixel dimensions. A
            // 640×480 image with no override reports 640×480.
            get => bmet ?? new(Width, Height);

            set
            {
                var image = this;
                PdfSize? size;
                // A zero width or height clears the override rather than storing a degenerate
                // size, so the getter goes back to the pixel dimensions.
                if (value.Width == 0 || value.Height == 0)
                {
                    PdfSize? empty;
                    empty = null;
                    size = empty;
                }
                else
                {
                    size = value;
                }

                image.bmet = size;
            }
        }

        internal ImageTransform GetOrientation()
        {
            return bmeu;
        }

        internal void SetOrientation(ImageTransform orientation)
        {
            bmeu = orientation;
        }

        /// <summary>
        /// Builds the unit-space matrix that undoes an image orientation. Zero or any value outside
        /// 0..7 gives the identity. The first group only flips, while the quarter-turn group flips,
        /// rotates by -90 degrees and then corrects the aspect ratio.
        /// </summary>
        internal static PdfMatrix GetOrientationMatrix(ImageTransform orientation, PdfMatrix matrix)
        {
            if ((int)orientation == 0)
            {
                return PdfMatrix.Identity;
            }

            if ((int)orientation < 0 || (int)orientation > 7)
            {
                return PdfMatrix.Identity;
            }

            PdfMatrix result;
            double ratio = 1;
            PdfMatrix step;
            // Values up to 3 are the unrotated flips. For these `ratio` stays 1, so both of the
            // closing shifts are half a unit.
            if ((int)orientation <= 3)
            {
                switch (orientation)
                {
                case ImageTransform.RotateNoneFlipX:
                    step = PdfMatrix.CreateScale(-1, 1, 0, 0);
                    break;
                case ImageTransform.RotateNoneFlipXY:
                    step = PdfMatrix.CreateScale(-1, -1, 0, 0);
                    break;
                case ImageTransform.RotateNoneFlipY:
                    step = PdfMatrix.CreateScale(1, -1, 0, 0);
                    break;
                default: throw new System.NotSupportedException();
                }

                result = step;
            }
            else
            {
                switch (orientation)
                {
                case ImageTransform.Rotate90FlipX:
                    step = PdfMatrix.CreateScale(-1, 1, 0, 0);
                    break;
                case ImageTransform.Rotate90FlipNone:
                    step = PdfMatrix.Identity;
                    break;
                case ImageTransform.Rotate90FlipY:
                    step = PdfMatrix.CreateScale(1, -1, 0, 0);
                    break;
                case ImageTransform.Rotate90FlipXY:
                    step = PdfMatrix.CreateScale(-1, -1, 0, 0);
                    break;
                default: throw new System.NotSupportedException();
                }

                result = step;
                step = PdfMatrix.CreateRotation(-90, 0, 0);
                result.Append(in step);
                // The aspect ratio comes from the lengths of the unit axes after they pass through
                // the placement matrix. For a matrix that scales by 200 horizontally and 100
                // vertically, height is 100 and width is 200, so the ratio is 0.5 and the
                // correcting scale is (0.5, 2).
                PdfPoint origin = matrix.Transform(PdfPoint.Origin);
                double height = PdfPoint.DistanceBetween(matrix.Transform(PdfPoint.UnitY), origin);
                double width = PdfPoint.DistanceBetween(matrix.Transform(PdfPoint.UnitX), origin);
                ratio = height / width;
                step = PdfMatrix.CreateScale(ratio, 1 / ratio, 0, 0);
                result.Prepend(in step);
            }

            // Opposite half-unit translations are wrapped around the flip or rotation, so it acts
            // about the middle of the image space rather than the origin. The rotated cases scale
            // the second shift by the ratio.
            step = PdfMatrix.CreateTranslation(-0.5, -0.5);
            result.Append(in step);
            step = PdfMatrix.CreateTranslation(0.5 * ratio, 0.5 / ratio);
            result.Prepend(in step);
            return result;
        }

        internal readonly partial struct ImageSizeScope : System.IDisposable
        {
            /// <summary>
            /// The scope records the current override when it is created, and Dispose writes that
            /// value back. A `default` scope has no image, so disposing it does nothing.
            /// </summary>
            internal ImageSizeScope(PdfImage image)
            {
                bmgf = image;
                bmgg = image.bmet;
            }

            public void Dispose()
            {
                if (bmgf is not null)
                {
                    bmgf.bmet = bmgg;
                }
            }
        }

        /// <summary>
        /// The scope is built before `Size` is assigned, so it captures the previous override and
        /// not the new one.
        /// </summary>
        internal PdfImage.ImageSizeScope ApplySize(PdfSize size)
        {
            PdfImage.ImageSizeScope scope = new(this);
            Size = size;
            return scope;
        }

        /// <summary>
        /// Works only when an explicit display size is set, and otherwise returns false with NaN
        /// outputs. Each value is pixels × 72 / size, so 300 pixels across a size of 72 gives 300.
        /// </summary>
        internal bool TryGetSizeInPoints(out double horizontalResolution, out double verticalResolution)
        {
            if (bmet is PdfSize size)
            {
                horizontalResolution = Width * 72 / size.Width;
                verticalResolution = Height * 72 / size.Height;
                return true;
            }

            horizontalResolution = double.NaN;
            verticalResolution = double.NaN;
            return false;
        }

        /// <summary>
        /// The cast assumes the entry is present and holds an integer, because a missing entry
        /// cannot be unwrapped.
        /// </summary>
        public int Width => ((GemBox.Pdf.Objects.PdfInteger)blxw.GetEntry(bmeh)).Value;

        internal void SetWidth(int width)
        {
            blxw.SetEntry(bmeh, GemBox.Pdf.Objects.PdfInteger.Create(width));
        }

        public int Height => ((GemBox.Pdf.Objects.PdfInteger)blxw.GetEntry(bmei)).Value;

        internal void SetHeight(int height)
        {
            blxw.SetEntry(bmei, GemBox.Pdf.Objects.PdfInteger.Create(height));
        }

        public GemBox.Pdf.Content.Colors.PdfColorSpace ColorSpace
        {
            get
            {
                GemBox.Pdf.Objects.PdfBasicObject colorSpace = blxw.GetEntry(bmej);
                if (colorSpace is null)
                {
                    return null;
                }

                return ColorSpaceRegistry.GetColorSpace(colorSpace);
            }

            internal set
            {
                // A null colour space removes the entry. Otherwise the value's resolved container
                // is stored.
                blxw.SetEntry(bmej, value?.__n92f8b3c7af1e376032f0b095().ResolveContainer());
            }
        }

        /// <summary>
        /// Returns null when the entry is absent, and `IsStencilMask` treats that case as 1.
        /// </summary>
        public int? BitsPerComponent => ((GemBox.Pdf.Objects.PdfInteger)blxw.GetEntry(bmek))?.Value;

        internal void SetBitsPerComponent(int? bitsPerComponent)
        {
            // Only null and the depths 1, 2, 4, 8 and 16 are accepted. Any other value throws
            // before the dictionary is touched.
            if (bitsPerComponent is not null and not 1 and not 2 and not 4 and not 8 and not 16)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898138047));
            }

            blxw.SetEntry(bmek, GemBox.Pdf.Objects.PdfInteger.bosi(bitsPerComponent));
        }

        internal PdfObjectKey? GetFilterName()
        {
            GemBox.Pdf.Objects.PdfName name = (GemBox.Pdf.Objects.PdfName)blxw.GetEntry(bmel);
            if (name is null)
            {
                return null;
            }

            return new PdfObjectKey(name);
        }

        internal void SetFilterName(PdfObjectKey? name)
        {
            blxw.SetEntry(bmel, name?.ResolveName());
        }

        /// <summary>
        /// An absent entry reads as false.
        /// </summary>
        public bool ImageMask => ((GemBox.Pdf.Objects.PdfBoolean)blxw.GetEntry(bmem))?.Value ?? false;

        internal void SetImageMask(bool imageMask)
        {
            blxw.SetEntry(bmem, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(imageMask));
        }

        internal GemBox.Pdf.Objects.PdfBasicObject GetExplicitMaskObject()
        {
            return blxw.GetEntry(bmen);
        }

        private void SetExplicitMaskObject(GemBox.Pdf.Objects.PdfBasicObject mask)
        {
            blxw.SetEntry(bmen, mask);
        }

        public PdfImage ExplicitMask
        {
            // An image already attached to the mask stream's dictionary as its state is reused.
            // Otherwise a new wrapper is created. The result is null when the entry is absent or
            // holds an array instead of a stream.
            get => GetExplicitMaskObject() is GemBox.Pdf.Objects.PdfStream stream ? stream.Dictionary.State as PdfImage ?? new PdfImage(stream.Dictionary) : null;

            internal set
            {
                SetExplicitMaskObject(value?.GetDictionary().AsStream());
            }
        }

        /// <summary>
        /// Returns null unless the mask entry is an array. Consecutive values are paired into
        /// ranges, so six integers give three ranges, and an odd trailing value is dropped by the
        /// integer division.
        /// </summary>
        internal ColorComponentRange[] GetDecodeRanges()
        {
            if ((object)GetExplicitMaskObject() is not GemBox.Pdf.Objects.PdfArray array)
            {
                return null;
            }

            IntegerArray values = array.State as IntegerArray ?? new IntegerArray(array, null);
            ColorComponentRange[] ranges = new ColorComponentRange[values.Count / 2];
            for (int index = 0, valueIndex = 0; index < ranges.Length; index++, valueIndex += 2)
            {
                ranges[index] = new(values[valueIndex], values[valueIndex + 1], true);
            }

            return ranges;
        }

        internal GemBox.Pdf.Objects.PdfStream GetSoftMaskStream()
        {
            return (GemBox.Pdf.Objects.PdfStream)blxw.GetEntry(bmeq);
        }

        private void SetSoftMaskStream(GemBox.Pdf.Objects.PdfStream softMask)
        {
            blxw.SetEntry(bmeq, softMask);
        }

        public PdfImage SoftMask
        {
            internal set
            {
                SetSoftMaskStream(value?.GetDictionary().AsStream());
            }
        }

        internal void SetSoftMaskInData(int value)
        {
            // Zero removes the entry instead of storing it.
            blxw.SetEntry(bmer, value != 0 ? GemBox.Pdf.Objects.PdfInteger.Create(value) : null);
        }

        internal bool HasAnyMask()
        {
            // True when a soft-mask entry exists, or when a mask entry exists and is either an
            // array or a stream whose image is a stencil mask. In every other case the answer
            // comes from `bmfp()`.
            if (!blxw.ContainsKey(bmeq.GetPdfName()) && (!blxw.ContainsKey(bmen.GetPdfName()) || (object)GetExplicitMaskObject() is not GemBox.Pdf.Objects.PdfArray && !ExplicitMask.IsStencilMask()))
            {
                return bmfp() != 0;
            }

            return true;
        }

        private GemBox.Pdf.Objects.PdfArray GetDecodeArray()
        {
            return (GemBox.Pdf.Objects.PdfArray)blxw.GetEntry(bmeo);
        }

        private void SetDecodeArray(GemBox.Pdf.Objects.PdfArray decode)
        {
            blxw.SetEntry(bmeo, decode);
        }

        internal void SetInterpolate(bool interpolate)
        {
            blxw.SetEntry(bmep, GemBox.Pdf.Objects.PdfBoolean.FromBoolOrNull(interpolate));
        }

        private GemBox.Pdf.Objects.PdfArray GetMatteArray()
        {
            return (GemBox.Pdf.Objects.PdfArray)blxw.GetEntry(bmes);
        }

        private void SetMatteArray(GemBox.Pdf.Objects.PdfArray matte)
        {
            blxw.SetEntry(bmes, matte);
        }

        private static PdfImage LoadCore(System.IO.Stream stream, ImageLoadOptions options)
        {
            // The input is made seekable so the same stream can be rewound and inspected after a
            // failed decode.
            System.IO.Stream seekableStream = StreamExtensions3.MakeSeekable(stream);
            PdfImage image;
            try
            {
                image = CreateEmpty();
                // A null options argument falls back to `ImageLoadOptions.Default`. When the
                // encoder reports failure without throwing, the result is null rather than the
                // half-filled image.
                return ImageEncoder3.aplb(image, seekableStream, options ?? ImageLoadOptions.Default, RenderingProfile.akan, null) ? image : null;
            }
            catch
            {
                // When decoding fails, the first four characters are read to test for an SVG
                // header and raise a dedicated `InvalidOperationException`. Any other failure is
                // rethrown unchanged.
                seekableStream.Position = 0;
                if (seekableStream.Length >= 4)
                {
                    using StreamReader reader = new(seekableStream, Encoding.UTF8, true, 8, true);
                    char[] header = new char[4];
                    reader.ReadBlock(header, 0, header.Length);
                    if (header[0] == '<' && header[1] == 's' && header[2] == 'v' && header[3] == 'g')
                    {
                        throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898138034));
                    }
                }

                throw;
            }
        }

        internal void WriteTo(System.IO.Stream stream, ImageSaveOptions options, ImageFormat3[] formats, TextAppearance graphicsState, PdfMatrix transform, PdfImageContent content, RenderingMode mode, out ImageFormat3 format)
        {
            double width, height;
            // Works out whether the transform is a pure rotation or flip, and if so its
            // orientation and the width and height it maps to.
            bool hasRotationFlip = transform.TryGetRotationFlip(out ImageTransform orientation, out width, out height);
            // With no save options the orientation is forced to none, so the encoder receives the
            // pixels unrotated.
            if (options is null)
            {
                orientation = ImageTransform.RotateNoneFlipNone;
            }

            // Only when no display size is already set and the transform is a rotation or flip is
            // the transform's size applied for the duration of the save. The finally block then
            // restores the earlier override, which is still null.
            ImageSizeScope scope = !bmet.HasValue & hasRotationFlip ? ApplySize(new(width, height)) : default;
            try
            {
                PdfImageEncoder.SaveImage(this, stream, options, formats, graphicsState, orientation, content, RenderingProfile.ForRenderingMode(mode), ArrayPool<byte>.Shared, mode, out format);
            }
            finally
            {
                scope.Dispose();
            }
        }

        /// <summary>
        /// Tests whether the stream's encoded data can be reused as it is. The first child of the
        /// dictionary must be absent or be the colour-space entry object itself, and every filter
        /// must have a type code from 1 to 6 or be DCTDecode. A stream with no filters passes the
        /// filter test.
        /// </summary>
        internal static bool CanCopyFilters(GemBox.Pdf.Objects.PdfStream stream)
        {
            GemBox.Pdf.Objects.PdfBasicContainer first = stream.Dictionary.FirstChild();
            if (first is not null && (!stream.Dictionary.TryGetValue(bmej.GetPdfName(), out GemBox.Pdf.Objects.PdfBasicObject colorSpace) || !ReferenceEquals(first, colorSpace)))
            {
                return false;
            }

            return stream.Filters.Select(filter => filter.FilterType).All(filterType => (int)filterType > 0 && (int)filterType < 7 || filterType == GemBox.Pdf.Filters.PdfFilterType.DCTDecode);
        }

        internal override bool CheckReadOnly()
        {
            return blxw.AsStream().IsReadOnly;
        }

        internal override void Lock()
        {
            blxw.AsStream().MakeDeep();
        }

        public PdfImage Clone()
        {
            // When the source is an indirect object, the clone is wrapped in a new indirect object
            // and passed to the owning document's dictionary. The display-size override is copied
            // into the new wrapper.
            GemBox.Pdf.Objects.PdfStream source = blxw.AsStream(), clone = source.Clone(true);
            if (source.HasIndirect())
            {
                GemBox.Pdf.Objects.PdfIndirectObject indirect = GemBox.Pdf.Objects.PdfIndirectObject.Create(clone);
                Document?.GetDictionary().PropagateDictionary(indirect);
            }

            return new PdfImage(clone.Dictionary)
            {
                bmet = bmet
            };
        }

        /// <summary>
        /// Scaling by the display size stretches the unit-square image to its intended size. Image
        /// save options add the image directly. For any other options it is wrapped in a form
        /// XObject whose bounding box is that size, and the metadata is copied over.
        /// </summary>
        private protected override PdfVisualContentElement CreateVisualContent(PdfContent content, SaveOptions options)
        {
            PdfSize size = Size;
            PdfMatrix transform = PdfMatrix.CreateScale(size.Width, size.Height, 0, 0);
            if (options is ImageSaveOptions)
            {
                PdfImageContent imageContent = content.Elements.AddImage(this);
                imageContent.Transform = transform;
                return imageContent;
            }

            PdfForm form = new(content.bllq, PdfRectangle.Create(0, 0, size));
            if (Metadata?.Value is string metadata)
            {
                form.Metadata.Value = metadata;
            }

            // The image is added between `BeginEdit` and `EndEdit` so the form's content is
            // written out as one edit.
            form.Content.BeginEdit();
            form.Content.Elements.AddImage(this).Transform = transform;
            form.Content.EndEdit(false, false);
            return content.Elements.AddForm(form);
        }

        /// <summary>
        /// Creates a new one-page document whose media box is the unit square mapped through
        /// `transform`, so a 200×100 scale gives a 200×100 page. The image is attached to that
        /// document before it is placed.
        /// </summary>
        internal override PdfDocument Render(TextAppearance graphicsState, PdfMatrix transform, IPageContentProvider provider)
        {
            PdfDocument document = new();
            if (Metadata?.Value is string metadata)
            {
                document.Metadata.Value = metadata;
            }

            PdfPage page = document.Pages.Add();
            PdfRect bounds = new(0, 0, 1, 1);
            transform.TransformRect(ref bounds);
            page.SetMediaBox(bounds.left, bounds.bottom, bounds.Right, bounds.Top);
            PdfImageContent imageContent = page.Content.Elements.bloo().Elements.blol((PdfImage)Attach(document), TextAppearance.Default, false, false);
            imageContent.Transform = transform;
            // A graphics state is set only when the caller passed something other than the
            // default.
            if (!ReferenceEquals(graphicsState, TextAppearance.Default))
            {
                imageContent.SetGraphicsState(graphicsState.__n894678b78fea103dbd1a9e73(document.bpbr(Document)));
            }

            return document;
        }

        private protected override PdfSize GetSize()
        {
            return Size;
        }

        private protected override void ApplyTransform(ref PdfMatrix transform)
        {
            PdfSize size = Size;
            // Scaling by the display size turns unit image space into the size the image occupies.
            transform.Scale(size.Width, size.Height, 0, 0);
        }

        private protected override void DrawTo(PdfContentGroup group, in PdfMatrix transform)
        {
            group.DrawImage(this, transform);
        }

        /// <summary>
        /// Metadata is replaced only when at least one argument is non-empty. Each non-empty
        /// argument adds its own wrapped line between fixed leading and trailing lines, and when
        /// both are empty the existing metadata is left as it is.
        /// </summary>
        internal void SetMetadataText(string first, string second)
        {
            bool hasFirst = !string.IsNullOrEmpty(first);
            bool hasSecond = !string.IsNullOrEmpty(second);
            if (hasFirst | hasSecond)
            {
                StringBuilder builder = new(ResourceStrings.ResolveString(1898139216));
                builder.AppendLine();
                builder.AppendLine(ResourceStrings.ResolveString(1898139549));
                if (hasFirst)
                {
                    builder.Append(ResourceStrings.ResolveString(1898139598)).Append(first).AppendLine(ResourceStrings.ResolveString(1898138645));
                }

                if (hasSecond)
                {
                    builder.Append(ResourceStrings.ResolveString(1898138674)).Append(second).AppendLine(ResourceStrings.ResolveString(1898138743));
                }

                builder.AppendLine(ResourceStrings.ResolveString(1898138762));
                builder.AppendLine(ResourceStrings.ResolveString(1898138803));
                Metadata.Value = builder.ToString();
            }
        }

        internal bool IsStencilMask()
        {
            // An absent bits-per-component is treated as 1 and an absent colour space as
            // DeviceGray. The image counts as a stencil mask only when it is 1-bit, has
            // `ImageMask` set and has exactly one colorant.
            return (BitsPerComponent ?? 1) == 1 && ImageMask && (ColorSpace ?? GemBox.Pdf.Content.Colors.PdfColorSpace.DeviceGray).ColorantCount == 1;
        }

        void IGraphicsContext.SetSize(int width, int height)
        {
            SetWidth(width);
            SetHeight(height);
        }

        void IGraphicsContext.WritePixels(ColorSpaceKind2 kind, Brush4[] components, byte[] lookup, bool flag)
        {
            // The colour space is built from the kind, components and lookup table and then stored
            // through the `ColorSpace` setter.
            ColorSpace = GemBox.Pdf.Content.Colors.PdfColorSpace.bkws(kind, components, lookup, flag);
        }

        void IGraphicsContext.SetMode(int bitsPerComponent)
        {
            SetBitsPerComponent(bitsPerComponent);
        }

        void IGraphicsContext.__n8b2d6003c8b02e5faed92ce4(ColorKeyValue value)
        {
            SetFilterName(PdfConversionExtensions.ToRenderingIntent(value));
        }

        void IGraphicsContext.SetDashArray(int[] values)
        {
            // Each value is written twice, so n values become n identical pairs, and the array is
            // stored as the mask entry.
            GemBox.Pdf.Objects.PdfArray array = GemBox.Pdf.Objects.PdfArray.Create(values.Length * 2);
            for (int index = 0; index < values.Length; index++)
            {
                GemBox.Pdf.Objects.PdfInteger value = GemBox.Pdf.Objects.PdfInteger.Create(values[index]);
                array.Add(value);
                array.Add(value);
            }

            SetExplicitMaskObject(array);
        }

        IGraphicsContext IGraphicsContext.Clone3()
        {
            // Creates an image with the same pixel dimensions and `ImageMask` set, and attaches it
            // as the explicit mask. Returning it sends later callbacks into the mask rather than
            // this image.
            PdfImage mask = CreateEmpty();
            mask.SetWidth(Width);
            mask.SetHeight(Height);
            mask.SetImageMask(true);
            ExplicitMask = mask;
            return mask;
        }

        IGraphicsContext IGraphicsContext.Slice(int bitsPerComponent)
        {
            // Creates a DeviceGray image with the same dimensions and the requested depth, and
            // attaches it as the soft mask. It is returned so its pixels can be written through
            // its own context.
            PdfImage mask = CreateEmpty();
            mask.SetWidth(Width);
            mask.SetHeight(Height);
            mask.ColorSpace = GemBox.Pdf.Content.Colors.PdfColorSpace.DeviceGray;
            mask.SetBitsPerComponent(bitsPerComponent);
            SoftMask = mask;
            return mask;
        }

        void IGraphicsContext.Reset2()
        {
            // Stores a three-element matte array in which every element is `PdfInteger.bosf`.
            GemBox.Pdf.Objects.PdfArray array = GemBox.Pdf.Objects.PdfArray.Create(3);
            array.Add(GemBox.Pdf.Objects.PdfInteger.bosf);
            array.Add(GemBox.Pdf.Objects.PdfInteger.bosf);
            array.Add(GemBox.Pdf.Objects.PdfInteger.bosf);
            SetMatteArray(array);
        }

        void IGraphicsContext.__n731d9acadd5c8a21d1438b05(ColorConstants[] ranges)
        {
            // Each range adds its two bounds as a consecutive pair, so n ranges give a decode
            // array of 2n numbers.
            GemBox.Pdf.Objects.PdfArray array = GemBox.Pdf.Objects.PdfArray.Create(ranges.Length * 2);
            for (int index = 0; index < ranges.Length; index++)
            {
                ColorConstants range = ranges[index];
                array.Add(GemBox.Pdf.Objects.PdfNumber.Create(range.isd));
                array.Add(GemBox.Pdf.Objects.PdfNumber.Create(range.ise));
            }

            SetDecodeArray(array);
        }

        void IGraphicsContext.Translate(double width, double height)
        {
            // Goes through the `Size` setter, so a zero width or height clears the display-size
            // override.
            Size = new(width, height);
        }

        void IGraphicsContext.SetTransform(ImageTransform orientation)
        {
            SetOrientation(orientation);
        }

        void IGraphicsContext.WriteBytes(byte[] data)
        {
            Metadata.bptf(data);
        }

        System.IO.Stream IGraphicsContext.OpenRegionStream(int predictor, int columns, int colors, int bitsPerComponent)
        {
            GemBox.Pdf.Objects.PdfStream stream = GetDictionary().AsStream();
            // Each stream-opening method adds its filter to the filter list already on the stream.
            // Predictor parameters are set only for predictors above 1, and lower values keep the
            // filter's defaults.
            GemBox.Pdf.Filters.PdfFlateDecodeFilter filter = (GemBox.Pdf.Filters.PdfFlateDecodeFilter)stream.Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.FlateDecode);
            if (predictor > 1)
            {
                filter.Predictor = predictor;
                filter.Columns = columns;
                filter.Colors = colors;
                filter.BitsPerComponent = bitsPerComponent;
            }

            // The stream is opened for writing in its encoded state, so the caller writes data
            // that has already been compressed for the filter just added.
            return stream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Encoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default);
        }

        System.IO.Stream IGraphicsContext.__n3b9ceaec84eeefce7f7a6cf6(bool? colorTransform)
        {
            GemBox.Pdf.Objects.PdfStream stream = GetDictionary().AsStream();
            GemBox.Pdf.Filters.PdfDCTDecodeFilter filter = (GemBox.Pdf.Filters.PdfDCTDecodeFilter)stream.Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.DCTDecode);
            // A null argument leaves the filter's colour-transform setting untouched.
            if (colorTransform is not null)
            {
                filter.ColorTransform = colorTransform;
            }

            return stream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Encoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default);
        }

        System.IO.Stream IGraphicsContext.OpenDefaultStream()
        {
            GemBox.Pdf.Objects.PdfStream stream = GetDictionary().AsStream();
            stream.Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.JPXDecode);
            return stream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Encoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default);
        }

        System.IO.Stream IGraphicsContext.OpenImageStream(int k, bool endOfLine, bool encodedByteAlign, int columns, int rows, bool endOfBlock, bool blackIs1, int damagedRowsBeforeError)
        {
            GemBox.Pdf.Objects.PdfStream stream = GetDictionary().AsStream();
            GemBox.Pdf.Filters.PdfCCITTFaxDecodeFilter filter = (GemBox.Pdf.Filters.PdfCCITTFaxDecodeFilter)stream.Filters.AddFilter(GemBox.Pdf.Filters.PdfFilterType.CCITTFaxDecode);
            // Every CCITT parameter is copied onto the filter before the stream is opened, because
            // the encoded data written next must match them.
            filter.K = k;
            filter.EndOfLine = endOfLine;
            filter.EncodedByteAlign = encodedByteAlign;
            filter.Columns = columns;
            filter.Rows = rows;
            filter.EndOfBlock = endOfBlock;
            filter.BlackIs1 = blackIs1;
            filter.DamagedRowsBeforeError = damagedRowsBeforeError;
            return stream.Open(GemBox.Pdf.Objects.PdfStreamDataMode.Write, GemBox.Pdf.Objects.PdfStreamDataState.Encoded, GemBox.Pdf.Objects.PdfStreamDataOptions.Default);
        }

        void IGraphicsContext.Flush()
        {
            // After `bovd` runs on the stream, `Initialize` runs again and sets the image flag
            // once more on the finished dictionary.
            blxw.AsStream().bovd();
            Initialize();
        }
    }
}
