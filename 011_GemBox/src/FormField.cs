/*
 * Wraps a PDF stream dictionary as an object of type Form and exposes several of its entries
 * through static key descriptors, read with biky and written with bikz. A static constructor
 * registers a builder so that matching dictionaries are wrapped as this type. Content is reached
 * through a ChildGroup cached in fieldWidget; it is built lazily when an appearance entry exists
 * and dropped whenever the widgets are rewritten. The interface members mostly return fixed
 * values, delegate to these accessors or throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class FormField : ContentObject2, jgb, FallbackBrush, EffectDefinition, IContentBox
{
	/// <summary>
	/// Runs once before the type is first used, registering how a dictionary becomes a FormField.
	/// </summary>
	static FormField()
	{
		ObjectSource.tnn(PdfObjectFactory.ForDictionary<FormField>(dictionary => new FormField(dictionary)));
	}

	/// <summary>
	/// The box starts at the origin and takes the size's two components as its extent.
	/// </summary>
	public FormField(PdfDocument document, Size3 size) : this(document, BoundingBox3.Create(0.0, 0.0, size.bzcg(), size.bzch()))
	{
	}

	private FormField(PdfDictionary dictionary) : base(dictionary)
	{
	}

	/// <summary>
	/// Base defaults are applied first, and then the type entry is stamped as Form.
	/// </summary>
	internal override void InitializeDefault()
	{
		base.InitializeDefault();
		this.__n6e411891fcdb6577385195c1(PdfObjectType2.Form);
	}

	/// <summary>
	/// Without a factory the static hnm.bojg is used. With one, the call also passes a null stream,
	/// a null Uri and true, whereas the stream overload passes false.
	/// </summary>
	public static FormField Open(PdfDocument document, string filePath, hnm factory)
	{
		Guard2.NotNull(document, StringTable.bvwc(-1060851075));
		Guard2.NotNull(filePath, "filePath");
		if (factory != null)
		{
			return factory.bojg(document, filePath, (Stream)null, (Uri)null, true);
		}
		return hnm.bojg(document, filePath, (Stream)null);
	}

	public static FormField Open(PdfDocument document, Stream stream, hnm factory)
	{
		Guard2.NotNull(document, StringTable.bvwc(-1060851075));
		Guard2.NotNull(stream, "stream");
		if (factory != null)
		{
			return factory.bojg(document, (string)null, stream, (Uri)null, false);
		}
		return hnm.bojg(document, (string)null, stream);
	}

	internal override string GetSignature()
	{
		return "Cached_FormXObject";
	}

	internal override PdfObjectType2 __nff178f52de5bf3299e4ecfc2()
	{
		return PdfObjectHelper.aoly(this, true, false, PdfObjectType2.Form);
	}

	internal override void __n6e411891fcdb6577385195c1(PdfObjectType2 value)
	{
		PdfObjectHelper.aoma(this, value, true, false, PdfObjectType2.Form);
	}

	public void SetRectangle(BoundingBox3 bBox)
	{
		// The null check comes before anything is written, so a null box leaves the entry
		// untouched.
		PdfDictionary dictionary = this.baeb;
		VersionedName key = FormField.rectangleKey;
		if (bBox == null)
		{
			throw new ArgumentNullException("bBox");
		}
		dictionary.bikz(key, bBox.Source.GetEditableVersion(false));
	}

	public void SetRectangleValues(double bottomLeftX, double bottomLeftY, double width, double height)
	{
		this.SetRectangle(BoundingBox3.Create(bottomLeftX, bottomLeftY, width, height));
	}

	public AffineTransform2 __n591a572a6c7e81ffa37c42d6()
	{
		// The stored entry is cast to PdfArray, so a value of another type throws
		// InvalidCastException.
		return AffineTransform2.bvlx((PdfArray)this.baeb.biky(FormField.matrixKey));
	}

	public void SetMatrix(AffineTransform2 matrix)
	{
		// An empty transform stores null instead of its matrix values.
		this.baeb.bikz(FormField.matrixKey, (matrix == AffineTransform2.GetEmpty()) ? null : matrix.ToMatrixValues());
	}

	internal bool HasAppearanceEntry()
	{
		return this.baeb.biky(FormField.appearanceKey) != null;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfResourceDictionary AppearanceStream
	{
		set
		{
			this.baeb.bikz(FormField.appearanceKey, (value != null) ? value.GetDictionary().GetEditableVersion(true) : null);
		}
	}

	public void SetAppearance(ChildGroup appearance)
	{
		// A null appearance stores a new empty resource dictionary rather than null.
		this.AppearanceStream = (appearance != null) ? appearance.buda() : PdfResourceDictionary.Create(false);
	}

	internal WrappedObject GetAnnotationGroup()
	{
		return WrappedObject.adju((PdfDictionary)this.baeb.biky(FormField.annotationGroupKey));
	}

	internal void SetAnnotationGroup(WrappedObject group)
	{
		this.baeb.bikz(FormField.annotationGroupKey, (group != null) ? group.GetDocumentObject().GetEditableVersion(true) : null);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal SignatureAnnotation BorderStyle
	{
		set
		{
			this.baeb.bikz(FormField.borderStyleKey, (value != null) ? value.GetContext().GetEditableVersion(true) : null);
		}
	}

	internal bool HasAnnotationKey()
	{
		return this.baeb.ContainsKey(FormField.annotationGroupKey.GetName());
	}

	internal bool HasAnnotationGroup()
	{
		// Needs both the key and a stored group that resolves to a ColorSpaceResource.
		return this.HasAnnotationKey() && this.GetAnnotationGroup() is ColorSpaceResource;
	}

	public Size3 GetBounds()
	{
		// The box is turned into a rectangle, transformed in place by the matrix entry, and the
		// transformed rectangle's two dimensions are returned.
		BoundsRect rect = (BoundsRect)this.bstj();
		this.__n591a572a6c7e81ffa37c42d6().TransformRect(ref rect);
		return new Size3(rect.yts(), rect.ytt());
	}

	internal int GetWidgetCount()
	{
		if (this.fieldWidget == null)
		{
			return 0;
		}
		return this.fieldWidget.budd();
	}

	public ChildGroup FieldWidget
	{
		get
		{
			// Created only when the appearance entry exists; otherwise null is returned and
			// nothing is cached, so a later read tries again.
			if (this.fieldWidget == null && this.HasAppearanceEntry())
			{
				this.fieldWidget = new ChildGroup(this, null, false);
			}
			return this.fieldWidget;
		}
		internal set
		{
			// Assigning a group copies its children through SetWidgets, which also drops the
			// cache, while assigning null clears through ebv.arde.
			if (value != null)
			{
				value.budm();
				this.SetWidgets(value.Children(), null);
				return;
			}
			ebv.arde(this);
			this.fieldWidget = null;
		}
	}

	internal bool RemoveWidget(ChildGroup widget)
	{
		// Reference comparison: only the cached instance itself can be released.
		if (this.fieldWidget != widget)
		{
			return false;
		}
		this.fieldWidget = null;
		return true;
	}

	internal void SetWidgets(ContentElementCollection children, ColorSpace3 colorSpace)
	{
		// An empty collection clears instead of writing. In both cases the cached widget is
		// dropped, so the next FieldWidget read rebuilds it from the updated content.
		if (children.Count > 0)
		{
			ebv.ardn(this, children, colorSpace);
		}
		else
		{
			ebv.arde(this);
		}
		this.fieldWidget = null;
	}

	public ChildGroup GetOrCreateWidget(ChildGroup template)
	{
		FallbackBrush source = template;
		// A null template falls back to a new empty resource dictionary, and because immutable is
		// false the cache is not consulted.
		return this.GetOrCreateWidget(source ?? PdfResourceDictionary.Create(false), false);
	}

	internal ChildGroup GetOrCreateWidget(FallbackBrush resources, bool immutable)
	{
		ChildGroup widget = null;
		// Only immutable requests reuse the cached FieldWidget. When that is null, a new group
		// wrapping evp is built.
		if (immutable)
		{
			widget = this.FieldWidget;
		}
		if (widget == null)
		{
			widget = new ChildGroup(new evp(this, resources, immutable), null, false);
		}
		return widget;
	}

	private protected override ShapeElement __nbf7862cb593fc2e210b87aab(ChildGroup template, SaveFormat format)
	{
		return template.Children().AddForm(this, (CloneResult)null);
	}

	private protected override Size3 __nc3252167a181ba5919fda096()
	{
		return this.bstj().Size();
	}

	private protected override void __n63c83ba3feaa4f74fc6db9bc(ref AffineTransform2 transform)
	{
		// Translates by the negated box values bzhp and bzhq, then appends the matrix only if it
		// is invertible, so a singular matrix is left out.
		BoundingBox3 box = this.bstj();
		transform.PrependTranslation(-box.bzhp(), -box.bzhq());
		AffineTransform2 matrix = this.__n591a572a6c7e81ffa37c42d6();
		if (matrix.IsInvertible())
		{
			transform.AppendMatrix(in matrix);
		}
	}

	private protected override void __ndd80d043ef693cb33cb538f3(ElementGroup group, in AffineTransform2 transform)
	{
		group.Children().AddGroup().Children().AddForm(this, ColorSpace3.bdab).Transform = transform;
	}

	internal FormField FromPage(AttachMode mode)
	{
		// With no mode, the stream from bikd goes through Clone2(true), is wrapped in a new
		// indirect object and gets a new FormField. Otherwise the child resolved from
		// mode.kul(false) is returned.
		if (mode == null)
		{
			PdfStream copy = this.baeb.bikd().Clone2(true);
			IndirectObject reference = IndirectObject.Create(copy);
			FormField result = new FormField(copy.GetDictionary());
			cfia.__n134d211ec1f5141df25a11ca().AssignDictionaryOwner(reference);
			return result;
		}
		return (FormField)this.ResolveChild(mode.kul(false));
	}

	PdfResourceDictionary FallbackBrush.__nf98d9e2831beddb1be2c047e()
	{
		return this.AppearanceStream;
	}

	DataNode2 jgb.__n8ebc5113a68f9ad1d30e21a2()
	{
		return this.baeb.bikd();
	}

	void jgb.__nac5fdbe859456395f58d9918(DataNode2 value)
	{
		throw new NotSupportedException();
	}

	bool jgb.__n963f553ce857f6985b2e312b()
	{
		return true;
	}

	bool jgb.__nc6189a56e6ab96194a3dfa6c()
	{
		return false;
	}

	bool jgb.__n774f8bb7b31c9807f4a959b4()
	{
		// True exactly when no appearance entry is present.
		return !this.HasAppearanceEntry();
	}

	bool jgb.__n7b047bbc8cac2e80421c328d()
	{
		return true;
	}

	PdfDocument jgb.__nad47f55cc4c8fab9f0171954()
	{
		return (PdfDocument)this.baeb.OwningDictionary.cfcv;
	}

	ImplicitMode jgb.__na7ec67d10d5b03f76052bfb7()
	{
		return ImplicitMode.Explicit;
	}

	ImageContext jgb.__n420947751093a79a739ebbb8()
	{
		return null;
	}

	FormInstance jgb.__nfbf11e0735b0cfea2ff97dc4()
	{
		return null;
	}

	Cell jgb.__n1ac6f579494279e4e092e863()
	{
		return null;
	}

	void jgb.__n177532481ff7d89eb1e027f6(PdfResourceDictionary value)
	{
		this.AppearanceStream = value;
	}

	BoundingBox3 EffectDefinition.__ne29a9029dfabf7f3b2cddd34()
	{
		return this.bstj();
	}

	BoundingBox3 EffectDefinition.__n4fd6e6cd92634155c44a47c1(DeviceKind section)
	{
		return this.bstj();
	}

	ChildGroup EffectDefinition.__n417b121827abd1488c422d49(ColorSpace3 order, PdfResourceDictionary resources)
	{
		// For ColorSpace3.bdab with resources, a new widget is built on every call; without
		// resources the cached FieldWidget is returned, which is null when there is no appearance
		// entry. Any other order builds a new group, wrapping evp only when resources are given.
		if (order == ColorSpace3.bdab)
		{
			if (resources != null)
			{
				return this.GetOrCreateWidget(resources, false);
			}
			return this.FieldWidget;
		}
		else
		{
			if (resources == null)
			{
				return new ChildGroup(this, order, false);
			}
			return new ChildGroup(new evp(this, resources, false), order, false);
		}
	}

	AnnotationCollection3 EffectDefinition.__n227b1518adb6fb578aa6f8a2()
	{
		return null;
	}

	PdfResourceDictionary EffectDefinition.__nf98d9e2831beddb1be2c047e()
	{
		return this.AppearanceStream;
	}

	/// <summary>
	/// Of the content box members, the data key, brush and stream throw NotSupportedException, and
	/// width and height come from the transformed bounds.
	/// </summary>
	object IContentBox.DataKey
	{
		get
		{
			throw new NotSupportedException();
		}
	}

	ImageFormat3 IContentBox.GetBrush()
	{
		throw new NotSupportedException();
	}

	Stream IContentBox.OpenStream()
	{
		throw new NotSupportedException();
	}

	double IContentBox.GetWidth()
	{
		return this.GetBounds().bzcg();
	}

	double IContentBox.GetHeight()
	{
		return this.GetBounds().bzch();
	}

	double IContentBox.GetDepth()
	{
		// A fixed 72.0 is returned, independent of the content.
		return 72.0;
	}

	/// <summary>
	/// Each key descriptor carries the entry name, its expected object type, the minimum PDF
	/// version and whether the entry is required.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName rectangleKey = new VersionedName("BBox", PdfObjectType.Array, 226, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName matrixKey = new VersionedName("BBox", PdfObjectType.Array, 226, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName appearanceKey = new VersionedName("Resources", PdfObjectType.Dictionary, 226, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName annotationGroupKey = new VersionedName("Group", PdfObjectType.Dictionary, 227, PdfVersion.PDF_1_4, ReferenceFlags.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName borderStyleKey = new VersionedName("StructParent", PdfObjectType.Dictionary, 227, PdfVersion.PDF_1_4, ReferenceFlags.Optional, null);

	/// <summary>
	/// Cached widget built on demand by FieldWidget and cleared by SetWidgets, RemoveWidget and the
	/// null setter.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ChildGroup fieldWidget;
}
