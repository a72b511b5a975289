/*
 * Brings together several independent pieces used in document processing, each working on its own
 * state. There is a wrapper that runs hooks around a delegated value evaluation, and an image
 * strip writer that feeds buffers to an LZW encoder. There is a header-part container that caches
 * its content-type header, and an entry collection read until a terminator value. StyleResolver2
 * holds the shared lookup tables and per-list level and numbering counters used while building a
 * document. There are also a font key with a distance-based matching vector, a text measurer base
 * with backend factories, and a small chunk header record.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Drawing.Text.Formatting;

/// <summary>
/// Passes every member through to the wrapped value unchanged, except GetRawValue, which it
/// brackets with the two abstract hooks so subclasses can adjust the evaluation context around the
/// inner call.
/// </summary>
internal abstract class ForwardingNode : DataValue {
	private readonly DataValue inner;

	public ForwardingNode(DataValue inner) {
		this.inner = inner;
	}

	[SpecialName]
	public override FormulaTokenKind __n515aeffa615272663cf5f324() {
		return inner.__n515aeffa615272663cf5f324();
	}

	protected abstract void OnBeforeVisit(EvaluationContext2 context);

	protected abstract void OnAfterVisit(EvaluationContext2 context);

	internal override void __n25117ecadde28658a781c3e4(StringBuilder builder, Boolean firstFlag, Boolean secondFlag, EvaluationContext2 context) {
		inner.__n25117ecadde28658a781c3e4(builder, firstFlag, secondFlag, context);
	}

	/// <summary>
	/// The hooks run in a fixed order: before, inner evaluation, after. There is no try/finally, so
	/// OnAfterVisit runs only when the inner call returns normally.
	/// </summary>
	public override Object GetRawValue(EvaluationContext2 context) {
		OnBeforeVisit(context);
		Object result = inner.GetRawValue(context);
		OnAfterVisit(context);
		return result;
	}

	public override DataValue __n29df70754faffc281e533d15(EvaluationContext2 context) {
		return inner.__n29df70754faffc281e533d15(context);
	}

	public override IEnumerable<DataValue> GetChildren() {
		return inner.GetChildren();
	}
}

/// <summary>
/// Creates its LZW encoder lazily in __n261a26a857acbe9fc60148c4, so that method must run before
/// ProcessBuffer. Dispose releases the encoder only if it was created.
/// </summary>
internal sealed class LzwDecodingStream : EncoderBase {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LzwEncoder encoder;

	public LzwDecodingStream(Stream stream, MemoryPool pool, Int32 columns, Int32 rows, ImagePlacement placement)
	: base(stream, pool, columns, rows, placement) { }

	[SpecialName]
	public override ImageFormat CompressionMethod() {
		return ImageFormat.Lzw;
	}

	/// <summary>
	/// The size argument is not used; the encoder is built from apmq() each time, replacing any
	/// earlier instance.
	/// </summary>
	public override void __n261a26a857acbe9fc60148c4(Int32 size) {
		encoder = new LzwEncoder(apmq());
	}

	/// <summary>
	/// For horizontal placement the buffer is first passed through ss.qdc with apmo() and apmn(),
	/// and only then handed to the encoder. Other placements go to the encoder untouched.
	/// </summary>
	public override void ProcessBuffer(Span<Byte> buffer, Int32 count) {
		if (apmp() == ImagePlacement.Horizontal) {
			ss.qdc(buffer, apmo(), apmn());
		}

		encoder.aegb(buffer, bdkl());
	}

	protected override void DisposeManaged(Boolean disposing) {
		encoder?.Dispose();
	}
}

internal abstract partial class PartContainer {
	/// <summary>
	/// Every constructor subscribes OnPartsChanged to the parts collection, which keeps the cached
	/// content-type header in step with removals.
	/// </summary>
	private readonly ComponentCollection parts;
	/// <summary>
	/// Lazily filled cache of the ContentType header value, found by searching parts. It is cleared
	/// when that header is removed so the next lookup searches again.
	/// </summary>
	private ContentTypeHeaderValue contentTypePart;
	private byte[] contentBytes;
	private Boolean loaded;

	abstract internal bool __nabf0e77e9b9997654594fbd1();
	abstract internal bool IsDefault();
	abstract internal bool IsComposite();
	public abstract bool IsReadOnly();
	public abstract PartContainer Clone();
	public abstract PartContainer Find(Func<PartContainer, bool> predicate);
	internal abstract PartContainer __ncec2c9fdd7f1e8f935ccc74a();

	protected PartContainer() {
		parts = new ComponentCollection();
		parts.Changed += OnPartsChanged;
	}

	protected PartContainer(IList<AddressHeader> headers) {
		parts = new ComponentCollection(headers);
		parts.Changed += OnPartsChanged;
	}

	internal bool HasTerminalAncestor() {
		return IsTerminalInChain(this);
	}

	public ComponentCollection Parts {
		get {
			return parts;
		}
	}

	public fow GetParent() {
		return bxzs;
	}

	internal void SetParent(fow parent) {
		bxzs = parent;
	}

	/// <summary>
	/// Searches the parts only while the cache is null. If no ContentType header exists, each call
	/// repeats the search and returns null.
	/// </summary>
	internal ContentTypeHeaderValue GetContentTypePart() {
		if (contentTypePart == null) {
			contentTypePart = (ContentTypeHeaderValue)parts.FindValue(MailHeaderField.ContentType);
		}

		return contentTypePart;
	}

	internal Byte[] GetContentBytes() {
		return contentBytes;
	}

	internal void SetContentBytes(Byte[] bytes) {
		contentBytes = bytes;
	}

	internal Boolean IsLoaded() {
		return loaded;
	}

	internal void SetLoaded(Boolean value) {
		loaded = value;
	}

	/// <summary>
	/// Falls back to FileFormatRegistry.ExtensionFormat01 when the container has no ContentType
	/// header.
	/// </summary>
	public jeu GetContentFormat() {
		if (GetContentTypePart() != null) {
			return GetContentTypePart().GetItem();
		}

		return FileFormatRegistry.ExtensionFormat01;
	}

	/// <summary>
	/// Only a removal of a ContentType header clears the cache. Additions leave it alone, because
	/// SetContentFormat assigns the cache itself when it adds one.
	/// </summary>
	private protected virtual void OnPartsChanged(Object sender, CollectionChangeEventArgs e) {
		if (e.Action == CollectionChangeAction.Remove && ((AddressHeader)e.Element).ajbc() == MailHeaderField.ContentType) {
			contentTypePart = null;
		}
	}

	/// <summary>
	/// When no header exists, it creates one, caches it and adds it to the parts. Otherwise it
	/// changes the existing header in place, so repeated calls never add a duplicate.
	/// </summary>
	internal void SetContentFormat(jeu format) {
		if (GetContentTypePart() == null) {
			contentTypePart = new ContentTypeHeaderValue(format);
			Parts.Add(new AddressHeader(MailHeaderField.ContentType, contentTypePart));
		}
		else {
			GetContentTypePart().SetItem(format);
		}
	}

	public PartContainer FindByFormat(jeu format) {
		return Find(part => part.GetContentFormat() == format);
	}

	/// <summary>
	/// Matches the name against cbyn() of each part's format, ignoring case under ordinal rules;
	/// the search itself is the subclass's Find.
	/// </summary>
	public PartContainer FindByName(String name) {
		return Find(part => part.GetContentFormat().cbyn().Equals(name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Walks up the parent chain and returns true as soon as this container or any ancestor reports
	/// __nabf0e77e9b9997654594fbd1. It returns false once it reaches a container with no parent.
	/// Each parent is tested before recursing, so it is checked twice on the way up.
	/// </summary>
	private static Boolean IsTerminalInChain(PartContainer container) {
		if (container.__nabf0e77e9b9997654594fbd1()) {
			return true;
		}

		if (container.GetParent() == null) {
			return false;
		}

		if (container.GetParent().__nabf0e77e9b9997654594fbd1()) {
			return true;
		}

		return IsTerminalInChain(container.GetParent());
	}
}

/// <summary>
/// Holds an ordered list of jkx entries that is read from a binary reader until a terminator value
/// and written back item by item.
/// </summary>
internal sealed class EntryCollection : CloneBase<EntryCollection> {
	private IList<jkx> items = new List<jkx>();

	public EntryCollection() {
		
	}

	/// <summary>
	/// Read stops when the next UInt16 from the reader equals this validator's value, 15.
	/// </summary>
	private static readonly Validator<System.UInt16>.EqualityValidator terminator = new Validator<System.UInt16>.EqualityValidator(String.Empty, 15);

	public IList<jkx> GetItems() {
		return items;
	}

	public void SetItems(IList<jkx> value) {
		items = value;
	}

	/// <summary>
	/// Builds a collection of exactly two entries. Each entry gets a label from one resource string
	/// and a value passed through irw.bygz from another.
	/// </summary>
	public static EntryCollection CreateDefault() {
		var collection = new EntryCollection();
		var first = new jkx();
		first.czbe = LabelRecord.CreateFrom(ResourceStrings.GetString(-1864747091));
		first.cdxo(irw.bygz(ResourceStrings.GetString(-1864747120)));
		var second = new jkx();
		second.czbe = LabelRecord.CreateFrom(ResourceStrings.GetString(-1864747461));
		second.cdxo(irw.bygz(ResourceStrings.GetString(-1864747474)));
		collection.SetItems(new List<jkx>() {
			first,
			second
		});
		return collection;
	}

	/// <summary>
	/// Clones every entry into a new list, so changes to the copy's entries or list do not touch
	/// this collection.
	/// </summary>
	public override EntryCollection Clone() {
		var clone = new EntryCollection();
		clone.SetItems(GetItems().Select(item => item.Clone()).ToList());
		return clone;
	}

	/// <summary>
	/// Appends to the existing list rather than replacing it, so reading into a non-empty
	/// collection keeps the earlier entries. An immediate terminator leaves the list as it was.
	/// </summary>
	public override void Read(BinaryDataReader reader) {
		while (!gkn.bjmv(reader.aehf(), terminator)) {
			GetItems().Add(CloneBase<jkx>.rnw(reader));
		}
	}

	public override void Write(PaddedStringWriter writer) {
		foreach (var item in GetItems()) {
			item.Write(writer);
		}
	}
}

internal sealed partial class StyleResolver2 {
	/// <summary>
	/// Current list nesting level per list name. Stored values may leave the 0–10 range; callers
	/// that read it through GetListLevel or the increment and decrement methods get it clamped.
	/// </summary>
	private readonly Dictionary<String, Int32> levels;
	/// <summary>
	/// Per list name, a map from level to the last item number handed out at that level.
	/// </summary>
	private readonly Dictionary<String, Dictionary<Int32, Int32>> itemNumbers;
	private readonly Dictionary<String, ListStyle> listStyleAliases;
	private readonly Dictionary<String, Content> loadedImages;
	private readonly CachedEntryProvider entryProvider;
	private NumberingSettings currentSection;
	private ListStyle currentListStyle;
	private readonly Dictionary<String, FrameSpec> paragraphStyles;
	private readonly Dictionary<String, Comment> comments;
	private TableBuilder2 currentSectionInfo;
	private readonly Dictionary<String, NamedStyle> lists;
	private String defaultListName;
	private ListLevelFormat listLevelFormat;
	private ListStyle activeListStyle;
	private readonly Dictionary<String, ListStyle> listStyles;
	private TableBuilder2 currentStory;
	private readonly Dictionary<String, TableBuilder2> stories;
	private readonly Dictionary<String, NumberingDefinition> numberings;
	private readonly Dictionary<String, LocaleSettings> textBoxes;
	private readonly Dictionary<String, PageSetup> pageSetups;
	private readonly Dictionary<String, Content> cachedContents;
	private readonly Dictionary<String, String> imageContentTypes;

	public StyleResolver2(DocumentModel document, CachedEntryProvider provider) {
		levels = new Dictionary<String, Int32>();
		itemNumbers = new Dictionary<String, Dictionary<Int32, Int32>>();
		listStyleAliases = new Dictionary<String, ListStyle>();
		loadedImages = new Dictionary<String, Content>();
		paragraphStyles = new Dictionary<String, FrameSpec>();
		bybn = new Dictionary<String, ParagraphStyleSet>();
		bybo = new Dictionary<String, Block2>();
		bybp = new Dictionary<String, ColumnFormat>();
		bybq = new Dictionary<String, CellDefinition>();
		bybr = new Dictionary<String, ColumnDefinition>();
		bybs = new Dictionary<String, NumberingSet>();
		bybt = new Dictionary<String, FrameStyleSet>();
		bybu = new Dictionary<String, DefaultCharacterStyleResolver>();
		bybv = new Dictionary<Shape, FrameStyle>();
		comments = new Dictionary<String, Comment>();
		lists = new Dictionary<String, NamedStyle>();
		listStyles = new Dictionary<String, ListStyle>();
		stories = new Dictionary<String, TableBuilder2>();
		numberings = new Dictionary<String, NumberingDefinition>();
		textBoxes = new Dictionary<String, LocaleSettings>();
		pageSetups = new Dictionary<String, PageSetup>();
		cachedContents = new Dictionary<String, Content>();
		imageContentTypes = new Dictionary<String, String>();

		this.byba = document;
		this.entryProvider = provider;
	}

	public DocumentModel GetDocument() {
		return byba;
	}

	public CachedEntryProvider GetEntryProvider() {
		return entryProvider;
	}

	public NumberingSettings CurrentSection {
		get {
			return currentSection;
		}
		set {
			currentSection = value;
		}
	}

	public ListStyle CurrentListStyle {
		get {
			return currentListStyle;
		}
		set {
			currentListStyle = value;
		}
	}

	public ParagraphStyleSet CurrentCharacterStyle {
		get {
			return bybe;
		}
		set {
			bybe = value;
		}
	}

	public Block2 CurrentTableStyle {
		get {
			return bybf;
		}
		set {
			bybf = value;
		}
	}

	public ColumnFormat CurrentImage {
		get {
			return bybg;
		}
		set {
			bybg = value;
		}
	}

	public CellDefinition CurrentHyperlink {
		get {
			return bybh;
		}
		set {
			bybh = value;
		}
	}

	public ColumnDefinition CurrentFrame {
		get {
			return bybi;
		}
		set {
			bybi = value;
		}
	}

	public NumberingSet CurrentParagraphStyle {
		get {
			return bybj;
		}
		set {
			bybj = value;
		}
	}

	public FrameStyleSet CurrentHeader {
		get {
			return bybk;
		}
		set {
			bybk = value;
		}
	}

	public DefaultCharacterStyleResolver CurrentFooter {
		get {
			return bybl;
		}
		set {
			bybl = value;
		}
	}

	public Dictionary<String, FrameSpec> GetParagraphStyles() {
		return paragraphStyles;
	}

	public Dictionary<String, ParagraphStyleSet> GetCharacterStyles() {
		return bybn;
	}

	public Dictionary<String, Block2> GetTableStyles() {
		return bybo;
	}

	public Dictionary<String, ColumnFormat> GetImageCache() {
		return bybp;
	}

	public Dictionary<String, CellDefinition> GetHyperlinks() {
		return bybq;
	}

	public Dictionary<String, ColumnDefinition> GetFrames() {
		return bybr;
	}

	public Dictionary<String, NumberingSet> GetParagraphFormats() {
		return bybs;
	}

	public Dictionary<String, FrameStyleSet> GetHeaders() {
		return bybt;
	}

	public Dictionary<String, DefaultCharacterStyleResolver> GetFooters() {
		return bybu;
	}

	public Dictionary<Shape, FrameStyle> GetShapeAnchors() {
		return bybv;
	}

	public Dictionary<String, Comment> GetComments() {
		return comments;
	}

	public TableBuilder2 GetCurrentSectionInfo() {
		return currentSectionInfo;
	}

	public void SetCurrentSectionInfo(TableBuilder2 value) {
		currentSectionInfo = value;
	}

	public Dictionary<String, NamedStyle> GetLists() {
		return lists;
	}

	/// <summary>
	/// Resolves in order: an explicitly set name, then the active list style's name, then an empty
	/// string. A null list name passed to the level methods therefore never reaches a dictionary as
	/// null.
	/// </summary>
	public String DefaultListName {
		get {
			return defaultListName ?? GetListStyle()?.Name ?? String.Empty;
		}
		set {
			defaultListName = value;
		}
	}

	public ListLevelFormat GetListLevelFormat() {
		return listLevelFormat;
	}

	public void SetListLevelFormat(ListLevelFormat value) {
		listLevelFormat = value;
	}

	public ListStyle GetListStyle() {
		return activeListStyle;
	}

	public void SetListStyle(ListStyle value) {
		activeListStyle = value;
	}

	public Dictionary<String, ListStyle> GetListStyles() {
		return listStyles;
	}

	public TableBuilder2 CurrentStory {
		get {
			return currentStory;
		}
		set {
			currentStory = value;
		}
	}

	public Dictionary<String, TableBuilder2> GetStories() {
		return stories;
	}

	public Dictionary<String, NumberingDefinition> GetNumberings() {
		return numberings;
	}

	public Dictionary<String, LocaleSettings> GetTextBoxes() {
		return textBoxes;
	}

	public Dictionary<String, PageSetup> GetPageSetups() {
		return pageSetups;
	}

	public Dictionary<String, Content> GetCachedContents() {
		return cachedContents;
	}

	public Dictionary<String, String> GetImageContentTypes() {
		return imageContentTypes;
	}

	/// <summary>
	/// Limits a level to 0..10; for example -1 becomes 0 and 12 becomes 10.
	/// </summary>
	private static Int32 ClampLevel(Int32 level) {
		return Math.Min(10, Math.Max(0, level));
	}

	/// <summary>
	/// Copies the level, alias style and numbering map under the new name without removing the old
	/// entries. The numbering dictionary is shared by reference, so both names then advance the
	/// same counters.
	/// </summary>
	public void RenameList(String oldName, String newName) {
		if (levels.TryGetValue(oldName, out Int32 level)) {
			levels[newName] = level;
		}
		if (listStyleAliases.TryGetValue(oldName, out ListStyle style)) {
			listStyleAliases[newName] = style;
		}
		if (itemNumbers.TryGetValue(oldName, out Dictionary<Int32, Int32> numbers)) {
			itemNumbers[newName] = numbers;
		}
	}

	/// <summary>
	/// An unknown list starts at level 0 and is recorded. The returned level is clamped, but the
	/// stored one is left unchanged.
	/// </summary>
	public Int32 GetListLevel(String listName) {
		listName = listName ?? DefaultListName;
		if (!levels.TryGetValue(listName, out Int32 level)) {
			levels[listName] = level = 0;
		}
		return ClampLevel(level);
	}

	/// <summary>
	/// Stores and returns the level exactly as given, without clamping, so CreateListFormatAt can
	/// produce a ListLevelNumber outside 0..10.
	/// </summary>
	public Int32 SetListLevel(Int32 level, String listName) {
		listName = listName ?? DefaultListName;
		return levels[listName] = level;
	}

	/// <summary>
	/// An unknown list is set to 0 rather than -1. A known list at 0 is stored as -1 but returned
	/// as 0, and a later IncrementListLevel brings it back to 0.
	/// </summary>
	public Int32 DecrementListLevel(String listName) {
		listName = listName ?? DefaultListName;
		Int32 level = levels.TryGetValue(listName, out Int32 current) ? (current - 1) : 0;
		levels[listName] = level;
		return ClampLevel(level);
	}

	public ListFormat CreateListFormat(String listName) {
		return new ListFormat { Style = GetListStyle(), ListLevelNumber = GetListLevel(listName) };
	}

	public ListFormat CreateListFormatAt(Int32 level, String listName) {
		return new ListFormat { Style = GetListStyle(), ListLevelNumber = SetListLevel(level, listName) };
	}

	/// <summary>
	/// An unknown list starts at 0, not 1. A stored 10 becomes 11 and is returned as 10.
	/// </summary>
	public Int32 IncrementListLevel(String listName) {
		listName = listName ?? DefaultListName;
		Int32 level = levels.TryGetValue(listName, out Int32 current) ? (current + 1) : 0;
		levels[listName] = level;
		return ClampLevel(level);
	}

	/// <summary>
	/// Counters start at 0 per list and level. The first call at a level returns 0, the next 1, and
	/// so on. Changing level switches to that level's own counter without resetting the others.
	/// </summary>
	public Int32 NextListItemNumber(String listName) {
		listName = listName ?? DefaultListName;
		if (!itemNumbers.TryGetValue(listName, out Dictionary<Int32, Int32> numbers)) {
			itemNumbers[listName] = numbers = new Dictionary<Int32, Int32>();
		}
		Int32 level = GetListLevel(listName);
		if (!numbers.TryGetValue(level, out Int32 number)) {
			number = -1;
		}
		return numbers[level] = number + 1;
	}

	/// <summary>
	/// The level argument is ignored. The clamped current level minus one, never below 0, is stored
	/// and returned; a stored 12 therefore becomes 9.
	/// </summary>
	public Int32 TrimListLevel(Int32 level, String listName) {
		listName = listName ?? DefaultListName;
		Int32 trimmed = Math.Max(0, GetListLevel(listName) - 1);
		levels[listName] = trimmed;
		return trimmed;
	}

	/// <summary>
	/// Does nothing for a null name, for the name of the story already current, or for a name not
	/// in the stories table. Otherwise it makes that story current and appends a fresh document
	/// section that the story receives through bodw.
	/// </summary>
	public void BeginStory(String name) {
		if (name == null) {
			return;
		}

		if (name == GetCurrentSectionInfo()?.bods()) {
			return;
		}

		if (GetStories().TryGetValue(name, out TableBuilder2 story)) {
			SetCurrentSectionInfo(story);

			Section section = new Section(GetDocument());
			story.bodw(section);
			GetDocument().Sections.Add(section);
		}
	}

	/// <summary>
	/// Looks in loadedImages first, then reads the named entry from the entry provider into a
	/// memory stream. It returns false when the entry is missing or its picture type cannot be
	/// determined.
	/// </summary>
	public Boolean TryLoadImage(String name, out Content content) {
		if (loadedImages.TryGetValue(name, out content)) {
			return true;
		}

		MemoryStream stream = new MemoryStream();
		PictureContentType contentType = PictureContentType.Unknown;

		if (!GetEntryProvider().GetItems().abtf(hww.btjx(name), out StreamSource source)) {
			return false;
		}

		// The copy is rewound so that both the content sniffing and the Content built below start
		// reading at the first byte.
		source.GetStream().CopyTo(stream);
		stream.Position = 0L;

		// Type detection tries, in order, a MIME type recorded for this name, then the name
		// itself, then the stream's bytes. Each later step runs only while the type is still
		// Unknown.
		if (GetImageContentTypes().TryGetValue(name, out String mimeType)) {
			contentType = ContentTypeMapper.aroa(mimeType);
		}

		if (contentType == PictureContentType.Unknown && ContentTypeMapper.arof(name, out PictureContentType byName)) {
			contentType = byName;
		}

		if (contentType == PictureContentType.Unknown && ContentTypeMapper.aroe(stream, out PictureFormat format)) {
			contentType = ContentTypeMapper.arnv(format);
		}

		if (contentType == PictureContentType.Unknown) {
			return false;
		}

		content = new Content(ContentTypeMapper.arnw(contentType), stream);
		return true;
	}
}

/// <summary>
/// Compares and hashes a font's style, weight and stretch as one value. Its vector form lets font
/// matching measure how close two keys are.
/// </summary>
internal readonly struct FontKey2 : IEquatable<FontKey2>, IComparable<FontKey2> {
	/// <summary>
	/// Default value with all three components at their defaults; IsEmpty compares against it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly FontKey2 Empty;

	//font-style
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStyle2 style;

	//font-weight
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontWeight weight;

	//font-stretch
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontStretch stretch;

	internal FontKey2(FontStyle2 style, FontWeight weight, FontStretch stretch) {
		this.style = style;
		this.weight = weight;
		this.stretch = stretch;
	}

	public FontStyle2 GetStyle() {
		return style;
	}

	public FontWeight GetWeight() {
		return weight;
	}

	public FontStretch GetStretch() {
		return stretch;
	}

	public Boolean IsEmpty() {
		return Equals(Empty);
	}

	internal FontKeyVector ToVector() {
		return new FontKeyVector(this);
	}

	/// <summary>
	/// Asks for bold simulation when the weight value is above 150, and italic whenever the style
	/// value is nonzero.
	/// </summary>
	internal FontSimulation GetSimulations() {
		FontSimulation result = FontSimulation.None;
		if (GetWeight().tvf > 150) {
			result |= FontSimulation.BoldSimulation;
		}
		if (GetStyle().bsag != 0) {
			result |= FontSimulation.ItalicSimulation;
		}
		return result;
	}

	/// <summary>
	/// Maps the simulation flags back to italic or normal style and bold or normal weight. Stretch
	/// is always normal.
	/// </summary>
	internal static FontKey2 FromSimulations(FontSimulation simulations) {
		return new FontKey2(
			(simulations & FontSimulation.ItalicSimulation) != FontSimulation.None ? GemBox.Drawing.FontStyles.Italic : GemBox.Drawing.FontStyles.Normal,
			(simulations & FontSimulation.BoldSimulation) != FontSimulation.None ? GemBox.Drawing.FontWeights.Bold : GemBox.Drawing.FontWeights.Normal,
			GemBox.Drawing.FontStretches.Normal);
	}

	/* ----- INTERFACE IMPLEMENTATIONS ----- */

	public Int32 CompareTo(FontKey2 other) {
		// Orders by stretch first, then style, then weight, each by plain integer difference; the
		// first nonzero difference decides.
		Int32 difference = GetStretch().aibf - other.GetStretch().aibf;
		if (difference != 0) {
			return difference;
		}
		difference = GetStyle().bsag - other.GetStyle().bsag;
		if (difference != 0) {
			return difference;
		}
		return GetWeight().tvf - other.GetWeight().tvf;
	}

	public bool Equals(FontKey2 other) {
		return GetStyle() == other.GetStyle()
			&& GetWeight() == other.GetWeight()
			&& GetStretch() == other.GetStretch();
	}

	public override bool Equals(object obj) {
		return obj is FontKey2 && Equals((FontKey2)obj);
	}

	public override int GetHashCode() {
		return HashMath.HashMod(HashCombine(0));
	}

	/// <summary>
	/// Folds style, weight and stretch into the seed in that fixed order, multiplying by 101 before
	/// each addition. GetHashCode starts from 0 and applies HashMod to the result.
	/// </summary>
	internal Int32 HashCombine(Int32 hash) {
		hash = HashMath.MultiplyBy101(hash) + GetStyle().GetHashCode();
		hash = HashMath.MultiplyBy101(hash) + GetWeight().GetHashCode();
		hash = HashMath.MultiplyBy101(hash) + GetStretch().GetHashCode();
		return hash;
	}

	public override String ToString() {
		return String.Format(null, ResourceStrings.GetString(-1865027365), GetStyle(), GetWeight(), GetStretch());
	}

	/* ----- NESTED TYPES ----- */

	internal readonly struct FontKeyVector : IFormattable, IEquatable<FontKeyVector> {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Double stretchAxis;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Double styleAxis;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Double weightAxis;

		/// <summary>
		/// Scales each component so distances are comparable across axes: stretch × 11, style × 7,
		/// weight × 0.05. For example, weight 400 becomes 20 and stretch 5 becomes 55.
		/// </summary>
		internal FontKeyVector(FontKey2 key)
			: this(
				  key.GetStretch().aibf * 11.0,
				  key.GetStyle().bsag * 7.0,
				  key.GetWeight().tvf * 0.05) { }

		private FontKeyVector(Double stretchAxis, Double styleAxis, Double weightAxis) {
			this.stretchAxis = stretchAxis;
			this.styleAxis = styleAxis;
			this.weightAxis = weightAxis;
		}

		internal Double LengthSquared() {
			return stretchAxis * stretchAxis + styleAxis * styleAxis + weightAxis * weightAxis;
		}

		/// <summary>
		/// Returns true when this vector should rank before other as a match for target. The closer
		/// one by squared distance wins. On a tie, the larger dot product with target wins, then
		/// the larger stretch, style and weight axes in turn. Identical vectors give false.
		/// </summary>
		internal bool IsLessThan(FontKeyVector other, FontKeyVector target) {
			double difference = (this - target).LengthSquared() - (other - target).LengthSquared();
			if (difference < 0.0) {
				return true;
			}
			if (difference > 0.0) {
				return false;
			}
			// Example of the tie-break: with target weight axis 20, equal other axes and
			// candidates at 15 and 25, both distances are 25. The dot products then differ by (15
			// − 25) × 20 = −200, so the heavier candidate ranks first.
			difference = this * target - other * target;
			if (difference > 0.0) {
				return true;
			}
			if (difference < 0.0) {
				return false;
			}
			difference = stretchAxis - other.stretchAxis;
			if (difference > 0.0) {
				return true;
			}
			if (difference < 0.0) {
				return false;
			}
			difference = styleAxis - other.styleAxis;
			if (difference > 0.0) {
				return true;
			}
			if (difference < 0.0) {
				return false;
			}
			difference = weightAxis - other.weightAxis;
			if (difference > 0.0) {
				return true;
			}
			return false;
		}

		/* ----- INTERFACE IMPLEMENTATIONS ----- */

		public bool Equals(FontKeyVector other) {
			return stretchAxis == other.stretchAxis && styleAxis == other.styleAxis && weightAxis == other.weightAxis;
		}

		public override bool Equals(object obj) {
			return obj is FontKeyVector && Equals((FontKeyVector)obj);
		}

		public override int GetHashCode() {
			return stretchAxis.GetHashCode() ^ styleAxis.GetHashCode() ^ weightAxis.GetHashCode();
		}

		public override String ToString() {
			return FormatCore(null, null);
		}

		/// <summary>
		/// Uses a comma between values unless the culture's decimal separator starts with a comma,
		/// in which case it switches to a semicolon so the numbers stay unambiguous. The same
		/// format string is applied to all three axes.
		/// </summary>
		private String FormatCore(String format, IFormatProvider provider) {
			Char separator = ',';
			NumberFormatInfo instance = NumberFormatInfo.GetInstance(provider);
			if (instance.NumberDecimalSeparator.Length > 0 && separator == instance.NumberDecimalSeparator[0]) {
				separator = ';';
			}
			return String.Format(provider, ResourceStrings.GetString(-1865027343) + format + ResourceStrings.GetString(-1865027353) + format + ResourceStrings.GetString(-1865027351) + format + ResourceStrings.GetString(-1865225910), separator, stretchAxis, styleAxis, weightAxis);
		}

		/* ----- OPERATORS ----- */

		public static FontKeyVector operator -(FontKeyVector left, FontKeyVector right) {
			return new FontKeyVector(left.stretchAxis - right.stretchAxis, left.styleAxis - right.styleAxis, left.weightAxis - right.weightAxis);
		}

		public static Double operator *(FontKeyVector left, FontKeyVector right) {
			return left.stretchAxis * right.stretchAxis + left.styleAxis * right.styleAxis + left.weightAxis * right.weightAxis;
		}

		public static bool operator ==(FontKeyVector left, FontKeyVector right) {
			return left.stretchAxis == right.stretchAxis && left.styleAxis == right.styleAxis && left.weightAxis == right.weightAxis;
		}

		public static bool operator !=(FontKeyVector left, FontKeyVector right) {
			return left.stretchAxis != right.stretchAxis || left.styleAxis != right.styleAxis || left.weightAxis != right.weightAxis;
		}

		String IFormattable.ToString(String format, IFormatProvider provider) {
			return FormatCore(format, provider);
		}
	}
}

/// <summary>
/// Base for measuring laid-out text through a concrete backend. The subclass measures one line at a
/// time in MeasureGlyph, and Measure adds those lines up into a block size.
/// </summary>
internal abstract class TextMeasurer : TextMeasurer2 {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Boolean enabled;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextLayoutBuilder glyphCache = new TextLayoutBuilder();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly hpf metricsCache = new hpf();

	abstract public TextFormattingMode GetMode();

	abstract public TextLine MeasureGlyph(LayoutSettings3 settings, Int32 start, Double width, Paginator paginator);

	protected TextMeasurer() { }

	/// <summary>
	/// Maps each mode to a concrete measurer; both WPF modes and any unlisted mode throw
	/// NotSupportedException. The HarfBuzz branch calls hyq.btsk() before creating its measurer.
	/// </summary>
	public static TextMeasurer Create(TextFormattingMode mode, object state, double scale) {
		switch (mode) {
			case TextFormattingMode.Default:
				return new bny();
			case TextFormattingMode.WPF: throw new NotSupportedException(ResourceStrings.GetString(-1865150858));
			case TextFormattingMode.WPFDisplay: throw new NotSupportedException(ResourceStrings.GetString(-1865150858));
			case TextFormattingMode.HarfBuzz:
				hyq.btsk();
				return new gca();
			case TextFormattingMode.ImageSharp:
				return new fmz();
			default: throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Never throws for a mode. HarfBuzz is returned only when hyq.btsj() is true; otherwise the
	/// general rule applies: HarfBuzz if available, else the ImageSharp measurer.
	/// </summary>
	public static TextMeasurer CreateFallback(object state, bool flag, double scale, TextFormattingMode mode) {
		switch (mode) {
			case TextFormattingMode.HarfBuzz:
				if (hyq.btsj()) {
					return new gca();
				}
				break;
			case TextFormattingMode.ImageSharp:
				return new fmz();
		}

		if (hyq.btsj()) {
			return new gca();
		}
		return new fmz();
	}

	protected TextLayoutBuilder GetGlyphCache() {
		return glyphCache;
	}

	protected hpf GetMetricsCache() {
		return metricsCache;
	}

	public Boolean IsEnabled() {
		return enabled;
	}

	public void SetEnabled(Boolean value) {
		enabled = value;
	}

	public sealed override SizeD Measure(LayoutSettings3 settings, Int32 start, Double width, Paginator paginator) {
		double maxWidth = 0.0;
		double totalHeight = 0.0;
		for (Int32 index = start; index < settings.bjmh().Length; ) {
			TextLine line = MeasureGlyph(settings, index, width, paginator);
			double lineWidth = line.Width();
			if (lineWidth > maxWidth) {
				maxWidth = lineWidth;
			}
			totalHeight += line.Height();
			// Each measured line must cover at least one character; a zero length would leave the
			// index unchanged and the loop would never end.
			index += line.Length();
		}
		return new SizeD(maxWidth, totalHeight);
	}

	internal virtual Bounds CreateRenderer(TextRun4 run) {
		return run.LayoutAt(default, dmy.aqzs);
	}
}

/// <summary>
/// A record whose kind must be one of two allowed values, 33 or 34, checked through the validator
/// passed to the base. Its body is a single reserved 32-bit value.
/// </summary>
internal sealed class ChunkHeader3 : RecordBase<ChunkHeader3> {
	public ChunkHeader3() : base(allowedKinds) { }

	private static readonly Validator<System.UInt16>.ListMembershipValidator allowedKinds = new Validator<System.UInt16>.ListMembershipValidator(ResourceStrings.GetString(-1865392058), new System.UInt16[] { 33, 34 });

	private static readonly Validator<System.UInt32>.EqualityValidator reservedValue = new Validator<System.UInt32>.EqualityValidator(ResourceStrings.GetString(-1864748925), 0);

	/// <summary>
	/// Sets the kind to the second allowed value, 34.
	/// </summary>
	public static ChunkHeader3 CreateSecond() {
		ChunkHeader3 result = new ChunkHeader3();
		result.__n013a075e5ad1088c0bf3cd33(allowedKinds.GetAllowed()[1]);
		return result;
	}

	/// <summary>
	/// Copies only the kind into a fresh header; the body needs no copying because WriteBody always
	/// writes the same value.
	/// </summary>
	public override ChunkHeader3 Clone() {
		ChunkHeader3 result = new ChunkHeader3();
		result.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());
		return result;
	}

	/// <summary>
	/// Always writes the reserved validator's value, 0, whatever the header holds.
	/// </summary>
	protected override void WriteBody(PaddedStringWriter writer) {
		writer.Write(reservedValue.GetValue());
	}
}
