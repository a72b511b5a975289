/*
 * Collects several small helpers used when reading and writing documents. SaveFormat maps an
 * output path's extension to an options object. ElementParser gathers property elements from an
 * XML node, and FormXmlWriter writes a form's control tree as nested XML elements with values.
 * PropertyFilter classifies keyword tokens and fills font-related property slots. ValueHandler
 * bridges a boolean flag to PdfValue form, and FontDescriptor resolves a font family lazily and
 * caches it. ScanlineBuffer and ItemSet are plain holders of state.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Windows.Media;
using System.Xml;

/// <summary>
/// Holds position, length and capacity over a page pixel source. Length starts at the image width
/// and can change later, while capacity stays fixed at the line count given to the constructor.
/// Index and buffer keep their defaults (0 and null) until set.
/// </summary>
internal sealed class ScanlineBuffer
{
    public ScanlineBuffer(afj pagePixels, int imageWidth, int discreteLinesCount)
	{
		this.source = pagePixels;
		this.SetLength(imageWidth);
		this.capacity = discreteLinesCount;
	}

	public afj Source()
	{
		return this.source;
	}

	public int Index()
	{
		return this.index;
	}

	public void SetIndex(int value)
	{
		this.index = value;
	}

	public int Length()
	{
		return this.length;
	}

	public void SetLength(int value)
	{
		this.length = value;
	}

	public int Capacity()
	{
		return this.capacity;
	}

	public IMemoryOwner<uint> Buffer()
	{
		return this.buffer;
	}

	public void SetBuffer(IMemoryOwner<uint> value)
	{
		this.buffer = value;
	}

	private readonly afj source;

	private int index;

	private int length;

	private readonly int capacity;

	private IMemoryOwner<uint> buffer;
}

/// <summary>
/// Each factory method returns a new instance on every call. The private protected constructor
/// limits subclasses to derived types in this assembly.
/// </summary>
internal abstract class SaveFormat
{
    internal abstract void Save(PdfDocument document, Stream outputStream, string filePath);

    public static bkj CreatePdfOptions()
    {
        return bkj.zrp().zst();
    }

    public static bym CreateBmpOptions()
    {
        return new bym();
    }

    public static EncodeOptions CreatePngOptions()
    {
        return new EncodeOptions();
    }

    /// <summary>
    /// Picks the output options from the path's extension, which Path.GetExtension returns with its
    /// leading dot. Comparison is case-insensitive because the extension is upper-cased invariantly
    /// first. A path with no extension falls back to the supplied pdf options.
    /// </summary>
    internal static SaveFormat FromFilePath(bkj pdfSaveOptions, string path)
	{
		string extension = Path.GetExtension(path);
		if (string.IsNullOrEmpty(extension))
		{
			return pdfSaveOptions;
		}
		string text = extension.ToUpperInvariant();

        if (text == StringTable.bvwc(-1060922078))
		{
			return pdfSaveOptions;
		}
		if (text == StringTable.bvwc(-1060795329))
		{
			EncodeOptions pngOptions = new EncodeOptions();
			pngOptions.SetFormat(ImageFormat.Png);
			return pngOptions;
		}
		// One extension gets a bym from CreateBmpOptions, while the next gets an EncodeOptions set
		// to ImageFormat.Bmp.
		if (text == StringTable.bvwc(-1060922581))
		{
            return SaveFormat.CreateBmpOptions();
		}
		if (text == StringTable.bvwc(-1060921822))
		{
			EncodeOptions bmpOptions = new EncodeOptions();
			bmpOptions.SetFormat(ImageFormat.Bmp);
			return bmpOptions;
		}
		if (text == StringTable.bvwc(-1060921803))
		{
			EncodeOptions wmpOptions = new EncodeOptions();
			wmpOptions.SetFormat(ImageFormat.Wmp);
			return wmpOptions;
		}
		if (text == StringTable.bvwc(-1060921748))
		{
			EncodeOptions svgOptions = new EncodeOptions();
			svgOptions.SetFormat(ImageFormat.Svg);
			return svgOptions;
		}
		if (text == StringTable.bvwc(-1060795367))
		{
			EncodeOptions gifOptions = new EncodeOptions();
			gifOptions.SetFormat(ImageFormat.Gif);
			return gifOptions;
		}
		// Two different extensions select JPEG, and two more below select TIFF.
		if (text == StringTable.bvwc(-1060795342) || text == StringTable.bvwc(-1060795387))
		{
			EncodeOptions jpegOptions = new EncodeOptions();
			jpegOptions.SetFormat(ImageFormat.Jpeg);
			return jpegOptions;
		}
		if (text == StringTable.bvwc(-1060795284) || text == StringTable.bvwc(-1060795289))
		{
			EncodeOptions tiffOptions = new EncodeOptions();
			tiffOptions.SetFormat(ImageFormat.Tiff);
			return tiffOptions;
		}
		// Any extension not matched above is rejected rather than defaulted.
		throw new InvalidOperationException(StringTable.bvwc(-1061141409));
	}

	private protected SaveFormat()
	{
	}
}

internal abstract partial class ElementParser : bsr
{
    /// <summary>
    /// Receives the properties collected from the node, and may receive an empty list.
    /// </summary>
    protected abstract void ApplyResult(CustomPropertyList properties);

    internal ElementParser(NodeItem itemFactory) : base(itemFactory)
	{
	}

	protected override iwo __n60868e89e07ddcab31cb2d8a()
	{
		return ElementParser.SupportedNamespaces;
	}

	/// <summary>
	/// Child elements are read only when the node's bvwu() matches both table strings checked here.
	/// Otherwise no children are read, but ApplyResult is still called with an empty list. Among
	/// the children, only those whose name matches the property string are passed to ReadProperty,
	/// and the rest are ignored.
	/// </summary>
	protected override void __n3feeae33f01038b13b820d0b(XmlElementNode node)
	{
		CustomPropertyList properties = new CustomPropertyList();
		if (node.bvwu().sgu() == StringTable.bvwc(-1060681179) && (string)node.bvwu() == StringTable.bvwc(-1060669479))
		{
			using (XmlNodeEnumerator enumerator = node.bvxe())
			{
				while (enumerator.MoveNext())
				{
					XmlElementNode child = enumerator.Current;
					if ((string)child.bvwu() == StringTable.bvwc(-1060680772))
					{
						properties.urd(this.ReadProperty(child));
					}
				}
			}
		}
		this.ApplyResult(properties);
	}

	/// <summary>
	/// Built once from two namespace collections and returned by the override above.
	/// </summary>
	private static readonly iwo SupportedNamespaces = iwo.bwvu(new IEnumerable<string>[]
	{
		bcm.xmf,
		fxu.bdte
	});
}

internal sealed class FormXmlWriter : FormDataWriter
{
	internal FormXmlWriter(AcroFormField document, Stream outputStream) : base(document, outputStream)
	{
	}

	/// <summary>
	/// CloseOutput is false, so disposing the XML writer flushes it but leaves the caller's stream
	/// open.
	/// </summary>
	public override void __ndedc25c5681b5216d27157b1()
	{
		Stream outputStream = this.output;
		XmlWriterSettings settings = new XmlWriterSettings
		{
			CloseOutput = false
		};
		using (XmlWriter2 writer = XmlWriter2.rkc(XmlWriter.Create(outputStream, settings)))
		{
			writer.rkf(StringTable.bvwc(-1060959210), StringTable.bvwc(-1060959128), default(bool?));
			this.WriteDocument(writer);
		}
	}

	private void WriteDocument(XmlWriter2 writer)
	{
		this.WriteRoot(writer);
	}

	private void WriteRoot(XmlWriter2 writer)
	{
		// The element opened by rkg is closed when its returned handle is disposed, so nesting of
		// using blocks mirrors nesting of elements.
		using (writer.rkg(StringTable.bvwc(-1061104640), StringTable.bvwc(-1061104613)))
		{
			writer.rkj<string>(StringTable.bvwc(-1060852622), StringTable.bvwc(-1060730459), null, StringTable.bvwc(-1060871185));
			this.WriteFields(writer);
		}
	}

	private void WriteFields(XmlWriter2 writer)
	{
		using (writer.rkg(StringTable.bvwc(-1061104517), null))
		{
			FormXmlWriter.WriteControls(writer, this.source.GetDictionaryView());
		}
	}

	private static void WriteControls(XmlWriter2 writer, OwnedItemCollection2 controls)
	{
		using (EnumerableView<IBindingSource>.ShapeNodeEnumerator enumerator = controls.bcng())
		{
			while (enumerator.MoveNext())
			{
				IBindingSource d = enumerator.Current;
				FormXmlWriter.WriteControl(writer, d);
			}
		}
	}

	/// <summary>
	/// A control for which TryGetField returns true is skipped entirely. Otherwise an element
	/// carrying its key is written. A non-null field gets its value written. A null field means the
	/// control is cast to ParentGroup and its children are written recursively, so any other
	/// control type there throws InvalidCastException. The early return still closes the element
	/// because it sits inside the using block.
	/// </summary>
	private static void WriteControl(XmlWriter2 writer, IBindingSource control)
	{
		FieldSnapshot field;
		if (FormDataWriter.TryGetField(control, out field))
		{
			return;
		}
		using (writer.rkg(StringTable.bvwc(-1061104472), null))
		{
			writer.rkj<string>(StringTable.bvwc(-1060723753), control.GetKey());
			if (field != null)
			{
				FormXmlWriter.WriteValue(writer, field);
				return;
			}
            FormXmlWriter.WriteControls(writer, ((ParentGroup)control).bjpg());
		}
	}

    /// <summary>
    /// Check boxes and radio buttons fall back to a table string when cfjx is null. A list box
    /// writes one value element for a single string and one element per entry for a string array. A
    /// list box with any other selection, and any control kind not listed, writes nothing.
    /// </summary>
    private static void WriteValue(XmlWriter2 writer, FieldSnapshot control)
    {
        switch (control.__na37158945a09ce9fc6f37356())
        {
        case ControlKind.CheckBox:
        case ControlKind.RadioButton:
            FormXmlWriter.WriteValueElement(writer, ((dhb)control).cfjx ?? StringTable.bvwc(-1061104602));
            break;
        case ControlKind.Text:
            FormXmlWriter.WriteValueElement(writer, ((TextField2)control).GetText());
            break;
        case ControlKind.ListBox:
            object value = ((ListBoxControl)control).ReadSelection();
            if (value is string singleValue)
            {
                FormXmlWriter.WriteValueElement(writer, singleValue);
                break;
            }

            if (value is string[] arrOfValues)
            {
                foreach (string arrOfValue in arrOfValues)
                {
                    FormXmlWriter.WriteValueElement(writer, arrOfValue);
                }
            }
            break;
        case ControlKind.Dropdown:
            FormXmlWriter.WriteValueElement(writer, ((ijy)control).buay());
            break;
        }
    }

	private static void WriteValueElement(XmlWriter2 writer, string value)
	{
		writer.rkh<string>(StringTable.bvwc(-1060739002), value);
	}
}

internal static class PropertyFilter
{
    /// <summary>
    /// True only for the two table strings compared here.
    /// </summary>
    private static bool IsSecondaryToken(string token)
    {
        if (token == StringTable.bvwc(-1060916271) || token == StringTable.bvwc(-1060913617))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Narrows by token length, then usually by the first character, before the full string
    /// comparison. Length 11 is split on the character at index 6 instead. Null tokens, lengths 5,
    /// 9, 10, 12 and 13, and lengths not listed all return false.
    /// </summary>
    private static bool IsPrimaryToken(string token)
    {
        if (token != null)
        {
            int length = token.Length;
            switch (length)
            {
                case 4:
                    switch (token[0])
                    {
                        case 'n':
                            if (token == StringTable.bvwc(-1060655290))
                            {
                                return true;
                            }
                            break;
                        case 'd':
                            if (token == PropertyFilter.Keywords[0])
                            {
                                return true;
                            }
                            break;
                    }

                    break;
                case 5:
                case 9:
                case 10:
                case 12:
                case 13:
                    break;
                case 6:
                    switch (token[0])
                    {
                        case 'c':
                            if (token == PropertyFilter.Keywords[1])
                            {
                                return true;
                            }
                            break;
                        case 'h':
                            if (token == StringTable.bvwc(-1060875529))
                            {
                                return true;
                            }
                            break;
                        case 's':
                            if (token == PropertyFilter.Keywords[2])
                            {
                                return true;
                            }
                            break;
                    }

                    break;
                case 7:
                    if (token == StringTable.bvwc(-1060916368))
                    {
                        return true;
                    }
                    break;
                case 8:
                    switch (token[0])
                    {
                        case 'a':
                            if (token == StringTable.bvwc(-1060916442))
                            {
                                return true;
                            }
                            break;
                        case 'g':
                            if (token == StringTable.bvwc(-1060916427))
                            {
                                return true;
                            }
                            break;
                        case 'h':
                            if (token == StringTable.bvwc(-1060916476))
                            {
                                return true;
                            }
                            break;
                        case 'k':
                            if (token == StringTable.bvwc(-1060916453))
                            {
                                return true;
                            }
                            break;
                    }

                    break;
                case 11:
                    switch (token[6])
                    {
                        case 'a':
                            if (token == StringTable.bvwc(-1060916093) || token == StringTable.bvwc(-1060915987))
                            {
                                return true;
                            }
                            break;
                        case 'g':
                            if (token == StringTable.bvwc(-1060915969) || token == StringTable.bvwc(-1060916023))
                            {
                                return true;
                            }
                            break;
                        case 'l':
                            if (token == StringTable.bvwc(-1060916005) || token == StringTable.bvwc(-1060916187))
                            {
                                return true;
                            }
                            break;
                        case 'r':
                            if (token == StringTable.bvwc(-1060916169) || token == StringTable.bvwc(-1060916223))
                            {
                                return true;
                            }
                            break;
                    }

                    break;
                default:
                    switch (length)
                    {
                        case 14:
                            switch (token[0])
                            {
                                case 'h':
                                    if (token == StringTable.bvwc(-1060916055))
                                    {
                                        return true;
                                    }
                                    break;
                                case 'k':
                                    if (token == StringTable.bvwc(-1060916042))
                                    {
                                        return true;
                                    }
                                    break;
                            }

                            break;
                        case 15:
                            if (token == StringTable.bvwc(-1060916374))
                            {
                                return true;
                            }
                            break;
                        case 20:
                            if (token == StringTable.bvwc(-1060916410))
                            {
                                return true;
                            }
                            break;
                    }

                    break;
            }
        }

        return false;
    }

	/// <summary>
	/// Fills three named slots, all starting as null, from the condition text. If
	/// TokenParser.TryDispatchKeyword handles the condition, nothing else runs.
	/// </summary>
	public static void ApplyFontRule(string condition, PropertySet2 parameters, ConfigContext context)
	{
		NameTable2 names = new NameTable2
		{
			{
				StringTable.bvwc(-1060913603),
				null
			},
			{
				StringTable.bvwc(-1060913467),
				null
			},
			{
				StringTable.bvwc(-1060913410),
				null
			}
		};
		if (TokenParser.TryDispatchKeyword(condition, parameters, names.Keys, context))
		{
			return;
		}
		// Any token that no branch below accepts, or a slot that bdth refuses, returns early
		// without touching parameters. Reaching the end of the input, or a failed token read,
		// still applies the collected slots.
		int i = 0;
		while (TokenParser.SkipWhitespace(condition, ref i))
		{
			string text;
			if (TokenParser.ReadCalcGroup(condition, ref i, out text))
			{
				// Calc groups always target the third slot.
				if (!names.bdth(StringTable.bvwc(-1060913410), text))
				{
					return;
				}
			}
			else
			{
				string text2;
				if (!TokenParser.ReadToken(condition, ref i, out text2, false))
				{
					break;
				}
				// This token tries the first slot, then falls back to the third slot if the first
				// is refused.
				if (text2 == StringTable.bvwc(-1060655290))
				{
					if (!names.bdth(StringTable.bvwc(-1060913603), text2) && !names.bdth(StringTable.bvwc(-1060913410), text2))
					{
						return;
					}
				}
				else if (PropertyFilter.IsPrimaryToken(text2))
				{
					if (!names.bdth(StringTable.bvwc(-1060913603), text2))
					{
						return;
					}
				}
				else
				{
					if (!PropertyFilter.IsSecondaryToken(text2))
					{
						return;
					}
					if (!names.bdth(StringTable.bvwc(-1060913467), text2))
					{
						return;
					}
				}
			}
		}
		// All three slots are applied together, including those still null.
		parameters.SetValues(names, context);
	}

	/// <summary>
	/// The result is stored as-is unless the provider's bepx() equals the table string and
	/// EnumFormatter.byjl(context, 2) is true. In that case, a result equal to Keywords[0] counts
	/// ancestors with the same provider value, stopping at 2, and picks Keywords[count]. For
	/// example, one matching ancestor yields Keywords[1], and two or more yield Keywords[2]. Any
	/// other result leaves the count at 0 and stores Keywords[0].
	/// </summary>
	public static void ApplyFontFallback(string result, PropertySet2 parameters, ConfigContext context)
	{
		if (parameters.GetProvider().bepx() != StringTable.bvwc(-1060917777) || !EnumFormatter.byjl((int)context, 2))
		{
			parameters.SetValue(StringTable.bvwc(-1060913603), result, context);
			return;
		}
		int num = 0;
		if (result == PropertyFilter.Keywords[0])
		{
			PropertySet2 parent = parameters.GetParent();
			while (parent != null && num < 2)
			{
				if (parent.GetProvider().bepx() == StringTable.bvwc(-1060917777))
				{
					num++;
				}
				parent = parent.GetParent();
			}
		}
		parameters.SetValue(StringTable.bvwc(-1060913603), PropertyFilter.Keywords[num], context);
	}

	/// <summary>
	/// The order matters, because ApplyFontFallback indexes this array by ancestor count 0 to 2.
	/// </summary>
	private static readonly string[] Keywords = new string[]
	{
		StringTable.bvwc(-1060913653),
		StringTable.bvwc(-1060856586),
		StringTable.bvwc(-1060868463)
	};
}

/// <summary>
/// Maps the boolean at owner.FourthPart() to and from BooleanValue.
/// </summary>
internal sealed class ValueHandler : IPropertyStore
{
	public ValueHandler()
	{
	}

	public VersionedName GetColorTable()
	{
		return Annotation2.IsRequiredKey;
	}

	public void ApplyRule(ColorRange value, Annotation2 annotation)
	{
		// A missing IsRequired value is treated as false.
		GraphicsStateExtensions.SetTextKnockout(value, annotation.GetIsRequired().GetValueOrDefault(), true);
	}

	public PdfValue GetProperty(PropertySet owner)
	{
		if (!owner.FourthPart().alze())
		{
            return BooleanValue.GetFalse();
		}
        return BooleanValue.GetTrue();
	}

	/// <summary>
	/// Casts to BooleanValue, so any other PdfValue throws InvalidCastException. The same holds for
	/// IsSameValue and ComputeHash.
	/// </summary>
	public void SetProperty(PropertySet owner, PdfValue value)
	{
		owner.FourthPart().alzf(((BooleanValue)value).GetBoolValue());
	}

	public bool IsSameValue(PdfValue a, PdfValue b)
	{
		return ((BooleanValue)a).GetBoolValue() == ((BooleanValue)b).GetBoolValue();
	}

	public int ComputeHash(PdfValue value)
	{
		return ((BooleanValue)value).GetHashCode();
	}
}

internal abstract class FontDescriptor : IStyleRecord, IEquatable<IStyleRecord>, IEquatable<FontDescriptor>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal int FontIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ResourceKey spec;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly int collectionIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly fbv faces;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFileSet cache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontFamily family;

    public abstract bool UseDefaultFamily();

    public abstract ReadOnlyDictionaryWrapper GetFontStyle();

    public abstract double GetSize();

    public abstract void SetSize(double value);

    public abstract double GetWeight();

    public abstract void SetWeight(double value);

	/// <summary>
	/// The faces collection is created with this descriptor as its owner. The family and the cache
	/// stay null until first use or until AssignCache.
	/// </summary>
	protected FontDescriptor(ResourceKey theme, int themeFontCollectionIndex, IList<FontBase2> shapes)
	{
		this.spec = theme;
		this.collectionIndex = themeFontCollectionIndex;
		this.faces = new fbv(this, shapes);
	}

    public fbv Faces()
    {
        return this.faces;
    }

    internal FontFileSet Cache()
    {
        return this.cache;
    }

    private void SetCache(FontFileSet value)
    {
        this.cache = value;
    }

    internal void AssignCache(FontFileSet value)
    {
        this.SetCache(value);
    }

	public ResourceKey Spec()
	{
		return this.spec;
	}

    internal virtual bool IsDefault()
    {
        return false;
    }

    public virtual ElementCollection2 GetDefaultKind()
    {
        return ElementCollection2.Empty;
    }

    /// <summary>
    /// Fails with NotSupportedException when Spec().vws() is true. Otherwise it drops the cached
    /// family so the next GetFamily rebuilds it.
    /// </summary>
    internal void Reset()
    {
        if (this.Spec().vws())
        {
            throw new NotSupportedException(StringTable.bvwc(-1061019092));
        }
        this.ClearFamily();
    }

	public bool Equals(FontDescriptor other)
	{
		return FontExtensions.IsSameFont(this, other);
	}

	/// <summary>
	/// Equality, hashing and ToString are sealed and delegate to FontExtensions, so subclasses
	/// cannot diverge from the shared font comparison.
	/// </summary>
	public sealed override bool Equals(object obj)
	{
		FontDescriptor other = obj as FontDescriptor;
		return other != null && FontExtensions.IsSameFont(this, other);
	}

	public sealed override int GetHashCode()
	{
		return FontExtensions.GetFontHashCode(this);
	}

	public sealed override string ToString()
	{
		return FontExtensions.GetFontName(this);
	}

    bool IEquatable<IStyleRecord>.Equals(IStyleRecord other)
    {
        return FontExtensions.IsSameFont(this, other);
    }

    /// <summary>
    /// Returns a reference to the spec field itself, so the caller can change this descriptor's
    /// spec in place.
    /// </summary>
    ref ResourceKey IStyleRecord.GetRecord()
    {
        return ref this.spec;
    }

    FontDescriptor IStyleRecord.GetFormatKey()
    {
        return this;
    }

	/// <summary>
	/// The format key is always this descriptor and cannot be replaced. Enabling is likewise fixed,
	/// and both setters throw.
	/// </summary>
	void IStyleRecord.SetFormatKey(FontDescriptor value)
	{
		throw new InvalidOperationException();
	}

    bool IStyleRecord.IsEnabled()
    {
        return false;
    }

    void IStyleRecord.SetEnabled(bool value)
	{
		throw new InvalidOperationException();
	}

    bool IStyleRecord.__n13bcbe42ed766ba945b21abd()
    {
        return true;
    }

    /// <summary>
    /// Builds the family for the descriptor's own collection index on first call and reuses it
    /// until ClearFamily runs.
    /// </summary>
    internal FontFamily GetFamily()
    {
        if (this.family == null)
        {
            this.family = this.CreateFamily(this.GetSpec(this.collectionIndex));
        }
        return this.family;
    }

    /// <summary>
    /// Faces are notified through axuy() only when a cached family is actually discarded.
    /// </summary>
    private void ClearFamily()
    {
        if (this.family != null)
        {
            this.family = null;
            this.Faces().axuy();
        }
    }

    /// <summary>
    /// Only the descriptor's own index uses the cache. Every other index builds a new, uncached
    /// family on each call.
    /// </summary>
    internal FontFamily GetFamily(int fontCollectionIndex)
    {
        if (fontCollectionIndex == this.collectionIndex)
        {
            return this.GetFamily();
        }
        return this.CreateFamily(this.GetSpec(fontCollectionIndex));
    }


    /// <summary>
    /// Returns ResourceKey.vwf when spec.vws() is false. Otherwise Cache() must already be
    /// assigned. Index 0 with more than one qza entry gives vwf when UseDefaultFamily is true, or
    /// else a key built on DefaultUris.BaseUri. Index 1 uses null, and any other index uses
    /// qza[index]. For example, index 2 needs at least three entries, or the array access throws
    /// IndexOutOfRangeException.
    /// </summary>
    internal ResourceKey GetSpec(int fontCollectionIndex)
    {
        if (!this.spec.vws())
        {
            return ResourceKey.vwf;
        }

        return fontCollectionIndex == 0 && this.Cache().qza.Length > 1
            ? this.UseDefaultFamily()
                ? ResourceKey.vwf
                : ResourceKey.vwn(DefaultUris.BaseUri, this.spec.vwl())
            : ResourceKey.vwn(fontCollectionIndex == 1 ? null :
            this.Cache().qza[fontCollectionIndex],
            this.spec.vwl());
    }


    protected virtual FontFamily CreateFamily(ResourceKey info)
    {
        return afs.rnw(info.vwk(), info.vwl());
    }
}

internal sealed class ItemSet
{
    /// <summary>
    /// All three entries are created up front, so Items() starts with no null slots. The array
    /// itself is returned, so callers can replace entries.
    /// </summary>
    public ItemSet()
    {
        this.items = new aly[3];
        for (int i = 0; i < 3; i++)
        {
            this.Items()[i] = new aly();
        }
    }

    public aly[] Items()
    {
        return this.items;
    }

    private readonly aly[] items;
}
