using System;
using System.Buffers;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Services.Mathematics;

namespace GemBox.Pdf.Content {
	public sealed partial class PdfImage : PdfExternalObject, IPdfImageFactory {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor WidthEntry = new PdfBasicObjectDescriptor("Width", PdfBasicObjectType.Number, 214, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor HeightEntry = new PdfBasicObjectDescriptor("Height", PdfBasicObjectType.Number, 214, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor ColorSpaceEntry = new PdfBasicObjectDescriptor("ColorSpace", PdfBasicObjectType.ColorSpaceContainer, 214, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor BitsPerComponentEntry = new PdfBasicObjectDescriptor("BitsPerComponent", PdfBasicObjectType.Number, 215, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor IntentEntry = new PdfBasicObjectDescriptor("Intent", PdfBasicObjectType.Name, 215, PdfVersion.PDF_1_1);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor ImageMaskEntry = new PdfBasicObjectDescriptor("ImageMask", PdfBasicObjectType.Boolean, 215, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor MaskEntry = new PdfBasicObjectDescriptor("Mask", PdfBasicObjectType.ImageMaskContainer, 215, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor DecodeEntry = new PdfBasicObjectDescriptor("Decode", PdfBasicObjectType.Array, 215, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor InterpolateEntry = new PdfBasicObjectDescriptor("Interpolate", PdfBasicObjectType.Boolean, 215, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor SMaskEntry = new PdfBasicObjectDescriptor("SMask", PdfBasicObjectType.Stream, 216, PdfVersion.PDF_1_0);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor SMaskInDataEntry = new PdfBasicObjectDescriptor("SMaskInData", PdfBasicObjectType.Number, 216, PdfVersion.PDF_1_5);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfBasicObjectDescriptor MetadataEntry = new PdfBasicObjectDescriptor("Metadata", PdfBasicObjectType.Array, 357, PdfVersion.PDF_1_4);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSize? size;

		/// <summary>
		/// Registers the factory once per type load, so dictionaries met while parsing can be
		/// wrapped as PdfImage instances.
		/// </summary>
		static PdfImage() {
			PdfBasicCollection.RegisterFactory(ExternalObjectFactory.Create<PdfImage>(dictionary => new PdfImage(dictionary)));
		}

		private PdfImage(PdfDictionary dictionary) : base(dictionary) { }

		public static PdfImage Load(string path) {
			return Load(path, null);
		}

		public static PdfImage Load(string path, ImageLoadOptions options) {
			// With throwIfNotFound false the stream may be null; the finally block guards Dispose
			// with a null check for that case.
			var stream = IOHelper.GetReadStream(path, isSearchPattern: false, throwIfNotFound: false, out _);
			try {
				// Returns null when the data could not be read as an image, rather than throwing.
				return LoadImage(stream, options);
			} finally {
				stream?.Dispose();
			}
		}

		public static PdfImage Load(Stream stream) {
			return Load(stream, null);
		}

		public static PdfImage Load(Stream stream, ImageLoadOptions options) {
			return LoadImage(stream, options);
		}

		internal static PdfImage Create() {
			return Create(PdfStream.Create());
		}

		internal static PdfImage Create(PdfStream stream) {
			var image = new PdfImage(stream.Dictionary);
			image.InitializeDictionary();
			return image;
		}

		internal override void InitializeDictionary() {
			base.InitializeDictionary();

			Subtype = PdfNameValue.Image;
		}

		internal override string ResourceNamePrefix {
			get => VersionedName.Image.Subtype;
		}

		internal override PdfNameValue Subtype {
			get => this.SubtypeName(true, false, PdfNameValue.Image);
			set => this.SubtypeName(value, true, false, PdfNameValue.Image);
		}

		/// <summary>
		/// Gets or sets the size of the image specified in points.
		/// <para>By default, image size is equal to its dimensions (width and height) divided by default resolution (72 dpi).</para>
		/// </summary>
		public PdfSize Size {
			// Without an explicit size, one pixel maps to one point, e.g. a 300 by 200 pixel image
			// is 300 by 200 points, which is 72 dpi.
			get => size ?? new PdfSize(Width, Height);
			// A zero width or height clears the override, so the getter falls back to the pixel
			// dimensions instead of keeping a degenerate size.
			set => size = value.Width != 0 && value.Height != 0 ? value : default(PdfSize?);
		}

		/// <summary>
		/// Dispose the returned restorer to put back the previous override, including null, so a
		/// temporary size never leaks past the caller's scope.
		/// </summary>
		internal SizeRestorer TemporarilySetSize(PdfSize value) {
			var saved = new SizeRestorer(this);
			Size = value;
			return saved;
		}

		/// <summary>
		/// Attempts to get the horizontal and vertical resolution of the image in dots per inch.
		/// <para>If the image size was not already set, returns <see langword="false"/> with <see langword="NaN"/> values as out parameters.</para>
		/// </summary>
		internal bool TryGetResolution(out double horizontalResolution, out double verticalResolution) {
			// Only an explicit size yields a resolution; the fallback size would always give 72
			// dpi and says nothing about the source.
			if (size != null) {
				var value = size.GetValueOrDefault();
				// Example: 600 pixels drawn over 144 points gives 600 * 72 / 144 = 300 dpi.
				horizontalResolution = Width * 72 / value.Width;
				verticalResolution = Height * 72 / value.Height;
				return true;
			} else {
				horizontalResolution = double.NaN;
				verticalResolution = double.NaN;
				return false;
			}
		}

		/// <summary>
		/// Gets the width (horizontal pixel count) of the image.
		/// </summary>
		public int Width => ((PdfInteger) this.Get(WidthEntry)).Value;

		internal void SetWidth(int value) => this.Set(WidthEntry, PdfInteger.Create(value));

		/// <summary>
		/// Gets the height (vertical pixel count) of the image.
		/// </summary>
		public int Height => ((PdfInteger) this.Get(HeightEntry)).Value;

		internal void SetHeight(int value) => this.Set(HeightEntry, PdfInteger.Create(value));

		/// <summary>
		/// Gets or sets the color space of the image sample values.
		/// </summary>
		public PdfColorSpace ColorSpace {
			get {
				var value = this.Get(ColorSpaceEntry);
				return value is null ? null : PdfColorSpace.Create(value);
			}
			// The colour space object is cloned so this image never shares a mutable object with
			// the source colour space.
			internal set => this.Set(ColorSpaceEntry, value?.BasicObjectInternal.Clone());
		}

		/// <summary>
		/// Gets the number of bits to represent each color component.
		/// </summary>
		public int? BitsPerComponent {
			get => ((PdfInteger) this.Get(BitsPerComponentEntry))?.Value;
		}

		internal void SetBitsPerComponent(int? value) {
			// Only the bit depths 1, 2, 4, 8 and 16 are accepted; null removes the entry.
			if (value != null && value != 1 && value != 2 && value != 4 && value != 8 && value != 16) {
				throw new ArgumentOutOfRangeException(nameof(value));
			}

			this.Set(BitsPerComponentEntry, PdfInteger.CreateNullable(value));
		}

		internal RenderingIntent? Intent() {
			var value = (PdfName) this.Get(IntentEntry);
			return value != null ? new RenderingIntent(value) : default(RenderingIntent?);
		}

		internal void Intent(RenderingIntent? value) {
			this.Set(IntentEntry, value != null ? value.GetValueOrDefault().Value : null);
		}

		/// <summary>
		/// Gets whether the image shape is to be used as a mask.
		/// </summary>
		public bool ImageMask {
			get => ((PdfBoolean) this.Get(ImageMaskEntry))?.Value ?? false;
		}

		internal void SetImageMask(bool value) => this.Set(ImageMaskEntry, PdfBoolean.CreateIfNeeded(value));

		/// <summary>
		/// The Mask entry holds either a stream (explicit mask) or an array (colour key mask), so
		/// callers must check its type.
		/// </summary>
		internal PdfBasicObject Mask() => this.Get(MaskEntry);

		private void Mask(PdfBasicObject value) => this.Set(MaskEntry, value);

		/// <summary>
		/// Gets or sets an image in the form of a stencil mask that masks out areas of the current image, allowing the image on top of it to be partially transparent.
		/// </summary>
		public PdfImage ExplicitMask {
			get => GetExplicitMask();
			internal set => Mask(value?.BasicObjectInternal.GetPdfStream());
		}

		internal ColorRange[] ColorKeyMask() {
			// A stream-valued or missing mask yields null here; only the array form is a colour
			// key mask.
			if (!(Mask() is PdfArray value))
				return null;

			var trimmedArray = value.TrimmedArray;
			// Entries are consumed in min/max pairs; an odd trailing value is ignored by the
			// integer division.
			var output = new ColorRange[trimmedArray.Count / 2];

			for (int i = 0, j = 0; i < output.Length; i++, j += 2)
				output[i] = new ColorRange(trimmedArray[j], trimmedArray[j + 1], true);

			return output;
		}

		internal PdfStream SMask() => (PdfStream) this.Get(SMaskEntry);

		private void SMask(PdfStream value) => this.Set(SMaskEntry, value);

		/// <summary>
		/// Gets or sets an image in the form of a masking image consisting of alpha values (also known as an alpha channel) for compositing this image over others to produce transparent or semi-transparent effect.
		/// </summary>
		public PdfImage SoftMask {
			get => GetSoftMask();
			internal set => SMask(value?.BasicObjectInternal.GetPdfStream());
		}

		internal void ExtendedGraphicsSoftMaskOriginalSize(int value) {
			// Zero removes the entry instead of writing an explicit zero.
			this.Set(SMaskInDataEntry, value != 0 ? PdfInteger.Create(value) : null);
		}

		internal bool RequiresTransparencyGroup() {
			// A Mask entry only counts when it is a colour key array or a stencil-mask image;
			// other explicit mask images do not force a transparency group.
			return this.ContainsKey(SMaskEntry) || (this.ContainsKey(MaskEntry) && (Mask() is PdfArray || ExplicitMask.IsMask())) || ExtendedGraphicsSoftMaskOriginalSize() != 0;
		}

		private PdfArray Decode() {
			return (PdfArray) this.Get(DecodeEntry);
		}

		private void Decode(PdfArray value) {
			this.Set(DecodeEntry, value);
		}

		internal void Interpolate(bool value) {
			this.Set(InterpolateEntry, PdfBoolean.CreateIfNeeded(value));
		}

		private PdfArray MetadataArray() {
			return (PdfArray) this.Get(MetadataEntry);
		}

		private void MetadataArray(PdfArray value) {
			this.Set(MetadataEntry, value);
		}

		private static PdfImage LoadImage(Stream stream, ImageLoadOptions options) {
			var image = Create();

			// Default options are substituted here so the reader never sees null options.
			if (!PdfImageContents.ReadAndSave(image, DelayedStream.Create(stream), options ?? ImageLoadOptions.Default, ImageSettings.Default, null)) {
				return null;
			}

			return image;
		}

		internal void Save(Stream stream, ImageSaveOptions options, PdfFilter[] filters, RasterEncoder encoder, PdfMatrix matrix, PdfImageContent content, RenderingMode mode, out PdfFilter filter) {
			// Update matrix based on provided options.
			if (options != null)
				matrix.Scale(options.ImageResolution);

			var canRotateFlip = matrix.TryDecompose(out var orientation, out var width, out var height);
			if (canRotateFlip) {
				// If rotate and flip are not allowed and PdfMatrix contains only rotate and flip then it can not be applied,
				// but this can be detected only after TryDecompose() has been called, so its result needs to be post-processed.
				if ((options == null || !options.RotateFlip) && orientation != RasterOrientation.RotateNoneFlipNone) {
					canRotateFlip = false;
				}
			}

			// When the matrix cannot be reduced to an orientation, the image is written unrotated.
			if (!canRotateFlip) {
				orientation = RasterOrientation.RotateNoneFlipNone;
			}

			// Only a temporary size is set, and only when none was set by the caller, so an
			// explicit size always wins; default(SizeRestorer) has a null image and its Dispose
			// does nothing.
			var disposable = size == null && canRotateFlip
				? TemporarilySetSize(new PdfSize(width, height))
				: default;

			try {
				ImageSaver.Save(this, stream, options, filters, encoder, orientation, content, ImageSettings.Default, ArrayPool<byte>.Shared, mode, out filter);
			} finally {
				disposable.Dispose();
			}
		}

		internal static bool IsFilterChainSupported(PdfStream stream) {
			var colorSpace = stream.Dictionary.GetPdfImageXObject();
			// When the stream's colour space object differs from the one its dictionary entry
			// refers to, the filter chain is reported unsupported.
			if (colorSpace != null && (!stream.Dictionary.TryGetValue(ColorSpaceEntry.Key, out var value) || !ReferenceEquals(colorSpace, value))) {
				return false;
			}

			// ReSharper disable once RedundantNameQualifier
			return System.Linq.Enumerable.All(stream.Filters.Select(x => x.Type), PdfFilterTypeExtensions.IsImageFilter);
		}

		internal readonly struct SizeRestorer : IDisposable {
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfImage image;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfSize? size;

			internal SizeRestorer(PdfImage image) {
				this.image = image;
				size = image.size;
			}

			public void Dispose() {
				// A default-constructed restorer has no image and restores nothing.
				if (image != null)
					image.size = size;
			}
		}
	}
}
