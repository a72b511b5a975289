/*
 * Wraps an image's stream dictionary. Static key descriptors name its entries, and typed getters
 * and setters read and write them as inheritable values. The static constructor registers a
 * factory so an existing dictionary can be wrapped as this type. Instances come from Create, or
 * from Load, which hands a new instance to ImageDecoder. The IDrawingSurface members fill one in
 * steps: size and colour settings, then one Open method that adds a filter and returns a write
 * stream, then Finish. Besides the dictionary, each instance holds an orientation and an optional
 * display size, which takes the place of the pixel dimensions for rendering, resolution and
 * encoding; SizeScope restores it after a temporary change.
 */
using System;

using System.Buffers;

using System.Diagnostics;

using System.IO;

using System.Linq;

using System.Runtime.CompilerServices;

using System.Text;

internal sealed partial class DecodeParmsKey : PdfObjectBase, IDrawingSurface
{
	/// <summary>
	/// Descriptors for the dictionary entries, all built in the static constructor; each carries
	/// the entry name, the object types allowed for it, a version and an optional requirement.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor WidthKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor HeightKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor ColorSpaceKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor BitsPerComponentKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor IntentKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor ImageMaskKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor MaskKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor DecodeKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor InterpolateKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor SMaskKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor SMaskInDataKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfKeyDescriptor MatteKey;

	/// <summary>
	/// Display size used in place of the pixel dimensions; null makes GetDisplaySize fall back to
	/// Width and Height. SetDisplaySize never stores a size with a zero side.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PageDimensions? sizeOverride;
	/// <summary>
	/// Kept beside the dictionary rather than in it; it changes only through SetOrientation or
	/// ApplyTransform, and Clone does not copy it.
	/// </summary>
	private Orientation3 orientation;

	static DecodeParmsKey()
	{
		WidthKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865030280), PdfObjectType2.Number, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		HeightKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865085537), PdfObjectType2.Number, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		ColorSpaceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864702782), PdfObjectType2.Name | PdfObjectType2.Array, 214, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		BitsPerComponentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864701968), PdfObjectType2.Number, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		IntentKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706361), PdfObjectType2.Name, 215, PdfVersion.PDF_1_1, PdfRequirement.Optional, null);
		ImageMaskKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706358), PdfObjectType2.Boolean, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		MaskKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706758), PdfObjectType2.Array | PdfObjectType2.Stream, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		DecodeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864702009), PdfObjectType2.Array, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		InterpolateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706769), PdfObjectType2.Boolean, 215, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		SMaskKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706402), PdfObjectType2.Stream, 216, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
		SMaskInDataKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706787), PdfObjectType2.Number, 216, PdfVersion.PDF_1_5, PdfRequirement.Optional, null);
		MatteKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864706805), PdfObjectType2.Array, 357, PdfVersion.PDF_1_4, PdfRequirement.Optional, null);
		// Lets DataSource2 build this wrapper from a dictionary through the private constructor.
		DataSource2.Register(TypeFactory.Create<DecodeParmsKey>(static dictionary => new DecodeParmsKey(dictionary)));
	}

	/// <summary>
	/// Does not call Initialize, so the image kind is not set here; Create and Finish call it,
	/// while Clone and HasTransparency wrap dictionaries without it.
	/// </summary>
	private DecodeParmsKey(PdfDictionary dictionary) : base(dictionary)
	{
	}

	internal static DecodeParmsKey Create()
	{
		// A new DecodeContext2 supplies the stream whose dictionary the instance wraps.
		return Create(DecodeContext2.Create());
	}

	internal static DecodeParmsKey Create(DecodeContext2 stream)
	{
		var image = new DecodeParmsKey(stream.GetDictionary());

		// Marks the dictionary with the image kind; wrappers made directly from an existing
		// dictionary skip this step.
		image.Initialize();

		return image;
	}

	internal override void Initialize()
	{
		base.Initialize();
		SetKind(AccessFlags.Image);
	}

	public static DecodeParmsKey Load(string path, PdfWriterOptions options)
	{
		// The file stream is disposed in finally whether decoding succeeds, returns null or
		// throws, and the null check covers OpenStream returning no stream.
		ArgumentValidator.ThrowIfNull(path, ResourceStrings.GetString(-1865257199));

		var stream = DocumentPartCopier.OpenStream(path, false, false, out _);

		try
		{
			return LoadCore(stream, options);
		}
		finally
		{
			stream?.Dispose();
		}
	}

	/// <summary>
	/// The caller keeps ownership of the stream: nothing on this path disposes it, and the
	/// StreamReader in LoadCore is opened with leaveOpen.
	/// </summary>
	public static DecodeParmsKey Load(Stream stream, PdfWriterOptions options)
	{
		ArgumentValidator.ThrowIfNull(stream, ResourceStrings.GetString(-1865257817));

		return LoadCore(stream, options);
	}

	[SpecialName]
	internal override string GetSubtype()
	{
		return ResourceStrings.GetString(-1864706689);
	}

	[SpecialName]
	internal override AccessFlags GetKind()
	{
		return AnnotationExtensions.GetRadioValue(this, true, false, AccessFlags.Image);
	}

	[SpecialName]
	internal override void SetKind(AccessFlags kind)
	{
		AnnotationExtensions.SetRadioValue((CidSystemInfoBase) this, kind, true, false, AccessFlags.Image);
	}

	public PageDimensions GetDisplaySize()
	{
		return sizeOverride ?? new PageDimensions(GetWidth(), GetHeight());
	}

	public void SetDisplaySize(PageDimensions size)
	{
		// A zero side clears the override instead of storing it, so 0x100 makes the display size
		// fall back to the pixel size.
		sizeOverride = size.Width() == 0 || size.Height() == 0 ? null : size;
	}

	internal Orientation3 GetOrientation()
	{
		return orientation;
	}

	internal void SetOrientation(Orientation3 value)
	{
		orientation = value;
	}

	/// <summary>
	/// Builds a transform for the unit image square that applies the given flip and, for the
	/// rotated members, a quarter turn. RotateNoneFlipNone and values outside 0 to 7 give the
	/// identity. The split at 3 relies on the flip-only members coming before the rotated ones in
	/// the enum.
	/// </summary>
	internal static Matrix GetOrientationTransform(Orientation3 value, Matrix transform)
	{
		if (value == Orientation3.RotateNoneFlipNone)
			return Matrix.Identity();

		if ((int) value < 0 || (int) value > 7)
			return Matrix.Identity();

		double ratio;

		Matrix result;

		if ((int) value <= 3)
		{
			// A flip keeps the square's proportions, so no compensating scale is needed and the
			// final offset is (0.5, 0.5).
			ratio = 1;

			result = value switch
			{
				Orientation3.RotateNoneFlipX => Matrix.CreateScale(-1, 1, 0, 0),
				Orientation3.RotateNoneFlipY => Matrix.CreateScale(1, -1, 0, 0),
				Orientation3.RotateNoneFlipXY => Matrix.CreateScale(-1, -1, 0, 0),
				_ => throw new NotSupportedException()
			};
		}
		else
		{
			result = value switch
			{
				Orientation3.Rotate90FlipNone => Matrix.Identity(),
				Orientation3.Rotate90FlipX => Matrix.CreateScale(-1, 1, 0, 0),
				Orientation3.Rotate90FlipY => Matrix.CreateScale(1, -1, 0, 0),
				Orientation3.Rotate90FlipXY => Matrix.CreateScale(-1, -1, 0, 0),
				_ => throw new NotSupportedException()
			};

			// Adds the quarter turn to the flip chosen above.
			result.Prepend(Matrix.CreateRotation(-90, 0, 0));

			// The lengths of the transformed unit vectors, measured from where the transform puts
			// the origin, give the target's height and width.
			var origin = transform.Transform(Point2D.Zero);

			var height = Point2D.Distance(transform.Transform(Point2D.UnitY), origin);
			var width = Point2D.Distance(transform.Transform(Point2D.UnitX), origin);

			// Rotating swaps the sides, so the result is stretched by height/width and its
			// inverse; a target 200 wide and 100 high gives ratio 0.5 and scales of 0.5 and 2.
			ratio = height / width;

			result.Append(Matrix.CreateScale(ratio, 1 / ratio, 0, 0));
		}

		// Centres the unit square on the origin before the flip or rotation and moves it back
		// afterwards; with ratio 0.5 the final offset is (0.25, 1).
		result.Prepend(Matrix.CreateTranslation(-0.5, -0.5));
		result.Append(Matrix.CreateTranslation(0.5 * ratio, 0.5 / ratio));

		return result;
	}

	/// <summary>
	/// The scope captures the current override before it is replaced, so disposing it restores the
	/// earlier size, including having none.
	/// </summary>
	internal SizeScope OverrideSize(PageDimensions size)
	{
		var scope = new SizeScope(this);

		SetDisplaySize(size);

		return scope;
	}

	/// <summary>
	/// Resolution comes only from an override: pixels times 72 divided by the display size, so 600
	/// pixels shown at 144 units gives 300. SetDisplaySize keeps zero sides out of the divisor;
	/// without an override both outputs are NaN and the result is false.
	/// </summary>
	internal bool TryGetResolution(out double horizontal, out double vertical)
	{
		if (sizeOverride != null)
		{
			var size = (PageDimensions) sizeOverride;

			horizontal = GetWidth() * 72 / size.Width();
			vertical = GetHeight() * 72 / size.Height();

			return true;
		}

		horizontal = double.NaN;
		vertical = double.NaN;

		return false;
	}

	/// <summary>
	/// Width must be present, because the cast result is used without a null check, unlike
	/// GetBitsPerComponent; Height below follows the same rule.
	/// </summary>
	public int GetWidth()
	{
		return ((CachedNumber) Dictionary.GetInheritableValue(WidthKey)).GetInt32();
	}

	internal void SetWidth(int width)
	{
		Dictionary.SetInheritableValue(WidthKey, CachedNumber.FromInt32(width));
	}

	public int GetHeight()
	{
		return ((CachedNumber) Dictionary.GetInheritableValue(HeightKey)).GetInt32();
	}

	internal void SetHeight(int height)
	{
		Dictionary.SetInheritableValue(HeightKey, CachedNumber.FromInt32(height));
	}

	/// <summary>
	/// Reads null when the entry is absent or is not an Operand; otherwise AlternateFactory builds
	/// the colour space from it. Setting null passes null to the dictionary.
	/// </summary>
	public ColorSpace3 ColorSpace
	{
		get
		{
			if (Dictionary.GetInheritableValue(ColorSpaceKey) is not Operand value)
				return null;

			return AlternateFactory.Create(value);
		}
		internal set => Dictionary.SetInheritableValue(ColorSpaceKey, value?.GetColorSpaceObject().ToOperand());
	}

	/// <summary>
	/// An absent entry gives null rather than a default depth; IsStencilMask treats null as 1.
	/// </summary>
	public int? GetBitsPerComponent()
	{
		return ((CachedNumber) Dictionary.GetInheritableValue(BitsPerComponentKey))?.GetInt32();
	}

	internal void SetBitsPerComponent(int? bits)
	{
		if (bits != null)
		{
			// Only 1, 2, 4, 8 and 16 are accepted; null skips the check and is passed straight to
			// the dictionary.
			if (bits != 1 && bits != 2 && bits != 4 && bits != 8 && bits != 16)
				throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706714));
		}

		Dictionary.SetInheritableValue(BitsPerComponentKey, CachedNumber.FromNullableInt32(bits));
	}

	internal RenderingIntentValue? GetIntent()
	{
		var name = (Utf8Sequence) Dictionary.GetInheritableValue(IntentKey);

		if (name == null)
			return null;

		return new RenderingIntentValue(name);
	}

	internal void SetIntent(RenderingIntentValue? intent)
	{
		Dictionary.SetInheritableValue(IntentKey, intent?.GetIntent());
	}

	/// <summary>
	/// An absent entry counts as false.
	/// </summary>
	public bool IsImageMask()
	{
		return ((BoolFlag) Dictionary.GetInheritableValue(ImageMaskKey))?.GetFlagValue() ?? false;
	}

	internal void SetImageMask(bool value)
	{
		Dictionary.SetInheritableValue(ImageMaskKey, BoolFlag.FromBoolOrNull(value));
	}

	internal Operand GetMask()
	{
		return Dictionary.GetInheritableValue(MaskKey);
	}

	private void SetMask(Operand mask)
	{
		Dictionary.SetInheritableValue(MaskKey, mask);
	}

	/// <summary>
	/// Stores the other image's raw stream as this image's Mask entry; null passes null through.
	/// SoftMask below works the same way for SMask.
	/// </summary>
	internal DecodeParmsKey Mask
	{
		set => SetMask(value?.GetCosObject().GetRawStream());
	}

	/// <summary>
	/// Returns null unless Mask is an array. The array is read as minimum/maximum pairs, so 6
	/// entries give the ranges (0,1), (2,3) and (4,5); integer division drops a trailing odd entry.
	/// </summary>
	internal ColorKeyRange[] GetColorKeyRanges()
	{
		if (GetMask() is not PdfArray array)
			return null;

		// Reuses the array's storage when it is already a builder; otherwise it wraps the array.
		var builder = array.Storage as PdfArrayBuilder ?? new PdfArrayBuilder(array, null);

		var ranges = new ColorKeyRange[builder.Count / 2];

		var index = 0;
		var position = 0;
		while (index < ranges.Length)
		{
			ranges[index] = new ColorKeyRange(builder[position], builder[position + 1], true);

			++index;
			position += 2;
		}

		return ranges;
	}

	internal DecodeContext2 GetSoftMask()
	{
		return (DecodeContext2) Dictionary.GetInheritableValue(SMaskKey);
	}

	private void SetSoftMask(DecodeContext2 softMask)
	{
		Dictionary.SetInheritableValue(SMaskKey, softMask);
	}

	internal DecodeParmsKey SoftMask
	{
		set => SetSoftMask(value?.GetCosObject().GetRawStream());
	}

	/// <summary>
	/// Zero is written as null, so only a non-zero value is stored as a number.
	/// </summary>
	internal void SetSoftMaskInData(int value)
	{
		Dictionary.SetInheritableValue(SMaskInDataKey, value != 0 ? CachedNumber.FromInt32(value) : null);
	}

	/// <summary>
	/// True when an SMask entry exists, when Mask is a colour-key array, or when Mask is a stream
	/// whose dictionary passes IsStencilMask; otherwise the answer is whether GetSoftMaskInData is
	/// non-zero.
	/// </summary>
	internal bool HasTransparency()
	{
		if (!Dictionary.ContainsKey(SMaskKey.GetName()))
		{
			// The mask stream's dictionary is wrapped directly, without Initialize, only to test
			// its entries.
			if (!Dictionary.ContainsKey(MaskKey.GetName()) || GetMask() is not PdfArray && !(GetMask() is DecodeContext2 maskStream && new DecodeParmsKey(maskStream.GetDictionary()).IsStencilMask()))
			{
				return GetSoftMaskInData() != 0;
			}
		}

		return true;
	}

	private PdfArray GetDecode()
	{
		return (PdfArray) Dictionary.GetInheritableValue(DecodeKey);
	}

	private void SetDecode(PdfArray decode)
	{
		Dictionary.SetInheritableValue(DecodeKey, decode);
	}

	internal void SetInterpolate(bool value)
	{
		Dictionary.SetInheritableValue(InterpolateKey, BoolFlag.FromBoolOrNull(value));
	}

	private PdfArray GetMatte()
	{
		return (PdfArray) Dictionary.GetInheritableValue(MatteKey);
	}

	private void SetMatte(PdfArray matte)
	{
		Dictionary.SetInheritableValue(MatteKey, matte);
	}

	/// <summary>
	/// Returns null when the decoder reports failure; null options fall back to the shared default
	/// instance.
	/// </summary>
	private static DecodeParmsKey LoadCore(Stream stream, PdfWriterOptions options)
	{
		var seekable = StreamExtensions3.AsSeekable(stream);

		try
		{
			var image = Create();

			return ImageDecoder.TryDecode(image, seekable, options ?? PdfWriterOptions.GetInstance(), PlatformRenderer.DefaultRenderer, null) ? image : null;
		}
		catch
		{
			// After any exception the stream is rewound so that its first characters can be
			// checked; the bare throw rethrows every other exception unchanged.
			seekable.Position = 0;

			// If the stream has bytes, peek them.
			if (seekable.Length >= 4)
			{
				// Encoding detection honours a byte-order mark, leaveOpen keeps the seekable
				// stream open, and 8 is only the reader's buffer size.
				using var reader = new StreamReader(seekable, Encoding.UTF8, true, 8, true);

				var header = new char[4];
				reader.ReadBlock(header, 0, header.Length);

				// Input that starts with the characters <svg is reported with its own
				// InvalidOperationException instead of the decoder's exception.
				if (header[0] == '<' && header[1] == 's' && header[2] == 'v' && header[3] == 'g')
					throw new InvalidOperationException(ResourceStrings.GetString(-1864706709));
			}

			throw;
		}
	}

	/// <summary>
	/// Decomposes the placement transform into a rotation and a width and height; null options drop
	/// the rotation. When no display size is set and decomposition succeeded, the decomposed size
	/// applies only while ImageXObjectWriter runs.
	/// </summary>
	internal void Encode(Stream output, ImageEncoderOptions options, ImageFormat2[] formats, ContentId contentId, Matrix transform, PictureElement picture, RenderMode mode, out ImageFormat2 format)
	{
		bool decomposed;

		Orientation3 rotation;
		double width, height;

		decomposed = transform.TryDecompose(out rotation, out width, out height);

		if (options == null)
			rotation = Orientation3.RotateNoneFlipNone;

		// default(SizeScope) holds no image, so its Dispose does nothing when no temporary size is
		// applied.
		using var scope = sizeOverride == null && decomposed ? OverrideSize(new PageDimensions(width, height)) : default;

		ImageXObjectWriter.Write(this, output, options, formats, contentId, rotation, picture, PlatformRenderer.ForBackend(mode), ArrayPool<byte>.Shared, mode, out format);
	}

	/// <summary>
	/// If the dictionary has a shared colour space, the stream's own ColorSpace entry must exist
	/// and match it. Then every filter type must lie between 1 and 6 or be DCTDecode; a stream with
	/// no filters passes, since All is true for an empty sequence.
	/// </summary>
	internal static bool HasSupportedFilters(DecodeContext2 stream)
	{
		var sharedColorSpace = stream.GetDictionary().GetSharedColorSpace();

		if (sharedColorSpace != null)
		{
			if (!stream.GetDictionary().TryGetValue(ColorSpaceKey.GetName(), out var value) || sharedColorSpace != value)
			{
				return false;
			}
		}

		return stream.GetFilters().Select(static filter => filter.FilterType).All(static name => ((int) name > 0 && (int) name < 7) || name == FilterName.DCTDecode);
	}

	[SpecialName]
	internal override bool GetIsReadOnly()
	{
		return Dictionary.GetRawStream().IsReadOnly;
	}

	/// <summary>
	/// The read-only state lives on the raw stream, not on this wrapper.
	/// </summary>
	internal override void Freeze()
	{
		Dictionary.GetRawStream().Freeze();
	}

	/// <summary>
	/// Copies the raw stream. If the source is indirect, the copy is made indirect as well and
	/// added to the owner's document when there is an owner. Only the display size override is
	/// carried over to the new wrapper.
	/// </summary>
	public DecodeParmsKey Clone()
	{
		var source = Dictionary.GetRawStream();

		var copy = source.Clone(true);

		if (source.IsIndirect())
		{
			var reference = IndirectObject.Create(copy);

			Owner?.GetCosObject().AddIndirect(reference);
		}

		var image = new DecodeParmsKey(copy.GetDictionary());

		image.sizeOverride = sizeOverride;

		return image;
	}

	/// <summary>
	/// Both paths scale the unit image to the display size. Encoder options place the picture
	/// straight into the content; otherwise it goes into a form whose box is the display size and
	/// which also takes the metadata text.
	/// </summary>
	private protected override Element7 RenderTo(ContentStream2 content, SaveOptionsFactory options)
	{
		var size = GetDisplaySize();

		var scale = Matrix.CreateScale(size.Width(), size.Height(), 0, 0);

		if (options is ImageEncoderOptions)
		{
			var picture = content.GetBuilder().AddPicture(this, null);

			picture.SetTransform(scale);

			return picture;
		}
		else
		{
			var form = new FormXObject(content.Document, BoundingBox2.Create(0, 0, size));

			if (Metadata?.Text is string text)
			{
				form.Metadata.Text = text;
			}

			form.Annotations.BeginUpdate();
			form.Annotations.GetBuilder().AddPicture(this, null).SetTransform(scale);
			form.Annotations.EndUpdate(false, false);

			return content.GetBuilder().AddForm(form, null);
		}
	}

	/// <summary>
	/// Builds a one-page document that shows this image under the given transform. The media box is
	/// the unit square mapped by the transform, so a scale of 200 by 100 gives (0, 0, 200, 100).
	/// </summary>
	internal override PdfDocument2 CreateChild(ContentId contentId, Matrix transform, IPageSource source)
	{
		var document = new PdfDocument2();

		if (Metadata?.Text is string text)
		{
			document.Metadata.Text = text;
		}

		var page = document.GetPages().Add();

		DoubleRect bounds = new(0, 0, 1, 1);
		transform.Transform(ref bounds);
		page.SetMediaBox(bounds.X, bounds.Y, bounds.GetRight(), bounds.GetBottom());

		// ResolveIndirect resolves this image against the new document before it is placed inside
		// a group.
		var picture = page.GetContent().GetBuilder().AddGroup().GetBuilder().AddPicture((DecodeParmsKey) ResolveIndirect(document), ContentId.None, false, false);

		picture.SetTransform(transform);

		// The content id is resolved through the import context from the owner, so that it applies
		// in the new document.
		if (contentId != ContentId.None)
		{
			picture.SetContentId(contentId.Resolve(document.GetImportContext(Owner)));
		}

		return document;
    }

	[SpecialName]
	private protected override PageDimensions GetSize()
	{
		return GetDisplaySize();
	}

	/// <summary>
	/// Prepends the display-size scale, so unit image space covers, for example, a 640 by 480 area
	/// before the rest of the transform applies.
	/// </summary>
	private protected override void ApplySize(ref Matrix transform)
	{
		var size = GetDisplaySize();
		transform.PrependScale(size.Width(), size.Height(), 0, 0);
	}

	private protected override void Draw(AnchoredShape shape, in Matrix transform)
	{
		shape.DrawImage(this, transform);
	}

	/// <summary>
	/// Writes the metadata text only when the title or the description is non-empty; when both are
	/// empty the existing text stays. Each part present sits between its own resource-string prefix
	/// and suffix, inside a fixed header and footer.
	/// </summary>
	internal void SetDescription(string title, string description)
	{
		bool hasTitle = !string.IsNullOrEmpty(title), hasDescription = !string.IsNullOrEmpty(description);

		if (hasTitle || hasDescription)
		{
			var builder = new StringBuilder(ResourceStrings.GetString(-1864706611));
			builder.AppendLine();

			builder.AppendLine(ResourceStrings.GetString(-1864709352));

			if (hasTitle)
			{
				builder.Append(ResourceStrings.GetString(-1864709193)).Append(title).AppendLine(ResourceStrings.GetString(-1864709248));
			}

			if (hasDescription)
			{
				builder.Append(ResourceStrings.GetString(-1864709141)).Append(description).AppendLine(ResourceStrings.GetString(-1864709586));
			}

			builder.AppendLine(ResourceStrings.GetString(-1864709517));
			builder.AppendLine(ResourceStrings.GetString(-1864709526));

			Metadata.Text = builder.ToString();
		}
	}

	/// <summary>
	/// A stencil mask needs one bit per component (an absent entry counts as 1), the ImageMask
	/// flag, and a one-component colour space, with an absent colour space treated as gray.
	/// </summary>
	internal bool IsStencilMask()
	{
		if ((GetBitsPerComponent() ?? 1) != 1)
			return false;

		if (!IsImageMask() || (ColorSpace ?? ColorSpace3.CreateGray()).GetComponentCount() != 1)
			return false;

		return true;
	}

	/// <summary>
	/// Call this before Save or BeginLayer, which copy Width and Height and need both entries to be
	/// present.
	/// </summary>
	void IDrawingSurface.SetSize(int width, int height)
	{
		SetWidth(width);
		SetHeight(height);
	}

	void IDrawingSurface.DrawImage(ColorModel model, ColorValue2[] palette, byte[] profile, bool flag)
	{
		ColorSpace = ColorSpace3.Create(model, palette, profile, flag);
	}

	/// <summary>
	/// Goes through SetBitsPerComponent, so the same 1, 2, 4, 8 or 16 check applies.
	/// </summary>
	void IDrawingSurface.SetStrokeWidth(int bits)
	{
		SetBitsPerComponent(bits);
	}

	void IDrawingSurface.SetBrush(RenderIntent intent)
	{
		SetIntent(TypeConversions.ToRenderingIntent(intent));
	}

	/// <summary>
	/// Each value becomes a one-value range in the colour-key Mask, so [5, 9] is stored as [5, 5,
	/// 9, 9].
	/// </summary>
	void IDrawingSurface.SetDashPattern(int[] values)
	{
		var array = PdfArray.Create(values.Length * 2);

		for (var index = 0; index < values.Length; ++index)
		{
			CachedNumber value = CachedNumber.FromInt32(values[index]);

			array.Add(value);
			array.Add(value);
		}

		SetMask(array);
	}

	/// <summary>
	/// Creates a stencil image with the same pixel size and ImageMask set, and links its stream as
	/// this image's Mask; the caller fills the returned surface.
	/// </summary>
	IDrawingSurface IDrawingSurface.Save()
	{
		var mask = Create();

		mask.SetWidth(GetWidth());
		mask.SetHeight(GetHeight());
		mask.SetImageMask(true);
		Mask = mask;

		return mask;
	}

	/// <summary>
	/// Creates a gray soft mask with the same pixel size at the given bit depth and links it as
	/// SMask; the depth passes through the same validation.
	/// </summary>
	IDrawingSurface IDrawingSurface.BeginLayer(int bits)
	{
		var softMask = Create();

		softMask.SetWidth(GetWidth());
		softMask.SetHeight(GetHeight());
		softMask.ColorSpace = ColorSpace3.CreateGray();
		softMask.SetBitsPerComponent(bits);
		SoftMask = softMask;

		return softMask;
	}

	/// <summary>
	/// Matte always gets three components, whatever the image's colour space.
	/// </summary>
	void IDrawingSurface.Clear()
	{
		var matte = PdfArray.Create(3);

		matte.Add(CachedNumber.Zero);
		matte.Add(CachedNumber.Zero);
		matte.Add(CachedNumber.Zero);

		SetMatte(matte);
	}

	/// <summary>
	/// Decode gets one minimum and maximum pair for each range, in the order given.
	/// </summary>
	void IDrawingSurface.DrawGlyphs(ComponentKind[] ranges)
	{
		var decode = PdfArray.Create(ranges.Length * 2);

		foreach (var range in ranges)
		{
			decode.Add(NumericObject.Create(range.Minimum));
			decode.Add(NumericObject.Create(range.Maximum));
		}

		SetDecode(decode);
	}

	/// <summary>
	/// A zero side clears the display size, as SetDisplaySize does.
	/// </summary>
	void IDrawingSurface.MoveTo(double width, double height)
	{
		SetDisplaySize(new PageDimensions(width, height));
	}

	void IDrawingSurface.ApplyTransform(Orientation3 value)
	{
		SetOrientation(value);
	}

	void IDrawingSurface.DrawRaw(byte[] data)
	{
		Metadata.SetData(data);
	}

	/// <summary>
	/// Adds a Flate filter and opens the stream for writing in its encoded form; predictor
	/// parameters are set only when colors is greater than 1.
	/// </summary>
	Stream IDrawingSurface.OpenRegion(int colors, int columns, int samplesPerPixel, int bitsPerComponent)
	{
		var stream = GetCosObject().GetRawStream();

		var filter = (PredictorFilter) stream.GetFilters().Add(FilterName.FlateDecode);

		if (colors > 1)
		{
			filter.SetColors(colors);
			filter.SetColumns(columns);
			filter.SetSamplesPerPixel(samplesPerPixel);
			filter.SetBitsPerComponent(bitsPerComponent);
		}

		return stream.Open(FileAccessMode.Write, DataKind.Encoded, StreamOptions.Default);
	}

	/// <summary>
	/// Adds a DCT filter; the colour transform parameter is written only when a value is given.
	/// </summary>
	Stream IDrawingSurface.OpenBuffer(bool? colorTransform)
	{
		var stream = GetCosObject().GetRawStream();

		var filter = (DctFilter) stream.GetFilters().Add(FilterName.DCTDecode);

		if (colorTransform != null)
		{
			filter.SetColorTransform(colorTransform);
		}

		return stream.Open(FileAccessMode.Write, DataKind.Encoded, StreamOptions.Default);
	}

	/// <summary>
	/// Adds a JPX filter with no parameters.
	/// </summary>
	Stream IDrawingSurface.OpenOutput()
	{
		var stream = GetCosObject().GetRawStream();

		_ = stream.GetFilters().Add(FilterName.JPXDecode);

		return stream.Open(FileAccessMode.Write, DataKind.Encoded, StreamOptions.Default);
	}

	/// <summary>
	/// Adds a CCITT fax filter and copies all eight arguments into its parameters.
	/// </summary>
	Stream IDrawingSurface.OpenEncoder(int k, bool encodedByteAlign, bool endOfLine, int columns, int rows, bool endOfBlock, bool blackIs1, int damagedRowsBeforeError)
	{
		var stream = GetCosObject().GetRawStream();

		var filter = (CcittFaxFilter) stream.GetFilters().Add(FilterName.CCITTFaxDecode);

		filter.SetK(k);
		filter.SetEncodedByteAlign(encodedByteAlign);
		filter.SetEndOfLine(endOfLine);
		filter.SetColumns(columns);
		filter.SetRows(rows);
		filter.SetEndOfBlock(endOfBlock);
		filter.SetBlackIs1(blackIs1);
		filter.SetDamagedRowsBeforeError(damagedRowsBeforeError);

		return stream.Open(FileAccessMode.Write, DataKind.Encoded, StreamOptions.Default);
	}

	/// <summary>
	/// Completes the stream after its data is written, then Initialize re-applies the image kind.
	/// </summary>
	void IDrawingSurface.Finish()
	{
		Dictionary.GetRawStream().Complete();

		Initialize();
	}

	/// <summary>
	/// Restores the display size captured at creation when it is disposed, so it must be created
	/// before the size changes, as OverrideSize does. Its default value has no image and restores
	/// nothing.
	/// </summary>
	internal readonly struct SizeScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DecodeParmsKey image;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PageDimensions? previousSize;

		internal SizeScope(DecodeParmsKey owner)
		{
			image = owner;
			previousSize = owner.sizeOverride;
		}

		public void Dispose()
		{
			if (image != null)
			{
				image.sizeOverride = previousSize;
			}
		}
	}
}
