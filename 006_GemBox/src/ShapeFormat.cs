/*
 * Holds the formatting of one drawing shape as plain fields behind get/set pairs and a few
 * properties, with defaults for alpha, border, line, fill, size, position and fonts set when an
 * instance is constructed. Only SetShapeTypeId has extra logic: it stores a numeric shape type
 * and, when the static table knows that number, also replaces the geometry. SetGeometry alone
 * never touches the id, so the two values can disagree. No setter validates or copies its
 * argument, so lists and objects passed in stay shared with the caller. Clone builds on
 * CloneShallow and then gives the copy its own keyword, effect and outline objects.
 */
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;

internal sealed class ShapeFormat
{
	/// <summary>
	/// Null until SetShapeTypeId runs. It keeps whatever number was given, even one the table has
	/// no entry for, so it need not match geometry.
	/// </summary>
	private int? shapeTypeId;
	/// <summary>
	/// Starts at the enum's default value. SetGeometry changes it directly, and SetShapeTypeId
	/// changes it for a known id.
	/// </summary>
	private GemBox.Document.Drawing.ShapeType geometry;
	private string name;
	private string description;
	/// <summary>
	/// Defaults to 255, the top of the byte range. The class keeps it apart from the nullable
	/// opacity field and never derives one from the other.
	/// </summary>
	private byte alpha = 255;
	/// <summary>
	/// The default font name is looked up in the resource string table once per construction;
	/// clones made by CloneShallow copy the stored value instead of looking it up again.
	/// </summary>
	private string fontName = ResourceStrings.GetString(-1865193199);
	/// <summary>
	/// A new instance has a border by default: bordered is true, and the line is black and 0.75
	/// wide.
	/// </summary>
	private bool bordered = true;
	private Color lineColor = Color.Black;
	private double lineWidth = 0.75;
	/// <summary>
	/// Nullable flags such as this one, autoFit, wrapText and allowOverlap start as null, which
	/// stays distinct from false; nothing in this class turns null into a default.
	/// </summary>
	private bool? locked;
	private Color fillColor = Color.White;
	private string alternateText;
	private string symbolFont = ResourceStrings.GetString(-1865013075);
	private string caption;
	private string hyperlink;
	private string tooltip;
	private string label;
	/// <summary>
	/// Size defaults to 1000 by 1000 and position to 0, 0. Their setters replace each as a whole
	/// value.
	/// </summary>
	private DrawingSize size = new DrawingSize(1000L, 1000L);
	private DrawingOffset position = new DrawingOffset(0L, 0L);
	private string tag;
	private Layout textLayout;
	private TextOptions outline;
	private PenSettings fill;
	/// <summary>
	/// Effects and keywords start as null. Clone copies them only when they are set, so a null list
	/// stays null in the copy.
	/// </summary>
	private IList<ListFormatOptions> effects;
	private IList<string> keywords;
	private bool? autoFit;
	private bool shadowed;
	private bool flipped;
	private bool? wrapText;
	private TextDirection textFlow;
	private Padding? insetMargins;
	private VerticalAlignment? anchor;
	private bool? allowOverlap;
	private string url;
	private double? opacity;

	/// <summary>
	/// Maps numeric shape type ids to geometries for SetShapeTypeId. Several ids share one
	/// geometry: 13 and 14 both give RightArrow, 136 to 175 give TextPath, and a number of ids fall
	/// back to Rectangle. Ids 24 to 31, 100, 157, 201, anything below 1 and anything above 202 have
	/// no entry, so they leave the geometry as it was.
	/// </summary>
	private static readonly Dictionary<int, GemBox.Document.Drawing.ShapeType> shapeTypeDictionary = new Dictionary<int, GemBox.Document.Drawing.ShapeType>()
	{
		[1] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[2] = GemBox.Document.Drawing.ShapeType.RoundedRectangle,
		[3] = GemBox.Document.Drawing.ShapeType.Oval,
		[4] = GemBox.Document.Drawing.ShapeType.Diamond,
		[5] = GemBox.Document.Drawing.ShapeType.IsoscelesTriangle,
		[6] = GemBox.Document.Drawing.ShapeType.RightTriangle,
		[7] = GemBox.Document.Drawing.ShapeType.Parallelogram,
		[8] = GemBox.Document.Drawing.ShapeType.Trapezoid,
		[9] = GemBox.Document.Drawing.ShapeType.Hexagon,
		[10] = GemBox.Document.Drawing.ShapeType.Octagon,
		[11] = GemBox.Document.Drawing.ShapeType.Plus,
		[12] = GemBox.Document.Drawing.ShapeType.Star5Point,
		[13] = GemBox.Document.Drawing.ShapeType.RightArrow,
		[14] = GemBox.Document.Drawing.ShapeType.RightArrow,
		[15] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[16] = GemBox.Document.Drawing.ShapeType.Cube,
		[17] = GemBox.Document.Drawing.ShapeType.DoubleWave,
		[18] = GemBox.Document.Drawing.ShapeType.Star16Point,
		[19] = GemBox.Document.Drawing.ShapeType.Arc,
		[20] = GemBox.Document.Drawing.ShapeType.Line,
		[21] = GemBox.Document.Drawing.ShapeType.Plaque,
		[22] = GemBox.Document.Drawing.ShapeType.Can,
		[23] = GemBox.Document.Drawing.ShapeType.Donut,
		[32] = GemBox.Document.Drawing.ShapeType.StraightConnector,
		[33] = GemBox.Document.Drawing.ShapeType.ElbowConnector2,
		[34] = GemBox.Document.Drawing.ShapeType.ElbowConnector,
		[35] = GemBox.Document.Drawing.ShapeType.ElbowConnector4,
		[36] = GemBox.Document.Drawing.ShapeType.ElbowConnector5,
		[37] = GemBox.Document.Drawing.ShapeType.CurvedConnector2,
		[38] = GemBox.Document.Drawing.ShapeType.CurvedConnector4,
		[39] = GemBox.Document.Drawing.ShapeType.CurvedConnector4,
		[40] = GemBox.Document.Drawing.ShapeType.CurvedConnector4,
		[41] = GemBox.Document.Drawing.ShapeType.LineCallout1NoBorder,
		[42] = GemBox.Document.Drawing.ShapeType.LineCallout2NoBorder,
		[43] = GemBox.Document.Drawing.ShapeType.LineCallout3NoBorder,
		[44] = GemBox.Document.Drawing.ShapeType.LineCallout1AccentBar,
		[45] = GemBox.Document.Drawing.ShapeType.LineCallout2AccentBar,
		[46] = GemBox.Document.Drawing.ShapeType.LineCallout3AccentBar,
		[47] = GemBox.Document.Drawing.ShapeType.LineCallout1,
		[48] = GemBox.Document.Drawing.ShapeType.LineCallout2,
		[49] = GemBox.Document.Drawing.ShapeType.LineCallout3,
		[50] = GemBox.Document.Drawing.ShapeType.LineCallout1BorderAndAccentBar,
		[51] = GemBox.Document.Drawing.ShapeType.LineCallout2BorderAndAccentBar,
		[52] = GemBox.Document.Drawing.ShapeType.LineCallout3BorderAndAccentBar,
		[53] = GemBox.Document.Drawing.ShapeType.DownRibbon,
		[54] = GemBox.Document.Drawing.ShapeType.UpRibbon,
		[55] = GemBox.Document.Drawing.ShapeType.Chevron,
		[56] = GemBox.Document.Drawing.ShapeType.Pentagon,
		[57] = GemBox.Document.Drawing.ShapeType.NoSymbol,
		[58] = GemBox.Document.Drawing.ShapeType.Star8Point,
		[59] = GemBox.Document.Drawing.ShapeType.Star16Point,
		[60] = GemBox.Document.Drawing.ShapeType.Star32Point,
		[61] = GemBox.Document.Drawing.ShapeType.RectangularCallout,
		[62] = GemBox.Document.Drawing.ShapeType.RoundedRectangularCallout,
		[63] = GemBox.Document.Drawing.ShapeType.OvalCallout,
		[64] = GemBox.Document.Drawing.ShapeType.Wave,
		[65] = GemBox.Document.Drawing.ShapeType.FoldedCorner,
		[66] = GemBox.Document.Drawing.ShapeType.LeftArrow,
		[67] = GemBox.Document.Drawing.ShapeType.DownArrow,
		[68] = GemBox.Document.Drawing.ShapeType.UpArrow,
		[69] = GemBox.Document.Drawing.ShapeType.LeftRightArrow,
		[70] = GemBox.Document.Drawing.ShapeType.UpDownArrow,
		[71] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[72] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[73] = GemBox.Document.Drawing.ShapeType.LightningBolt,
		[74] = GemBox.Document.Drawing.ShapeType.Heart,
		[75] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[76] = GemBox.Document.Drawing.ShapeType.QuadArrow,
		[77] = GemBox.Document.Drawing.ShapeType.LeftArrowCallout,
		[78] = GemBox.Document.Drawing.ShapeType.RightArrowCallout,
		[79] = GemBox.Document.Drawing.ShapeType.UpArrowCallout,
		[80] = GemBox.Document.Drawing.ShapeType.DownArrowCallout,
		[81] = GemBox.Document.Drawing.ShapeType.LeftRightArrowCallout,
		[82] = GemBox.Document.Drawing.ShapeType.UpDownArrowCallout,
		[83] = GemBox.Document.Drawing.ShapeType.QuadArrowCallout,
		[84] = GemBox.Document.Drawing.ShapeType.Bevel,
		[85] = GemBox.Document.Drawing.ShapeType.LeftBracket,
		[86] = GemBox.Document.Drawing.ShapeType.RightBracket,
		[87] = GemBox.Document.Drawing.ShapeType.LeftBrace,
		[88] = GemBox.Document.Drawing.ShapeType.RightBrace,
		[89] = GemBox.Document.Drawing.ShapeType.LeftUpArrow,
		[90] = GemBox.Document.Drawing.ShapeType.BentUpArrow,
		[91] = GemBox.Document.Drawing.ShapeType.BentArrow,
		[92] = GemBox.Document.Drawing.ShapeType.Star24Point,
		[93] = GemBox.Document.Drawing.ShapeType.StripedRightArrow,
		[94] = GemBox.Document.Drawing.ShapeType.NotchedRightArrow,
		[95] = GemBox.Document.Drawing.ShapeType.BlockArc,
		[96] = GemBox.Document.Drawing.ShapeType.SmileyFace,
		[97] = GemBox.Document.Drawing.ShapeType.VerticalScroll,
		[98] = GemBox.Document.Drawing.ShapeType.HorizontalScroll,
		[99] = GemBox.Document.Drawing.ShapeType.CircularArrow,
		[101] = GemBox.Document.Drawing.ShapeType.UTurnArrow,
		[102] = GemBox.Document.Drawing.ShapeType.CurvedRightArrow,
		[103] = GemBox.Document.Drawing.ShapeType.CurvedLeftArrow,
		[104] = GemBox.Document.Drawing.ShapeType.CurvedUpArrow,
		[105] = GemBox.Document.Drawing.ShapeType.CurvedDownArrow,
		[106] = GemBox.Document.Drawing.ShapeType.CloudCallout,
		[107] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[108] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[109] = GemBox.Document.Drawing.ShapeType.FlowchartProcess,
		[110] = GemBox.Document.Drawing.ShapeType.FlowchartDecision,
		[111] = GemBox.Document.Drawing.ShapeType.Rectangle,
		[112] = GemBox.Document.Drawing.ShapeType.FlowchartPredefinedProcess,
		[113] = GemBox.Document.Drawing.ShapeType.FlowchartInternalStorage,
		[114] = GemBox.Document.Drawing.ShapeType.FlowchartDocument,
		[115] = GemBox.Document.Drawing.ShapeType.FlowchartMultidocument,
		[116] = GemBox.Document.Drawing.ShapeType.FlowchartTerminator,
		[117] = GemBox.Document.Drawing.ShapeType.FlowchartPreparation,
		[118] = GemBox.Document.Drawing.ShapeType.FlowchartManualInput,
		[119] = GemBox.Document.Drawing.ShapeType.FlowchartManualOperation,
		[120] = GemBox.Document.Drawing.ShapeType.FlowchartConnector,
		[121] = GemBox.Document.Drawing.ShapeType.FlowchartPunchedTape,
		[122] = GemBox.Document.Drawing.ShapeType.FlowchartPunchedTape,
		[123] = GemBox.Document.Drawing.ShapeType.FlowchartSummingJunction,
		[124] = GemBox.Document.Drawing.ShapeType.FlowchartOr,
		[125] = GemBox.Document.Drawing.ShapeType.FlowchartCollate,
		[126] = GemBox.Document.Drawing.ShapeType.FlowchartSort,
		[127] = GemBox.Document.Drawing.ShapeType.FlowchartExtract,
		[128] = GemBox.Document.Drawing.ShapeType.FlowchartMerge,
		[129] = GemBox.Document.Drawing.ShapeType.FlowchartStoredData,
		[130] = GemBox.Document.Drawing.ShapeType.FlowchartDirectAccessStorage,
		[131] = GemBox.Document.Drawing.ShapeType.FlowchartDelay,
		[132] = GemBox.Document.Drawing.ShapeType.FlowchartSequentialAccessStorage,
		[133] = GemBox.Document.Drawing.ShapeType.FlowchartMagneticDisk,
		[134] = GemBox.Document.Drawing.ShapeType.FlowchartDisplay,
		[135] = GemBox.Document.Drawing.ShapeType.FlowchartDelay,
		[136] = GemBox.Document.Drawing.ShapeType.TextPath,
		[137] = GemBox.Document.Drawing.ShapeType.TextPath,
		[138] = GemBox.Document.Drawing.ShapeType.TextPath,
		[139] = GemBox.Document.Drawing.ShapeType.TextPath,
		[140] = GemBox.Document.Drawing.ShapeType.TextPath,
		[141] = GemBox.Document.Drawing.ShapeType.TextPath,
		[142] = GemBox.Document.Drawing.ShapeType.TextPath,
		[143] = GemBox.Document.Drawing.ShapeType.TextPath,
		[144] = GemBox.Document.Drawing.ShapeType.TextPath,
		[145] = GemBox.Document.Drawing.ShapeType.TextPath,
		[146] = GemBox.Document.Drawing.ShapeType.TextPath,
		[147] = GemBox.Document.Drawing.ShapeType.TextPath,
		[148] = GemBox.Document.Drawing.ShapeType.TextPath,
		[149] = GemBox.Document.Drawing.ShapeType.TextPath,
		[150] = GemBox.Document.Drawing.ShapeType.TextPath,
		[151] = GemBox.Document.Drawing.ShapeType.TextPath,
		[152] = GemBox.Document.Drawing.ShapeType.TextPath,
		[153] = GemBox.Document.Drawing.ShapeType.TextPath,
		[154] = GemBox.Document.Drawing.ShapeType.TextPath,
		[155] = GemBox.Document.Drawing.ShapeType.TextPath,
		[156] = GemBox.Document.Drawing.ShapeType.TextPath,
		[158] = GemBox.Document.Drawing.ShapeType.TextPath,
		[159] = GemBox.Document.Drawing.ShapeType.TextPath,
		[160] = GemBox.Document.Drawing.ShapeType.TextPath,
		[161] = GemBox.Document.Drawing.ShapeType.TextPath,
		[162] = GemBox.Document.Drawing.ShapeType.TextPath,
		[163] = GemBox.Document.Drawing.ShapeType.TextPath,
		[164] = GemBox.Document.Drawing.ShapeType.TextPath,
		[165] = GemBox.Document.Drawing.ShapeType.TextPath,
		[166] = GemBox.Document.Drawing.ShapeType.TextPath,
		[167] = GemBox.Document.Drawing.ShapeType.TextPath,
		[168] = GemBox.Document.Drawing.ShapeType.TextPath,
		[169] = GemBox.Document.Drawing.ShapeType.TextPath,
		[170] = GemBox.Document.Drawing.ShapeType.TextPath,
		[171] = GemBox.Document.Drawing.ShapeType.TextPath,
		[172] = GemBox.Document.Drawing.ShapeType.TextPath,
		[173] = GemBox.Document.Drawing.ShapeType.TextPath,
		[174] = GemBox.Document.Drawing.ShapeType.TextPath,
		[175] = GemBox.Document.Drawing.ShapeType.TextPath,
		[176] = GemBox.Document.Drawing.ShapeType.FlowchartAlternateProcess,
		[177] = GemBox.Document.Drawing.ShapeType.FlowchartOffPageConnector,
		[178] = GemBox.Document.Drawing.ShapeType.LineCallout2NoBorder,
		[179] = GemBox.Document.Drawing.ShapeType.LineCallout2AccentBar,
		[180] = GemBox.Document.Drawing.ShapeType.LineCallout2,
		[181] = GemBox.Document.Drawing.ShapeType.LineCallout2BorderAndAccentBar,
		[182] = GemBox.Document.Drawing.ShapeType.LeftRightUpArrow,
		[183] = GemBox.Document.Drawing.ShapeType.Sun,
		[184] = GemBox.Document.Drawing.ShapeType.Moon,
		[185] = GemBox.Document.Drawing.ShapeType.DoubleBracket,
		[186] = GemBox.Document.Drawing.ShapeType.DoubleBrace,
		[187] = GemBox.Document.Drawing.ShapeType.Star4Point,
		[188] = GemBox.Document.Drawing.ShapeType.DoubleWave,
		[189] = GemBox.Document.Drawing.ShapeType.ActionButtonCustom,
		[190] = GemBox.Document.Drawing.ShapeType.ActionButtonHome,
		[191] = GemBox.Document.Drawing.ShapeType.ActionButtonHelp,
		[192] = GemBox.Document.Drawing.ShapeType.ActionButtonInformation,
		[193] = GemBox.Document.Drawing.ShapeType.ActionButtonForwardOrNext,
		[194] = GemBox.Document.Drawing.ShapeType.ActionButtonBackOrPrevious,
		[195] = GemBox.Document.Drawing.ShapeType.ActionButtonEnd,
		[196] = GemBox.Document.Drawing.ShapeType.ActionButtonBeginning,
		[197] = GemBox.Document.Drawing.ShapeType.ActionButtonReturn,
		[198] = GemBox.Document.Drawing.ShapeType.ActionButtonDocument,
		[199] = GemBox.Document.Drawing.ShapeType.ActionButtonSound,
		[200] = GemBox.Document.Drawing.ShapeType.ActionButtonMovie,
		[202] = GemBox.Document.Drawing.ShapeType.Rectangle,
	};

	/// <summary>
	/// Returns the enum default until SetGeometry runs or SetShapeTypeId receives a known id.
	/// </summary>
	public GemBox.Document.Drawing.ShapeType GetGeometry() => this.geometry;
	public void SetGeometry(GemBox.Document.Drawing.ShapeType value) => this.geometry = value;

	public string GetName() => this.name;
	public void SetName(string value) => this.name = value;

	public string GetDescription() => this.description;
	public void SetDescription(string value) => this.description = value;

	public byte GetAlpha() => this.alpha;
	public void SetAlpha(byte value) => this.alpha = value;

	/// <summary>
	/// Font name, symbol font, text layout, outline, effects and keywords are exposed as properties
	/// rather than get/set pairs; Clone replaces the Keywords, Effects and Outline properties.
	/// </summary>
	public string FontName
	{
		get => this.fontName;
		set => this.fontName = value;
	}

	public bool GetBordered() => this.bordered;
	public void SetBordered(bool value) => this.bordered = value;

	public Color GetLineColor() => this.lineColor;
	public void SetLineColor(Color value) => this.lineColor = value;

	public double GetLineWidth() => this.lineWidth;
	public void SetLineWidth(double value) => this.lineWidth = value;

	public bool? GetLocked() => this.locked;
	public void SetLocked(bool? value) => this.locked = value;

	public Color GetFillColor() => this.fillColor;
	public void SetFillColor(Color value) => this.fillColor = value;

	public int? GetShapeTypeId()
	{
		return this.shapeTypeId;
	}

	/// <summary>
	/// Stores the id first and then looks it up. Known ids also set the geometry, so 14 gives
	/// RightArrow and 202 gives Rectangle. Null or an unknown id still replaces the stored id but
	/// leaves the geometry alone. After SetShapeTypeId(3) then SetShapeTypeId(24), GetShapeTypeId
	/// returns 24 while GetGeometry still returns Oval.
	/// </summary>
	public void SetShapeTypeId(int? value)
	{
		this.shapeTypeId = value;

		// value.Value is read only after HasValue is checked, so null skips the lookup instead of
		// throwing InvalidOperationException.
		if (value.HasValue && ShapeFormat.shapeTypeDictionary.TryGetValue(value.Value, out GemBox.Document.Drawing.ShapeType shapeType))
			this.SetGeometry(shapeType);
	}

	public string GetAlternateText() => this.alternateText;
	public void SetAlternateText(string value) => this.alternateText = value;

	public string SymbolFont
	{
		get => this.symbolFont;
		set => this.symbolFont = value;
	}

	public string GetCaption() => this.caption;
	public void SetCaption(string value) => this.caption = value;

	public string GetHyperlink() => this.hyperlink;
	public void SetHyperlink(string value) => this.hyperlink = value;

	public string GetTooltip() => this.tooltip;
	public void SetTooltip(string value) => this.tooltip = value;

	public string GetLabel() => this.label;
	public void SetLabel(string value) => this.label = value;

	public DrawingSize GetSize() => this.size;
	public void SetSize(DrawingSize value) => this.size = value;

	public DrawingOffset GetPosition() => this.position;
	public void SetPosition(DrawingOffset value) => this.position = value;

	public string GetTag() => this.tag;
	public void SetTag(string value) => this.tag = value;

	public Layout TextLayout
	{
		get => this.textLayout;
		set => this.textLayout = value;
	}

	public TextOptions Outline
	{
		get => this.outline;
		set => this.outline = value;
	}

	/// <summary>
	/// Returns the stored object itself, so if PenSettings is a reference type, changes made
	/// through the result also change this format.
	/// </summary>
	public PenSettings GetFill() => this.fill;
	public void SetFill(PenSettings value) => this.fill = value;

	/// <summary>
	/// The getter hands out the stored list itself, not a copy, so edits through it change this
	/// instance and any shallow clone sharing the same list.
	/// </summary>
	public IList<ListFormatOptions> Effects
	{
		get => this.effects;
		set => this.effects = value;
	}

	public IList<string> Keywords
	{
		get => this.keywords;
		set => this.keywords = value;
	}

	public bool? GetAutoFit()
	{
		return this.autoFit;
	}

	public void SetAutoFit(bool? value) => this.autoFit = value;

	public bool GetShadowed() => this.shadowed;
	public void SetShadowed(bool value) => this.shadowed = value;

	public bool GetFlipped() => this.flipped;
	public void SetFlipped(bool value) => this.flipped = value;

	public bool? GetWrapText()
	{
		return this.wrapText;
	}

	public void SetWrapText(bool? value) => this.wrapText = value;

	public TextDirection GetTextFlow()
	{
		return this.textFlow;
	}

	public void SetTextFlow(TextDirection value)
	{
		this.textFlow = value;
	}

	public Padding? GetInsetMargins() => this.insetMargins;
	public void SetInsetMargins(Padding? value) => this.insetMargins = value;

	public VerticalAlignment? GetAnchor() => this.anchor;
	public void SetAnchor(VerticalAlignment? value) => this.anchor = value;

	public bool? GetAllowOverlap() => this.allowOverlap;
	public void SetAllowOverlap(bool? value) => this.allowOverlap = value;

	public string GetUrl() => this.url;
	public void SetUrl(string value) => this.url = value;

	public double? GetOpacity() => this.opacity;
	public void SetOpacity(double? value) => this.opacity = value;

	/// <summary>
	/// MemberwiseClone copies every field as it stands. Reference-typed members such as the effect
	/// and keyword lists are then the same objects in both instances until Clone replaces them.
	/// </summary>
	internal ShapeFormat CloneShallow()
	{
		return (ShapeFormat)this.MemberwiseClone();
	}

	/// <summary>
	/// The shallow copy comes first so every field already has a value. Then only three members are
	/// replaced: Keywords with a new array of the same strings, Effects with an array of element
	/// clones, and Outline with its own Clone. Other members, such as TextLayout and the fill, stay
	/// exactly as MemberwiseClone copied them.
	/// </summary>
	internal ShapeFormat Clone()
	{
		var clone = this.CloneShallow();
		// ToArray yields a fixed-size array, so adding to or removing from the copy's Keywords
		// through IList throws NotSupportedException; assign a new list to change its length.
		clone.Keywords = this.Keywords?.ToArray();
		// Each effect is cloned on its own, so a null element would make x.Clone() throw
		// NullReferenceException. The result is again a fixed-size array.
		clone.Effects = this.Effects?.Select(x => x.Clone()).ToArray();
		clone.Outline = this.Outline?.Clone();
		return clone;
	}
}
