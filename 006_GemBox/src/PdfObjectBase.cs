/*
 * Base for PDF objects that wrap a dictionary and can be opened, rendered and saved. The
 * constructor links the dictionary back to this instance, and all entry access goes through that
 * dictionary. Open delegates loading to an AssetLoader, either the instance passed in or the
 * static fallback. Save resolves the save options, renders into a temporary form XObject through
 * the abstract RenderTo, and then writes the result as a form or a picture depending on its
 * runtime type. Derived classes supply the subtype, the kind, rendering, size, transform and
 * drawing, and the explicit IRenderable members forward to those abstract members.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Base of reusable PDF drawing objects that can be opened, rendered and saved.
/// </summary>
internal abstract partial class PdfObjectBase : PdfContentFilter, IRenderable
{
	/// <summary>
	/// Stays null until the first call to Fields, then is cached.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FieldCollection fields;

	internal abstract string GetSubtype();

	internal abstract override AccessFlags GetKind();

	internal abstract override void SetKind(AccessFlags kind);

	private protected abstract Element7 RenderTo(ContentStream2 stream, SaveOptionsFactory options);

	internal abstract PdfDocument2 CreateChild(ContentId id, Matrix matrix, IPageSource source);

	private protected abstract PageDimensions GetSize();

	private protected abstract void Transform(ref Matrix matrix);

	private protected abstract void Draw(AnchoredShape shape, in Matrix matrix);

	private protected PdfObjectBase(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		// Sets the dictionary's back-pointer to this wrapper; a null dictionary throws here.
		this.dictionary.Owner = this;
	}

	/// <summary>
	/// The three kinds listed are the only values in this array.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly AccessFlags[] SupportedKinds = new AccessFlags[] { AccessFlags.Image, AccessFlags.Form, AccessFlags.PS };

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor TypeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864707624), PdfObjectType2.Name, 210, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor NameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922572), PdfObjectType2.Name, 216, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

	/// <summary>
	/// The Info entry requires at least PDF 1.5, unlike the other two keys, which are PDF 1.0.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor InfoKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088491), PdfObjectType2.Dictionary, 216, PdfVersion.PDF_1_5, PdfRequirement.Optional, default(PdfRequirement?));

	internal sealed override DataSource2 Source => dictionary;

	internal sealed override PdfDictionary GetDictionary()
	{
		return dictionary;
	}

	internal sealed override ColorSample2 GetColorSample()
	{
		return base.GetColorSample();
	}

	internal sealed override void SetColorSample(ColorSample2 sample)
	{
		base.SetColorSample(sample);
		// When the new sample has a profile, null is written to the Name entry.
		if (GetColorSample().GetProfile() != null)
			SetName(null);
	}

	public static PdfObjectBase Open(PdfDocument2 document, string path, AssetLoader loader)
	{
		ArgumentValidator.NotNull(document, ResourceStrings.GetString(-1865394417));
		ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
		// Only the path overload passes true as the final loader argument; the stream overload
		// passes false.
		if (loader != null)
			return loader.LoadDocument(document, path, (Stream)null, (Uri)null, true);
		return AssetLoader.LoadDocument(document, path, (Stream)null);
	}

	public static PdfObjectBase Open(PdfDocument2 document, Stream stream, AssetLoader loader)
	{
		ArgumentValidator.NotNull(document, ResourceStrings.GetString(-1865394417));
		ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
		if (loader != null)
			return loader.LoadDocument(document, (string)null, stream, (Uri)null, false);
		return AssetLoader.LoadDocument(document, (string)null, stream);
	}

	internal sealed override AccessFlags GetAccessFlags()
	{
		// SetAccessFlags passes the same false and XObject arguments, so a read after a write uses
		// the same settings.
		return AnnotationExtensions.GetFlagValue(this, false, AccessFlags.XObject);
	}

	internal sealed override void SetAccessFlags(AccessFlags flags)
	{
		AnnotationExtensions.SetFlagValue(this, flags, false, AccessFlags.XObject);
	}

	private void SetName(Utf8Sequence name)
	{
		dictionary.SetInheritableValue(NameKey, name);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfBaseObject Info => PdfBaseObject.FromDictionary(dictionary.GetInheritableValue(InfoKey) as PdfDictionary);

	public FieldCollection Fields()
	{
		return fields ?? (fields = new FieldCollection(this));
	}

	public void Save(string path, SaveOptionsFactory options)
	{
		ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
		// The options come from the document's save options, or the global defaults when there is
		// no document, and are then adjusted for the file path.
		if (options == null)
			options = SaveOptionsFactory.FromFilePath(Document?.GetSaveOptions() ?? ConfigOptions.GetDefaultSaveOptions(), path);

		// A FormNode result is saved as a form; a PictureElement is saved with the options cast to
		// ImageEncoderOptions; any other result writes nothing.
		Element7 element = RenderToElement(options);
		FormNode form = element as FormNode;
		if (form != null)
		{
			form.Save(path, options);
			return;
		}

		PictureElement picture = element as PictureElement;
		if (picture != null)
			picture.Save(path, (ImageEncoderOptions)options);
	}

	public void Save(Stream stream, SaveOptionsFactory options)
	{
		ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
		// No path is available for a stream, so the options are used as found, without path-based
		// adjustment.
		if (options == null)
			options = Document?.GetSaveOptions() ?? ConfigOptions.GetDefaultSaveOptions();

		Element7 element = RenderToElement(options);
		FormNode form = element as FormNode;
		if (form != null)
		{
			form.Save(stream, options);
			return;
		}

		PictureElement picture = element as PictureElement;
		if (picture != null)
			picture.Save(stream, (ImageEncoderOptions)options);
	}

	private Element7 RenderToElement(SaveOptionsFactory options)
	{
		// The temporary form uses the document, or a new PdfDocument2 when there is none, with a
		// 1×1 bounding box. RenderTo must run between BeginContent and EndContent.
		FormXObject form = new FormXObject(Document ?? new PdfDocument2(), BoundingBox2.Create(0d, 0d, 1d, 1d));
		form.Annotations.BeginContent();
		Element7 element = RenderTo(form.Annotations, options);
		form.Annotations.EndContent(false, false);
		return element;
	}

	private protected sealed override PdfContentFilter Resolve(PdfDocument2 document)
	{
		return ResolveIndirect(document);
	}

	internal PdfObjectBase ResolveIndirect(PdfDocument2 document)
	{
		ContainerObject container;
		// When the raw stream resolves to a container, a new object is built from its value;
		// otherwise this instance is returned unchanged.
		if (PdfContentFilter.TryResolve(dictionary.GetRawStream(), document, true, out container))
			return CreateFrom(((DecodeContext2)container).GetValue());
		return this;
	}

	/// <summary>
	/// The explicit interface members only forward to the protected abstract members, so
	/// IRenderable callers get the derived class's behavior.
	/// </summary>
	PageDimensions IRenderable.GetSize()
	{
		return GetSize();
	}

	void IRenderable.Transform(ref Matrix matrix)
	{
		Transform(ref matrix);
	}

	void IRenderable.Draw(AnchoredShape shape, in Matrix matrix)
	{
		Draw(shape, in matrix);
	}
}
