/*
 * Gathers several independent internal types. The largest is an abstract HTML exporter: its
 * constructor settles where external resources go, WriteBody picks either a full page (prologue,
 * head with title and meta elements, body with a style attribute) or inline content, and both
 * routes end in WriteContent. WriteContent hands the work to HtmlBodyWriter, with GetResourceUrl
 * as the image URL callback and the shared streamResources map. The remaining types share no state
 * with the exporter or with each other: a shape descriptor compared by value, PDF encoding and
 * operator wrappers, a revision-mark parser, a lookup-table builder, and small binary and text
 * readers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal abstract partial class HtmlExportBase {
	/// <summary>
	/// Kept whole so that GetOptions and the writing steps can read HtmlType, IgnoreStyles and
	/// Encoding later.
	/// </summary>
	private readonly GemBox.Document.HtmlSaveOptions saveOptions;
	protected readonly XmlContentWriter writer;
	/// <summary>
	/// File-system folder for external resources; filesDirectorySrcPath is the path written into
	/// the page. The constructor may derive both from the output path.
	/// </summary>
	protected readonly string filesDirectoryPath;
	protected readonly string filesDirectorySrcPath;
	protected readonly bool embedImages;
	/// <summary>
	/// Starts empty here and is handed to HtmlBodyWriter on each WriteContent call.
	/// </summary>
	protected readonly Dictionary<Stream, ImageDescriptor> streamResources;

	public abstract void WriteDocument();

	public abstract void EndDocument();

	public abstract void BeginElement();

	public abstract void EndElement();

	/// <summary>
	/// Passed as a delegate in WriteContent, so each subclass decides how an image is addressed.
	/// </summary>
	public abstract string GetResourceUrl(ImageDescriptor image);

	public HtmlExportBase(GemBox.Document.DocumentModel document, GemBox.Document.HtmlSaveOptions options, XmlContentWriter xmlWriter, string path) {
		streamResources = new Dictionary<Stream, ImageDescriptor>();
		aaen = document;
		saveOptions = options;
		writer = xmlWriter;
		filesDirectoryPath = options.FilesDirectoryPath;
		filesDirectorySrcPath = options.FilesDirectorySrcPath;
		// MHTML output turns embedding off even when the EmbedImages option is set.
		embedImages = options.EmbedImages && !(options.HtmlType == GemBox.Document.HtmlType.Mhtml);
		// Applies only when no folder was configured and an output path is given. The folder name
		// comes from a format string applied to the file name without its extension, and the
		// folder sits beside the output file. For example, "C:\out\report.html" yields a name
		// built from "report" under "C:\out". The src path is then just that bare name, so it is
		// relative to the page.
		if (string.IsNullOrEmpty(filesDirectoryPath) && !string.IsNullOrEmpty(path)) {
			var directoryName = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345559), Path.GetFileNameWithoutExtension(path));
			filesDirectoryPath = Path.Combine(Path.GetDirectoryName(path), directoryName);
			filesDirectorySrcPath = directoryName;
		}
	}

	public GemBox.Document.HtmlSaveOptions GetOptions() => saveOptions;

	/// <summary>
	/// Inline HTML gets only the content, with no prologue, head or body wrapper. Every other
	/// HtmlType gets the full page.
	/// </summary>
	protected void WriteBody(XmlContentWriter a) {
		if (saveOptions.HtmlType != GemBox.Document.HtmlType.HtmlInline) {
			WriteHtmlDocument(a);
		} else {
			WriteContent(a);
		}
	}

	/// <summary>
	/// The order is fixed: the raw prologue, then the root element, the head (opened and closed),
	/// and then the body. The last two EndElement calls close the body and then the root, so any
	/// added element must keep the start and end calls paired.
	/// </summary>
	private void WriteHtmlDocument(XmlContentWriter a) {
		a.WriteRawContent(ResourceStrings.GetString(-1865345575));
		a.StartElement(ResourceStrings.GetString(-1865345997));
		a.StartElement(ResourceStrings.GetString(-1865270888));
		WriteHead(a);
		a.EndElement();
		a.StartElement(ResourceStrings.GetString(-1865404068));
		// When IgnoreStyles is set, the whole body style attribute is left out, page settings
		// included.
		if (!saveOptions.IgnoreStyles) {
			WriteBodyStyle(a);
		}
		WriteContent(a);
		a.EndElement();
		a.EndElement();
	}

	/// <summary>
	/// The meta map starts with one entry built from the save encoding's WebName. The dictionary
	/// indexer makes a later property with the same key overwrite an earlier one, so at most one
	/// meta element is written per key.
	/// </summary>
	private void WriteHead(XmlContentWriter a) {
		string metaName = null;
		string text = null;
		var dictionary = new Dictionary<string, string>{
			{ ResourceStrings.GetString(-1865345992), string.Concat(ResourceStrings.GetString(-1865346022), saveOptions.Encoding.WebName) }
		};
		foreach (var keyValuePair in aaen.DocumentProperties.BuiltIn) {
			var key = keyValuePair.Key;
			// The Title property never becomes meta. Subject is written under a fixed key, and
			// every other built-in property under its lowercased enum name.
			if (key == GemBox.Document.BuiltInDocumentProperty.Title) {
				text = keyValuePair.Value;
			} else {
				if (key == GemBox.Document.BuiltInDocumentProperty.Subject) {
					metaName = ResourceStrings.GetString(-1865214191);
				} else {
					metaName = keyValuePair.Key.ToString().ToLowerInvariant();
				}
				dictionary[metaName] = keyValuePair.Value;
			}
		}
		// Custom properties run after the built-in ones. A custom key equal to a built-in's
		// lowercased name therefore replaces that value, and a custom key matching the title
		// element name replaces the built-in title.
		foreach (var keyValuePair2 in aaen.DocumentProperties.Custom) {
			metaName = keyValuePair2.Key.ToLowerInvariant();
			if (metaName == ResourceStrings.GetString(-1865214050)) {
				text = keyValuePair2.Value.ToString();
			} else {
				dictionary[metaName] = keyValuePair2.Value.ToString();
			}
		}
		WriteTitleAndMeta(a, text, dictionary);
	}

	/// <summary>
	/// Builds one style string that holds only values differing from fixed defaults. It starts with
	/// the character format, then adds page size, orientation, margins, page color and borders
	/// taken from the first section. The pooled builder is turned into the attribute value by btwj
	/// at the end.
	/// </summary>
	private void WriteBodyStyle(XmlContentWriter a) {
		var style = aaen.Styles.cmqj(ResourceStrings.GetString(-1865345936)) as GemBox.Document.ParagraphStyle;
		string text;
		if (style?.ParagraphFormat == null) {
			_ = aaen.DefaultParagraphFormat;
		}
		// Uses the character format of a style looked up by a fixed name when that style is a
		// paragraph style. Otherwise it falls back to the document's default character format.
		var contents = style?.CharacterFormat ?? aaen.DefaultCharacterFormat;
		var stringBuilder = StringBuilderPool.btwh(16);
		if (!string.Equals(contents.FontName, ResourceStrings.GetString(-1865345949), StringComparison.OrdinalIgnoreCase)) {
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345955), contents.FontName);
		}
		// A size of exactly 12 adds nothing, while 11 or 12.5 adds an entry.
		if (contents.Size != 12.0) {
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346729), contents.Size);
		}
		if (!contents.FontColor.IsEmpty && contents.FontColor != GemBox.Document.Color.Black) {
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346980), ColorFormatter.abbn(contents.FontColor));
		}
		// Only the first section's page setup is used. A document with no sections gets font
		// entries at most, and possibly an empty attribute.
		if (aaen.Sections.Count > 0) {
			var section = aaen.Sections[0];
			PageSizeWriter.WritePageSize(section.PageSetup, stringBuilder);
			if (section.PageSetup.Orientation == GemBox.Document.Orientation.Landscape) {
				stringBuilder.Append(ResourceStrings.GetString(-1865345868));
			}
			// The margins are passed in top, right, bottom, left order to fill the format's
			// placeholders.
			stringBuilder.AppendFormat(
				CultureInfo.InvariantCulture,
				ResourceStrings.GetString(-1865345902),
				new object[] {
					section.PageSetup.PageMargins.Top,
					section.PageSetup.PageMargins.Right,
					section.PageSetup.PageMargins.Bottom,
					section.PageSetup.PageMargins.Left
				});
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345796), section.PageSetup.PageMargins.Header);
			stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865345827), section.PageSetup.PageMargins.Footer);
			if (!saveOptions.IgnoreStyles) {
				if (!section.PageSetup.PageColor.IsEmpty) {
					stringBuilder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865346752), ColorFormatter.abbn(section.PageSetup.PageColor));
				}
			}
			// Border text is appended only when abbj returns something, followed by a separator
			// string and abbl's output for the same borders.
			text = ColorFormatter.abbj(section.PageSetup.PageBorders, null, true, true, true, true, true);
			if (!string.IsNullOrEmpty(text)) {
				stringBuilder.Append(text);
				stringBuilder.Append(ResourceStrings.GetString(-1865348290) + ColorFormatter.abbl(section.PageSetup.PageBorders));
			}
		}
		a.WriteAttribute<string>(ResourceStrings.GetString(-1865410237), StringBuilderPool.btwj(stringBuilder));
	}

	/// <summary>
	/// The flag is true when the output is MHTML, when a resource folder exists (configured or
	/// derived in the constructor), or when images are embedded. It is passed on together with
	/// embedImages.
	/// </summary>
	private void WriteContent(XmlContentWriter a) {
		var flag = saveOptions.HtmlType == GemBox.Document.HtmlType.Mhtml || !string.IsNullOrEmpty(filesDirectoryPath) || embedImages;
		new HtmlBodyWriter(a, (Func<ImageDescriptor, string>)GetResourceUrl, aaen, saveOptions, streamResources, flag, embedImages).zno();
	}

	/// <summary>
	/// The title element is always written, empty when no title was found. Each map entry becomes
	/// one meta element. Keys that start with a fixed prefix (case-insensitive) use a different
	/// attribute name, with their first 11 characters removed and the rest trimmed. All other keys
	/// are written unchanged.
	/// </summary>
	private static void WriteTitleAndMeta(XmlContentWriter a, string title, Dictionary<string, string> properties) {
		a.StartElement(ResourceStrings.GetString(-1865214050));
		if (!string.IsNullOrEmpty(title)) {
			a.WriteValue(title);
		} else {
			a.WriteValue(string.Empty);
		}
		a.EndElement();
		foreach (var keyValuePair in properties) {
			a.StartElement(ResourceStrings.GetString(-1865348306));
			if (keyValuePair.Key.StartsWith(ResourceStrings.GetString(-1865348333), StringComparison.OrdinalIgnoreCase)) {
				a.WriteAttribute(ResourceStrings.GetString(-1865348351), keyValuePair.Key.Substring(11).Trim());
			} else {
				a.WriteAttribute(ResourceStrings.GetString(-1865257806), keyValuePair.Key);
			}
			a.WriteAttribute(ResourceStrings.GetString(-1865401407), keyValuePair.Value);
			a.EndElement();
		}
	}
}

/// <summary>
/// Holds a fill source, an opacity, a matrix, a float array, a width, a kind and flags. Equals and
/// GetHashCode cover everything except the matrix, so two instances that differ only in their
/// matrix compare equal and hash alike.
/// </summary>
internal abstract class TransformedShape : IEquatable<TransformedShape> {
	protected TransformedShape(Fill source) : this(source, 1f) {
	}

	/// <summary>
	/// Without explicit values, the array defaults to gkl.bjlv.
	/// </summary>
	protected TransformedShape(Fill source, float opacity) : this(source, opacity, gkl.bjlv) {
	}

	protected TransformedShape(Fill source, float opacity, float[] values) {
		// The opacity is checked by Guard.ccmo against 0 before any field is stored.
		Guard.ccmo(opacity, 0f, ResourceStrings.GetString(-1865258846));
		this.source = source;
		this.opacity = opacity;
		this.values = values;
	}

	/// <summary>
	/// Fills the fields from the style's getters: geometry goes to source, stroke width to opacity,
	/// dash array to values, dash offset to width, and start and end caps to kind and flags. The
	/// matrix is assignable here because it is not readonly.
	/// </summary>
	protected TransformedShape(StrokeStyle style) {
		source = style.GetGeometry();
		opacity = style.GetStrokeWidth();
		SetMatrix(style.GetTransform());
		values = style.GetDashArray();
		width = style.GetDashOffset();
		kind = style.GetStartCap();
		flags = style.GetEndCap();
	}

	public Fill GetSource() {
		return source;
	}

	public float GetOpacity() {
		return opacity;
	}

	public Matrix3x2 GetMatrix() {
		return matrix;
	}

	public void SetMatrix(Matrix3x2 value) {
		matrix = value;
	}

	/// <summary>
	/// A null array shows up as an empty span.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public ReadOnlySpan<float> Values => values;

	public float GetWidth() {
		return width;
	}

	public dbh GetKind() {
		return kind;
	}

	public ghn GetFlags() {
		return flags;
	}

	/// <summary>
	/// Applies the stored opacity and matrix; subclasses supply the actual work in the
	/// three-argument overload.
	/// </summary>
	public Brush3 ApplyTransform(Brush3 brush) {
		return ApplyTransform(brush, GetOpacity(), GetMatrix());
	}

	/// <summary>
	/// Other is dereferenced directly, so it must not be null. Because SequenceEqual runs over
	/// spans, a null array equals an empty one.
	/// </summary>
	public virtual bool Equals(TransformedShape other) {
		return GetOpacity() == other.GetOpacity() &&
			   GetKind() == other.GetKind() &&
			   GetFlags() == other.GetFlags() &&
			   GetSource().Equals(other.GetSource()) &&
			   GetWidth() == other.GetWidth() &&
			   Values.SequenceEqual(other.Values);
	}

	/// <summary>
	/// The hash mixes opacity, kind, flags, source and width in that order, then each array
	/// element. A null array adds nothing, which matches Equals treating null and empty as equal.
	/// </summary>
	public override int GetHashCode() {
		int i;
		var hash = default(HashBuilder);
		var value = GetOpacity();
		hash.bocq(value.GetHashCode());
		hash.bocq(GetKind().GetHashCode());
		hash.bocq(GetFlags().GetHashCode());
		hash.bocq(GetSource().GetHashCode());
		value = GetWidth();
		hash.bocq(value.GetHashCode());
		var result = hash;
		if (values != null) {
			for (i = 0; i < values.Length; i++) {
				result.bocq(values[i].GetHashCode());
			}
		}
		return (int)result;
	}

	public abstract Brush3 ApplyTransform(Brush3 brush, float opacity, Matrix3x2 matrix);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float[] values;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Fill source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float opacity;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly float width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly dbh kind;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ghn flags;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Matrix3x2 matrix = Matrix3x2.Identity;
}

/// <summary>
/// Fixed-size collection whose slots start as default(T). Outside code sees it as read-only, while
/// code in the same assembly can fill slots through the internal indexer setter, which writes into
/// the wrapped array.
/// </summary>
internal sealed class ReadOnlyItemList<T> : ReadOnlyCollection<T> where T : ITableItem {
	public ReadOnlyItemList(int count) : base(new T[count]) { }

	[IndexerName("cygw")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T this[int index] {
		get { return Items[index]; }
		internal set {
			Items[index] = value;
		}
	}
}

internal sealed class RecordTable2 {
	/// <summary>
	/// Reads a 16-bit count at the given offset and then that many records in sequence. Each record
	/// receives the same table offset, not its own position.
	/// </summary>
	public RecordTable2(BigEndianReader reader, long offset) {
		reader.SeekTo(offset, SeekOrigin.Begin);
		var count = reader.ReadEnumUInt16();
		items = new EmbeddedRecord[count];
		for (var i = 0; i < count; i++) {
			GetItems()[i] = new EmbeddedRecord(reader, offset);
		}
	}

	public EmbeddedRecord[] GetItems() {
		return items;
	}

	private readonly EmbeddedRecord[] items;
}

internal abstract class FillDescriptor : Freezable, IEquatable<FillDescriptor> {
	protected FillDescriptor() { }

	public abstract FillKind FillDataType { get; }

	/// <summary>
	/// Any object that is not a FillDescriptor arrives as null in the typed Equals, so every
	/// override must accept null.
	/// </summary>
	public sealed override bool Equals(object obj) {
		return Equals(obj as FillDescriptor);
	}

	public abstract bool Equals(FillDescriptor other);
}

internal sealed class PathRenderer : GeometryWriter {
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void AddDrawing(ChunkCollector collector) {
		zbd(collector);
	}

	public PathRenderer() { }

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void AddClipPath(ElementList2 elements, MaskTarget target, bool filled) {
		zbb(elements, target, filled);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void AddPath(Contours contours, MaskTarget target, bool filled) {
		zbc(contours, target, filled);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void AddSubject(Contours contours) {
		AddPath(contours, MaskTarget.Subject, false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void AddFilledSubject(Contours contours) {
		AddPath(contours, MaskTarget.Subject, true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void AddClip(Contours contours) {
		AddPath(contours, MaskTarget.Clip, false);
	}

	/// <summary>
	/// Both output collections are cleared first, so results never mix with earlier calls. Any
	/// exception from zbz or zdm is swallowed and turns the result false. Since the catch takes
	/// every exception, zaq runs on both paths before yyx is returned.
	/// </summary>
	public bool Render(SourceShape source, ClipShape clip, Contours closed, Contours open) {
		closed.Clear();
		open.Clear();
		try {
			zbz(source, clip);
			zdm(closed, open);
		} catch {
			yyx = false;
		}
		zaq();
		return yyx;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Render(SourceShape source, ClipShape clip, Contours closed) {
		// The open contours go into a throwaway collection and are discarded.
		return Render(source, clip, closed, new Contours(0));
	}

	/// <summary>
	/// Same sequence as the contour overload, except that the tree is reset with cesy, yyw is set
	/// first, and results are produced by zdr.
	/// </summary>
	public bool Render(SourceShape source, ClipShape clip, dqz tree, Contours open) {
		tree.cesy();
		open.Clear();
		yyw = true;
		try {
			zbz(source, clip);
			zdr(tree, open);
		} catch {
			yyx = false;
		}
		zaq();
		return yyx;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Render(SourceShape source, ClipShape clip, dqz tree) {
		return Render(source, clip, tree, new Contours(0));
	}

	public awa CurrentState {
		get => yzb;
		set => yzb = value;
	}
}

/// <summary>
/// Fills count entries with round((i/(count-1))^gamma * maxValue), where Floor(x+0.5) rounds halves
/// up. With count 256, maxValue 255 and gamma 2, entry 128 gives (128/255)^2 = 0.252, times 255 =
/// 64.25, plus 0.5, floored to 64. The ends map to 0 and maxValue.
/// </summary>
internal sealed class GammaRamp : ShortMatrix {
	public GammaRamp(BorderSide source, int count, int maxValue) : base(source, count, maxValue) {
		var gamma = BorderSide.ahve(source.ahvf(0));
		for (var i = 0; i < count; i++) {
			acso[i] = (short)Math.Floor(Math.Pow(i / (double)(count - 1), gamma) * maxValue + 0.5);
		}
	}
}

/// <summary>
/// Plain mutable node. Parent, child and sibling fields let nodes form a tree with doubly linked
/// children, but nothing here keeps those links consistent.
/// </summary>
internal sealed class LayoutNode3 {
	public LayoutNode3() { }

	public ContourPoint3 Start;

	public ContourPoint3 End;

	public long Index;

	public double Value;

	public int Depth;

	public int Row;

	public int Column;

	public DecoderContext Formatting;

	public LayoutNode3 Parent;

	public LayoutNode3 FirstChild;

	public LayoutNode3 NextSibling;

	public LayoutNode3 PreviousSibling;

	public LayoutNode3 LastChild;

	public LinkedNode Node;

	public Segment3 Segment;

	internal bool IsLinked;

	internal jlj Link;
}

internal sealed partial class FilterParams : CidSystemInfoBase {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor encodingKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfKeyDescriptor differencesKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly RequirementWrapper differenceItemRequirement;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CachedResult<SingleByteEncoding> cachedEntries;

	/// <summary>
	/// Besides defining the two keys and the item requirement, it registers a factory with
	/// DataSource2, so a PdfDictionary can be wrapped as FilterParams.
	/// </summary>
	static FilterParams() {
		encodingKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710438), PdfObjectType2.Name, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		differencesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864710857), PdfObjectType2.Array, 271, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		differenceItemRequirement = new RequirementWrapper(PdfObjectType2.Date, 271, PdfRequirement.Required, default(PdfRequirement?));
		DataSource2.bnmd(TypeFactory.axri<FilterParams>(dictionary => new FilterParams(dictionary)));
	}

	/// <summary>
	/// Links both ways: the wrapper keeps the dictionary, and the dictionary's cyty points back to
	/// this wrapper.
	/// </summary>
	private FilterParams(PdfDictionary dictionary) {
		aagy = dictionary;
		aagy.cyty = this;
	}

	internal sealed override DataSource2 Source {
		get {
			return aagy;
		}
	}

	[SpecialName]
	internal override sealed PdfDictionary GetWrapped() {
		return aagy;
	}

	[SpecialName]
	internal override AccessFlags ReadValue() {
		return AnnotationExtensions.GetFlagValue(this, false, AccessFlags.Encoding);
	}

	[SpecialName]
	internal override void WriteValue(AccessFlags value) {
		AnnotationExtensions.SetFlagValue(this, value, false, AccessFlags.Encoding);
	}

	/// <summary>
	/// Starts from a new empty dictionary, sets the flag through __n261a26a857acbe9fc60148c4, and
	/// then copies the map in.
	/// </summary>
	internal static FilterParams Create(ByteCharMap map) {
		var filterParams = new FilterParams(PdfDictionary.Create());
		filterParams.__n261a26a857acbe9fc60148c4();
		filterParams.Populate(map);
		return filterParams;
	}

	/// <summary>
	/// A missing fallback, or one whose code is 0, writes null for the encoding key. An empty entry
	/// map writes null for the differences key.
	/// </summary>
	internal void Populate(ByteCharMap map) {
		var fallback = map.Fallback;
		var arg = (GlyphEncoding)(fallback == null ? 0 : fallback.__nc642ffeab99186602cc3bc47());
		aagy.SetInheritableValue(encodingKey, arg != 0 ? EnumConverter.aqzf<GlyphEncoding>(arg) : null);
		PdfArray arg2;
		if (map.entries.Count > 0) {
			arg2 = CreateDifferences(map.entries);
		} else {
			arg2 = null;
		}
		aagy.SetInheritableValue(differencesKey, arg2);
	}

	internal override void __n261a26a857acbe9fc60148c4() {
		WriteValue(AccessFlags.Encoding);
	}

	/// <summary>
	/// Built on first access by CreateEntries and then returned from the cache.
	/// </summary>
	public SingleByteEncoding Entries {
		get {
			if (!cachedEntries.bmfx()) {
				return (SingleByteEncoding)(cachedEntries = (CachedResult<SingleByteEncoding>)CreateEntries());
			}
			return (SingleByteEncoding)cachedEntries;
		}
	}

	/// <summary>
	/// Walks the differences array. A number sets the current code, and each following name is
	/// assigned to that code before it is incremented. For example, [32 /space /exclam 65 /A] gives
	/// 32, 33 and 65. If no names result, the base encoding is returned as is, possibly null.
	/// </summary>
	private SingleByteEncoding CreateEntries() {
		var encodingKind = aahc();
		var encoding = encodingKind.HasValue ? EncodingTables.GetEncodingFor(encodingKind.Value) : null;
		var differences = aahd();
		if (aahd() != null) {
			var dictionary = new Dictionary<int, ByteSlice>();
			var code = 0;
			for (var i = 0; i < differences.Count; i++) {
				var item = differences.cdlk(i, differenceItemRequirement);
				if (item is CachedNumber number) {
					code = number.GetInt32();
					continue;
				}
				if (item is Utf8Sequence name) {
					// A later name for the same code replaces the earlier one, for example [10 /a 10
					// /b].
					dictionary[code++] = name.GetSegment();
				}
			}
			if (dictionary.Count > 0) {
				return new ByteCharMap(dictionary, encoding);
			}
		}
		return encoding;
	}

	/// <summary>
	/// Writes entries in key order and emits a number only where a run of consecutive codes breaks.
	/// For example, keys 32, 33 and 65 give [32 n32 n33 65 n65]. Starting previous at 255 forces a
	/// number before the first entry.
	/// </summary>
	private static PdfArray CreateDifferences(IDictionary<int, ByteSlice> entries) {
		var array = PdfArray.cdkw();
		var previous = 255;
		foreach (var keyValuePair in entries.OrderBy(pair => pair.Key)) {
			var key = keyValuePair.Key;
			if (previous == 255 || previous + 1 != key) {
				array.Add(CachedNumber.FromInt32(key));
			}
			array.Add(Utf8Sequence.FromSegment(keyValuePair.Value));
			previous = key;
		}
		return array;
	}
}

internal sealed class ShortArrayBlock : IBinaryLoadable {
	public ShortArrayBlock(short[] data) {
		this.data = data;
	}

	public short[] GetData() {
		return data;
	}

	/// <summary>
	/// Returns null when the source has no table under the fixed tag. The reader is disposed once
	/// the block is read.
	/// </summary>
	public static ShortArrayBlock Load(IFontSource source) {
		if (!source.bxpi(ResourceStrings.GetString(-1865269624), out BigEndianReader reader, out hgc entry)) {
			return null;
		}
		using (reader) {
			return Load(reader, entry.bovy());
		}
	}

	/// <summary>
	/// Length is in bytes, so an odd length drops the last byte: 7 bytes give 3 values.
	/// </summary>
	public static ShortArrayBlock Load(BigEndianReader reader, uint length) {
		var count = (int)(length / 2U);
		return new ShortArrayBlock(reader.ReadShortArray(count));
	}

	private readonly short[] data;
}

internal sealed class RevisionMark {
	public External.Office.Doc.DateAndTime Date;

	public short AuthorIndex;

	public RevisionKind Kind;

	public List<External.Office.Doc.SinglePropertyModifier> Modifiers;

	public int SourceIndex;

	public int Number;

	public int Ordinal;

	public RevisionMark() {
		Modifiers = new List<External.Office.Doc.SinglePropertyModifier>();
	}

	/// <summary>
	/// Scans every modifier. Recognised opcodes set the author, date, number, ordinal, source index
	/// or deleted kind. Opcodes 51849 and 2049 clear the flag, and each modifier is kept only while
	/// the flag is still set, so the clearing modifier and everything after it are not kept.
	/// </summary>
	public RevisionMark(External.Office.Doc.CharacterPropertyExceptions exceptions) {
		var flag = true;
		Modifiers = new List<External.Office.Doc.SinglePropertyModifier>();
		foreach (var singlePropertyModifier in exceptions.grpprl) {
			switch ((int)singlePropertyModifier.OpCode) {
			case 51849:
				flag = false;
				// Reads a 16-bit author index at argument offset 1, then copies the 4 bytes at
				// offset 3 into a separate buffer for the date.
				AuthorIndex = BitConverter.ToInt16(singlePropertyModifier.Arguments, 1);
				var buffer = new byte[4];
				Array.Copy(singlePropertyModifier.Arguments, 3, buffer, 0, 4);
				Date = new External.Office.Doc.DateAndTime(buffer);
				break;
			case 2049:
				flag = false;
				break;
			case 18436:
			case 18531:
				AuthorIndex = BitConverter.ToInt16(singlePropertyModifier.Arguments, 0);
				break;
			case 26629:
			case 26724:
				Date = new External.Office.Doc.DateAndTime(singlePropertyModifier.Arguments);
				break;
			case 2048:
				Kind = RevisionKind.Deleted;
				break;
			case 26645:
				Number = BitConverter.ToInt32(singlePropertyModifier.Arguments, 0);
				break;
			case 26646:
				Ordinal = BitConverter.ToInt32(singlePropertyModifier.Arguments, 0);
				break;
			case 26647:
				SourceIndex = BitConverter.ToInt32(singlePropertyModifier.Arguments, 0);
				break;
			}
			if (flag) {
				Modifiers.Add(singlePropertyModifier);
			}
		}
		// A deleted mark stays deleted. Otherwise: flag never cleared means no revision, any kept
		// modifier means changed, and none kept means inserted. For example, [2049] alone gives
		// Inserted, while [x, 2049] keeps x and gives Changed.
		if (Kind != RevisionKind.Deleted) {
			if (flag) {
				Kind = RevisionKind.NoRevision;
				return;
			}
			if (Modifiers.Count > 0) {
				Kind = RevisionKind.Changed;
				return;
			}
			Kind = RevisionKind.Inserted;
			Modifiers.Clear();
		}
	}

	internal enum RevisionKind {
		NoRevision,
		Inserted,
		Deleted,
		Changed
	}
}

internal sealed class GeneralGraphicsStateOperator : IElementStore {
	public GeneralGraphicsStateOperator() { }

	[SpecialName]
	public ColorSpace2 GetTemplate() {
		return ColorSpace2.ri;
	}

	[SpecialName]
	public ClippingKind GetRegistry() {
		return ClippingKind.GeneralGraphicsState;
	}

	[SpecialName]
	public int GetVersion() {
		return 135;
	}

	/// <summary>
	/// Casts the first operand to a name and passes it to the writer; Lookup expects a Name
	/// operand.
	/// </summary>
	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 target) {
		target.__n8880bed8b7914b98d86baf3a(((Utf8Sequence)operands[0]));
	}

	public Operand2 Lookup(OperandList operands) {
		return OperandFactory.chnx(this, operands, PdfObjectType.Name);
	}
}

internal sealed class WordSpacingOperator : IElementStore {
	public WordSpacingOperator() { }

	[SpecialName]
	public ColorSpace2 GetTemplate() {
		return ColorSpace2.Tw;
	}

	[SpecialName]
	public ClippingKind GetRegistry() {
		return ClippingKind.TextState;
	}

	[SpecialName]
	public int GetVersion() {
		return 251;
	}

	/// <summary>
	/// Passes the first operand's numeric value to the writer; Lookup expects a Number operand.
	/// </summary>
	public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 target) {
		target.__neadd68b35c2529c1c7cd7fdb(((NumericObject)operands[0]).GetValue());
	}

	public Operand2 Lookup(OperandList operands) {
		return OperandFactory.chnx(this, operands, PdfObjectType.Number);
	}
}

internal static class StreamExtensions {
	/// <summary>
	/// Skips bytes 9, 10, 13 and 32. Byte 35 starts a run that is skipped up to and including byte
	/// 10, and that 10 then counts as whitespace, so the loop goes on. On the first other byte, the
	/// reader steps back one so that the next read returns it. Reaching the end of data returns
	/// false.
	/// </summary>
	public static bool SkipWhitespace(this ByteReader reader) {
		bool isWhitespace;
		do {
			var value = reader.ReadByte();
			if (value < 0) {
				return false;
			}
			if (value == 35) {
				do {
					value = reader.ReadByte();
					if (value < 0) {
						return false;
					}
				} while (value != 10);
			}
			isWhitespace = value is 9 or 10 or 13 or 32;
		} while (isWhitespace);
		reader.Seek(-1L, SeekOrigin.Current);
		return true;
	}

	/// <summary>
	/// Accumulates bytes 48 to 57 as decimal digits until another byte appears. That byte is
	/// consumed, not pushed back. With no digits the result is true with 0; for example, "42 "
	/// yields 42 and consumes the space. Reaching the end of data returns false, even after digits.
	/// </summary>
	public static bool ReadInt(this ByteReader reader, out int number) {
		number = 0;
		while (true) {
			var digit = reader.ReadByte();
			if (digit < 0) {
				return false;
			}
			digit -= 48;
			if (digit < 0 || digit > 9) {
				break;
			}
			number = number * 10 + digit;
		}
		return true;
	}
}
