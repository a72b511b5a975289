/// <summary>
/// Groups the parts of a style block so they can be created with defaults, deep-cloned and written
/// out in a fixed order that ends in two constant values. The parts are colors, theme, number
/// formats, text, fills, borders, cell formats, style names, and the optional formats and views.
/// Theme, Formats and Views may be null and are checked before use. The other parts are used
/// without null checks, so they must be set before Clone or WriteTo.
/// </summary>
internal sealed class DefaultStyleSet : ChunkBase<DefaultStyleSet> {

	/// <summary>
	/// Both constants are written at the end of WriteTo: 43 as a ushort, then 0 as a uint.
	/// </summary>
	private static readonly Constraint<ushort>.EqualsConstraint EndKindConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535150883), 43);
	private static readonly Constraint<uint>.EqualsConstraint ReservedConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150832), 0u);

	private TextValueRecord colors;
	private ThemeRecord theme;
	private LocalizedText3 numberFormats;
	private StringPair text;
	private FillList fills;
	private BorderList borders;
	private CellFormatList cells;
	private StyleNameList names;
	private ChunkHeader formats;
	private ViewList views;

	public DefaultStyleSet() {
	}

	public TextValueRecord GetColors() {
		return this.colors;
	}

	public void SetColors(TextValueRecord value) {
		this.colors = value;
	}

	public ThemeRecord Theme {
		get { return this.theme; }
		set { this.theme = value; }
	}

	public LocalizedText3 GetNumberFormats() {
		return this.numberFormats;
	}

	public void SetNumberFormats(LocalizedText3 value) {
		this.numberFormats = value;
	}

	public StringPair GetText() {
		return this.text;
	}

	public void SetText(StringPair value) {
		this.text = value;
	}

	public FillList GetFills() {
		return this.fills;
	}

	public void SetFills(FillList value) {
		this.fills = value;
	}

	public BorderList GetBorders() {
		return this.borders;
	}

	public void SetBorders(BorderList value) {
		this.borders = value;
	}

	public CellFormatList GetCells() {
		return this.cells;
	}

	public void SetCells(CellFormatList value) {
		this.cells = value;
	}

	public StyleNameList GetNames() {
		return this.names;
	}

	public void SetNames(StyleNameList value) {
		this.names = value;
	}

	public ChunkHeader Formats {
		get { return this.formats; }
		set { this.formats = value; }
	}

	public ViewList Views {
		get { return this.views; }
		set { this.views = value; }
	}

	/// <summary>
	/// Sets every part except Views and Formats, which stay null and are therefore skipped when
	/// written.
	/// </summary>
	public static DefaultStyleSet CreateDefault() {
		var styleSet = new DefaultStyleSet();
		styleSet.SetColors(TextValueRecord.CreateEmpty());
		styleSet.Theme = ThemeRecord.CreateDefault();
		styleSet.SetNumberFormats(LocalizedText3.CreateDefault());
		styleSet.SetText(StringPair.Create());
		styleSet.SetFills(FillList.CreateDefault());
		styleSet.SetBorders(BorderList.CreateDefault());
		styleSet.SetCells(CellFormatList.CreateDefault());
		styleSet.SetNames(StyleNameList.CreateDefault());
		return styleSet;
	}

	/// <summary>
	/// Clones each part through its own Clone or CloneChunk, carrying null optional parts over as
	/// null.
	/// </summary>
	public override DefaultStyleSet Clone() {
		var styleSet = new DefaultStyleSet();
		styleSet.SetColors(this.GetColors().Clone());
		styleSet.Theme = this.Theme?.Clone();
		styleSet.SetNumberFormats(this.GetNumberFormats().Clone());
		styleSet.SetText(this.GetText().Clone());
		styleSet.SetFills(this.GetFills().Clone());
		styleSet.SetBorders(this.GetBorders().Clone());
		styleSet.SetCells(this.GetCells().Clone());
		styleSet.SetNames(this.GetNames().Clone());
		styleSet.Views = this.Views?.Clone();
		styleSet.Formats = this.Formats?.CloneChunk();
		return styleSet;
	}

	/// <summary>
	/// The write order fixes the layout: Formats comes before Views here, and a null optional part
	/// writes nothing at all, not a placeholder.
	/// </summary>
	public override void WriteTo(BinaryStringWriter writer) {
		this.GetColors().WriteTo(writer);
		this.Theme?.WriteTo(writer);
		this.GetNumberFormats().WriteTo(writer);
		this.GetText().WriteTo(writer);
		this.GetFills().WriteTo(writer);
		this.GetBorders().WriteTo(writer);
		this.GetCells().WriteTo(writer);
		this.GetNames().WriteTo(writer);
		this.Formats?.WriteTo(writer);
		this.Views?.WriteTo(writer);
		writer.Write(EndKindConstraint.GetValue());
		writer.Write(ReservedConstraint.GetValue());
	}
}
