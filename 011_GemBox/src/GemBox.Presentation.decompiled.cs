/*
 * Defines three types: a record type that reports fixed values, a set of PDF save options, and two
 * graphics helpers. PdfSaveOptions holds output flags and picks an encryption cipher from the
 * target PDF version. Its Save method sends each save down one of several paths, chosen by the
 * render mode, and exposes passwords, permissions and signature data through IDocumentMetadata.
 * DocumentWrapper passes box, intent and enabled state on to an IGraphicsStyle, checking or
 * binding values before they are stored. SchemeColor is a color that finds its palette by theme
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// A record type with no state of its own; its two overrides return constants.
/// </summary>
internal sealed class DefaultFeature : RecordBase2
{
	public DefaultFeature()
	{
	}

	/// <summary>
	/// Factory that returns a new instance typed as the BinaryRecord base.
	/// </summary>
	internal static BinaryRecord Create()
	{
		return new DefaultFeature();
	}

	[SpecialName]
	public override uint __n3908a7880dbac16f1a4dca73()
	{
		return 1886545264U;
	}

	[SpecialName]
	protected override bool __nd64b7d58e8dd77208ccad098()
	{
		return true;
	}
}

/// <summary>
/// Options for writing a PDF, plus IDocumentMetadata so the writer can ask for encryption and
/// signing data while a save runs.
/// </summary>
internal sealed class PdfSaveOptions : SaveFormat, IDocumentMetadata
{
	public PdfSaveOptions()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfSaveOptions instance = new PdfSaveOptions();

	public static PdfSaveOptions GetInstance()
	{
		return PdfSaveOptions.instance;
	}

	public CrossRefKind GetResolution()
	{
		// If no override has been set, returns default(CrossRefKind).
		return this.ResolutionOverride.GetValueOrDefault();
	}

	public void SetResolution(CrossRefKind a)
	{
		this.ResolutionOverride = new CrossRefKind?(a);
	}

	public bool GetIncludeAnnotations()
	{
		return this.includeAnnotations;
	}

	public void SetIncludeAnnotations(bool a)
	{
		this.includeAnnotations = a;
	}

	public bool IsEncrypted()
	{
		return this.encrypted;
	}

	public void SetEncrypted(bool a)
	{
		this.encrypted = a;
	}

	public PdfVersion? GetPdfVersion()
	{
		return this.pdfVersion;
	}

	public void SetPdfVersion(PdfVersion? a)
	{
		this.pdfVersion = a;
	}

	public bool GetIncludeBookmarks()
	{
		return this.includeBookmarks;
	}

	public void SetIncludeBookmarks(bool a)
	{
		this.includeBookmarks = a;
	}

	public bool GetIncludeHyperlinks()
	{
		return this.includeHyperlinks;
	}

	public void SetIncludeHyperlinks(bool a)
	{
		this.includeHyperlinks = a;
	}

	public bool GetIncludeMetadata()
	{
		return this.includeMetadata;
	}

	public void SetIncludeMetadata(bool a)
	{
		this.includeMetadata = a;
	}

	public EncryptionDictionary Compliance
	{
		get
		{
			return this.compliance;
		}
		set
		{
			this.compliance = value;
		}
	}

	/// <summary>
	/// Maps the PDF version to a cipher: no version gives Aes128, PDF_1_4 and PDF_1_5 give Rc128,
	/// and PDF_1_6 gives Aes128. Any other version ordered at or below PDF_1_3 gets Rc40, and the
	/// rest get Aes256. Each call replaces Compliance with a new handler.
	/// </summary>
	public EncryptionHandler ResolveProfile()
	{
		PdfVersion? version = this.GetPdfVersion();
		if (version == null)
		{
			return this.CreateEncryption(CipherSuite.Aes128);
		}
		switch (version.GetValueOrDefault())
		{
		case PdfVersion.PDF_1_4:
			return this.CreateEncryption(CipherSuite.Rc128);
		case PdfVersion.PDF_1_5:
			return this.CreateEncryption(CipherSuite.Rc128);
		case PdfVersion.PDF_1_6:
			return this.CreateEncryption(CipherSuite.Aes128);
		default:
			return this.CreateEncryption(version.GetValueOrDefault() <= PdfVersion.PDF_1_3 ? CipherSuite.Rc40 : CipherSuite.Aes256);
		}
	}

	private EncryptionHandler CreateEncryption(CipherSuite a)
	{
		// Storing the handler in Compliance as a side effect is what lets the password and
		// permission accessors below find it.
		EncryptionHandler handler = new EncryptionHandler();
		handler.SetEncryptionMode(a);
		this.Compliance = handler;
		return handler;
	}

	internal bool GetCompressStreams()
	{
		return this.compressStreams;
	}

	internal bool GetEmbedFonts()
	{
		return this.embedFonts;
	}

	internal bool GetOptimizeImages()
	{
		return this.optimizeImages;
	}

	internal bool GetPreserveVectors()
	{
		return this.preserveVectors;
	}

	internal bool GetReduceSize()
	{
		return this.reduceSize;
	}

	internal bool GetEmbedResources()
	{
		return this.embedResources;
	}

	internal bool IsRendering()
	{
		return this.rendering;
	}

	internal void SetRendering(bool a)
	{
		this.rendering = a;
	}

	internal AccessFlags GetSignature()
	{
		return this.signature;
	}

	internal void SetSignature(AccessFlags a)
	{
		this.signature = a;
	}

	public ObjectSource2 GetRenderMode()
	{
		return this.renderMode;
	}

	public void SetRenderMode(ObjectSource2 a)
	{
		// The value goes through ModeConverter.azjv before it is stored, so GetRenderMode can
		// return something other than the argument.
		this.renderMode = ModeConverter.azjv(a);
	}

	internal void SetDrawingContextRenderingMode()
	{
		// Stores -1, which is outside the named modes; Save sends it to SaveWithRenderer and
		// passes the same -1 along.
		this.renderMode = (ObjectSource2)(-1);
	}

	internal PdfSaveOptions Clone()
	{
		// MemberwiseClone is shallow, so Compliance and currentDocument stay shared with the
		// original. The two buffers are set to null so the clone makes its own when
		// CreateRenderContext next runs.
		PdfSaveOptions clone = (PdfSaveOptions)MemberwiseClone();
		clone.PrimaryResources = (clone.SecondaryResources = null);
		return clone;
	}

	internal FlaggedByteData CreateRenderOptions()
	{
		return new FlaggedByteData(ByteClassifier.avzf, 7, true, true, false, true, false, false, this.IsRendering());
	}

	internal ParseOptions CreateRenderContext()
	{
		// Creates each buffer on first use and stores it, so later calls reuse the same buffers.
		return new ParseOptions(this.PrimaryResources ?? (this.PrimaryResources = new ByteBuffer()), this.SecondaryResources ?? (this.SecondaryResources = new ByteBuffer()), true, true, false, false, true, null);
	}

	internal override void Save(PdfDocument a, Stream b, string c)
	{
		// Auto writes straight from the document. Only the explicit WPF, Skia and Internal results
		// of azjw, plus the -1 sentinel, reach a renderer; anything else throws
		// NotSupportedException.
		if (this.renderMode == ObjectSource2.Auto)
		{
			this.SaveDirect(a, b, c);
			return;
		}
		if (this.renderMode == (ObjectSource2)(-1))
		{
			this.SaveWithRenderer(a, b, c, (ObjectSource2)(-1));
			return;
		}
		bool dispatch;
		switch (ModeConverter.azjw(this.renderMode, out dispatch))
		{
		case ObjectSource2.WPF:
			// When azjw sets dispatch, the WPF save runs through ComputeBase.bnyi instead of being
			// called directly.
			if (dispatch)
			{
				ComputeBase.bnyi<PdfDocument, Stream, string, ObjectSource2>(new Action<PdfDocument, Stream, string, ObjectSource2>(this.SaveWithRenderer), a, b, c, ObjectSource2.WPF, false);
				return;
			}
			this.SaveWithRenderer(a, b, c, ObjectSource2.WPF);
			return;
		case ObjectSource2.Skia:
			this.SaveWithSkia(a, b, c);
			return;
		case ObjectSource2.Internal:
			this.SaveWithRenderer(a, b, c, ObjectSource2.Internal);
			return;
		default:
			throw new NotSupportedException();
		}
	}

	private void SaveDirect(PdfDocument a, Stream b, string c)
	{
		// A non-zero signature setting switches to the renderer path with the Default mode.
		if (this.GetSignature() != 0)
		{
			this.SaveWithRenderer(a, b, c, ObjectSource2.Default);
			return;
		}
		a.SetSaveOptions(this);
		// A path takes priority over the stream; if both are null, nothing is written.
		if (c != null)
		{
			a.SaveToPath(c);
			return;
		}
		if (b != null)
		{
			a.SaveTo(b);
		}
	}

	private void SaveWithRenderer(PdfDocument a, Stream b, string c, ObjectSource2 d)
	{
		try
		{
			// currentDocument is set only while the save runs, so the IDocumentMetadata signature
			// accessor can reach the form; the outer finally clears it even when the save throws.
			this.currentDocument = a;
			AccessFlags signature = this.GetSignature();
			// The null-conditional lets a form with no signature source pass null into the
			// context.
			SaveContext context = new SaveContext(false, false, new RenderOptions2(null, TextEncodings.aqpb(d)), a.GetAcroForm().GetSignatureSource()?.betu().appl(), null, signature, false);
			// The session is made before the write and disposed in the finally, whether
			// ExportHelper.aevl returns or throws.
			DrawingSession session = new DrawingSession(a, this, d, new DocumentPartKind?(DocumentPartKind.None), DeviceKind.Screen, true, false);
			try
			{
				ExportHelper.aevl(new WriteAction(this, context), a, b, c);
			}
			finally
			{
				((IDisposable)session).Dispose();
			}
		}
		finally
		{
			this.currentDocument = null;
		}
	}

	private void SaveWithSkia(PdfDocument a, Stream b, string c)
	{
		DrawingSession session = new DrawingSession(a, this, ObjectSource2.Skia, default(DocumentPartKind?), DeviceKind.Screen, true, false);
		try
		{
			// The renderer is created inside the session and disposed before it, in reverse order
			// of creation.
			CanvasRenderer renderer = new CanvasRenderer(new RenderOptions2(null, TextEncodings.aqoz), false, false);
			try
			{
				ExportHelper.aevl(new SkiaWriteAction(renderer), a, b, c);
			}
			finally
			{
				((IDisposable)renderer).Dispose();
			}
		}
		finally
		{
			((IDisposable)session).Dispose();
		}
	}

	string IDocumentMetadata.__n588cf12a0a44f57dd1bc66c9()
	{
		// Both password accessors return null when Compliance is null or is not an
		// EncryptionHandler.
		EncryptionHandler handler = this.Compliance as EncryptionHandler;
		if (handler == null)
		{
			return null;
		}
		return handler.GetOwnerPassword();
	}

	string IDocumentMetadata.__na742882366d47920a013f994()
	{
		EncryptionHandler handler = this.Compliance as EncryptionHandler;
		if (handler == null)
		{
			return null;
		}
		return handler.GetUserPassword();
	}

	PermissionFlags IDocumentMetadata.__n245a19b6fa7f5e93b3b0c63e()
	{
		EncryptionHandler handler = this.Compliance as EncryptionHandler;
		if (handler == null)
		{
			// With no encryption handler, PermissionHelper.AllowedPermissions is reported.
			return PermissionHelper.AllowedPermissions;
		}
		return handler.GetPermissions();
	}

	ResourceEntry IDocumentMetadata.__n38a4425aca07e4b40d4d28e3()
	{
		// Returns null when no renderer save is running (currentDocument is null) or the document
		// has no AcroForm; "!= true" handles both cases.
		if (this.currentDocument?.HasAcroForm() != true)
		{
			return null;
		}
		AcroFormField field = this.currentDocument.GetAcroForm();
		SignatureBuilderBase builder = field.GetSigningData();
		SignatureDictionary dictionary = builder.__n75b15c21cfac7af1afefa47f(field.GetSignatureSource());
		// The signer's subfilter is a string-table prefix followed by the mapped sub-filter code,
		// and its length comes from the signature dictionary.
		return PermissionHelper.CreateRecord(new PdfSaveOptions.SignatureAlgorithm(StringTable.bvwc(-1060707650) + EnumMapper.ToInvCode<SignatureSubFilter>(dictionary.aroi()).ToString(), dictionary.GetSignatureLength(), builder), dictionary.Location, dictionary.SignerName, dictionary.ContactInfo, Messages2.GetTitle(), LookupKeys.SecondaryKey);
	}

	AccessFlags IDocumentMetadata.__nc77c04e3b09c910281c40bc5()
	{
		return this.GetSignature();
	}

	PdfVersion? IDocumentMetadata.__nb500d7b544d0c04a3564d7d5()
	{
		return this.GetPdfVersion();
	}

	/// <summary>
	/// Annotations, bookmarks, hyperlinks and metadata are included by default; encryption and
	/// rendering start off.
	/// </summary>
	private bool includeAnnotations = true;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ByteBuffer PrimaryResources;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ByteBuffer SecondaryResources;

	private bool encrypted;

	private PdfVersion? pdfVersion;

	private bool includeBookmarks = true;

	private bool includeHyperlinks = true;

	private bool includeMetadata = true;

	private EncryptionDictionary compliance;

	/// <summary>
	/// These readonly fields have no initializer and the constructor is empty, so their getters
	/// return false; only embedResources starts as true.
	/// </summary>
	private readonly bool compressStreams;

	private readonly bool embedFonts;

	private readonly bool optimizeImages;

	private readonly bool preserveVectors;

	private readonly bool reduceSize;

	private readonly bool embedResources = true;

	private bool rendering;

	private AccessFlags signature;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal CrossRefKind? ResolutionOverride;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ObjectSource2 renderMode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDocument currentDocument;

	/// <summary>
	/// Presents a SignatureBuilderBase as an ISigner2, using a fixed subfilter and estimated
	/// length.
	/// </summary>
	private sealed class SignatureAlgorithm : ISigner2
	{
		internal SignatureAlgorithm(string a, int b, SignatureBuilderBase c)
		{
			this.subFilter = a;
			this.estimatedLength = b;
			this.builder = c;
		}

		[SpecialName]
		public string GetSubFilter()
		{
			return this.subFilter;
		}

		public int EstimatedSignatureLength
		{
			get
			{
				return this.estimatedLength;
			}
		}

		public byte[] Sign(Stream a)
		{
			// Signing is left entirely to the builder, which reads from the given stream.
			return this.builder.ReadAllBytes(a);
		}

		private readonly SignatureBuilderBase builder;

		private readonly string subFilter;

		private readonly int estimatedLength;
	}
}

/// <summary>
/// Passes its calls on to the wrapped IGraphicsStyle; some setters check or bind the value first.
/// </summary>
internal sealed class DocumentWrapper
{
	internal DocumentWrapper(IGraphicsStyle a)
	{
		this.style = a;
	}

	internal ColorIntentValue GetSource()
	{
		return this.style.__ne2edcd4bd237f4fc4e527fef();
	}

	internal void SetSource(ColorIntentValue a)
	{
		IGraphicsStyle style = this.style;
		// The check is on a.bhpd(), not on a itself; a null there throws ArgumentNullException
		// before the style is touched.
		if (a.bhpd() == null)
		{
			throw new ArgumentNullException(StringTable.bvwc(-1061096220));
		}
		style.Gradient(a);
	}

	public IntentType GetMargins()
	{
		return BoxConverter.acuj(this.GetMediaBox());
	}

	public void SetMargins(IntentType a)
	{
		// The enum is turned into a PdfValue with ToInvCode and stored through SetMediaBox, so it
		// is bound like any other media box.
		this.SetMediaBox(EnumMapper.ToInvCode<IntentType>(a));
	}

	internal PdfValue GetMediaBox()
	{
		return this.style.Anchor();
	}

	internal void SetMediaBox(PdfValue a)
	{
		// The value is bound to this style with BoxBinder.anrp before it is stored; SetCropBox
		// does the same.
		this.style.Anchor(BoxBinder.anrp(a, this.style));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal SoftMask CropBox
	{
		get
		{
			return SoftMask.brhx(this.GetCropBox());
		}
		set
		{
			// A null value, or one whose dictionary is null, falls back to SoftMask.TypeName, so
			// this setter never passes null to SetCropBox.
			PdfValue dictionary;
			if (value == null)
			{
				dictionary = null;
			}
			else
			{
				dictionary = value.GetDictionary();
			}
			if (dictionary == null)
			{
				dictionary = SoftMask.TypeName;
			}
			this.SetCropBox(dictionary);
		}
	}

	internal PdfValue GetCropBox()
	{
		return this.style.Pivot();
	}

	internal void SetCropBox(PdfValue a)
	{
		this.style.Pivot(BoxBinder.anrp(a, this.style));
	}

	internal bool IsEnabled()
	{
		return this.style.__nbde3f1a648bcedccd37e303f();
	}

	internal void SetEnabled(bool a)
	{
		this.style.__n2f4c8dfde9d919f7a48120d8(a);
	}

	internal BinarySequence GetOutputIntent()
	{
		return this.style.Dash();
	}

	internal void SetOutputIntent(BinarySequence a)
	{
		// A null sequence throws here, before it reaches the style.
		this.style.Dash(a ?? throw new ArgumentNullException(StringTable.bvwc(-1061096193)));
	}

	/// <summary>
	/// Sets a's state from b. A null b gives TransformState2.bqgx. If b is in another document, a
	/// link from a's document to b's is made and used to derive the state. If both are in the same
	/// document, the state comes from ResolveDeviceIndependent.
	/// </summary>
	internal static void ApplyDocumentState(IGraphicsStyle a, IGraphicsStyle b)
	{
		TransformState2 state;
		if (b != null)
		{
			PdfDocument document = a.__nad47f55cc4c8fab9f0171954();
			PdfDocument document2 = b.__nad47f55cc4c8fab9f0171954();
			if (document != document2)
			{
				state = b.__n833c2e2fcc9d695c43fb4c41().bdan().__nf21c58efe01c5c85484fb365(document.CreateLink(document2));
			}
			else
			{
				state = GraphicsStateExtensions.ResolveDeviceIndependent(b);
			}
		}
		else
		{
			state = TransformState2.bqgx;
		}
		a.ApplyEffect(state);
	}

	internal static void ApplyDocumentState(IGraphicsStyle a, DocumentWrapper b)
	{
		IGraphicsStyle b2;
		if (b != null)
		{
			// Unwraps the wrapper; a null wrapper becomes a null style, which the overload above
			// handles.
			b2 = b.style;
		}
		else
		{
			b2 = null;
		}
		DocumentWrapper.ApplyDocumentState(a, b2);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IGraphicsStyle style;
}

/// <summary>
/// A color defined by a theme kind plus a list of transforms kept in the base class.
/// </summary>
internal sealed class SchemeColor : ColorBase
{
	public SchemeColor(ColorSchemeValue a, IList<ColorTransform> b) : base(b)
	{
		this.themeKind = a;
	}

	public ColorSchemeValue GetThemeKind()
	{
		return this.themeKind;
	}

	[SpecialName]
	public override ColorSpecification GetColorModel()
	{
		return ColorSpecification.Scheme;
	}

	[SpecialName]
	public override ColorSchemeValue GetAppearance()
	{
		return this.GetThemeKind();
	}

	protected override Palette CreatePalette(ICellBorderSource a)
	{
		ColorSchemeValue themeKind = this.GetThemeKind();
		// ThemeStyle uses the source's default layout; every other kind is looked up by kind, and
		// pih then builds the palette from the result.
		return ((themeKind == ColorSchemeValue.ThemeStyle) ? a.GetDefaultLayout() : a.__nbec0b0310e9911a6cc6b8742(themeKind)).pih(a);
	}

	protected override ColorBase WithComponents(IList<ColorTransform> a)
	{
		// Returns a new color with the same theme kind and the new transforms; this instance is
		// not changed.
		return new SchemeColor(this.GetThemeKind(), a);
	}

	protected override bool IsEquivalentTo(ColorBase a)
	{
		// Equal only when the other color is a scheme color with the same theme kind and pij also
		// agrees; the model check comes first.
		return a.GetColorModel() == ColorSpecification.Scheme && this.GetAppearance() == a.GetAppearance() && this.pij(a);
	}

	public override string ToString()
	{
		// A null format provider makes string.Format use the current culture.
		return string.Format((IFormatProvider)null, StringTable.bvwc(-1060905817), this.GetColorModel(), this.GetThemeKind());
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorSchemeValue themeKind;
}
