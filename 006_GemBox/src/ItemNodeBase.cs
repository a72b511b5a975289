/*
 * Mutable settings record for an item: a required NodeSeed source plus numeric, vector, enum and
 * list options with fixed defaults, each read and written through paired Get/Set methods. The copy
 * constructor rebuilds an instance through the setters, so the source, font-size and scale guards
 * run again on the copied values.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox;

#nullable restore

internal class ItemNodeBase
{
	private NodeSeed source;
	/// <summary>
	/// Defaults: font size 72 and scale 1; line height and baseline start at -1.
	/// </summary>
	private float fontSize = 72;
	private float scale = 1;

	/// <summary>
	/// List settings start as empty arrays rather than null.
	/// </summary>
	private IReadOnlyList<NamedStyle2> runs = Array.Empty<NamedStyle2>();
	private float lineHeight = -1;
	private CornerMode layoutEngine;
	private Vector2 offset = Vector2.Zero;
	private float baseline = -1;
	private ColumnLayout columnLayout;
	/// <summary>
	/// Unlike the other enum fields, which start at their zero value, autoMode starts at Auto.
	/// </summary>
	private TextDirection3 autoMode = TextDirection3.Auto;
	private AnchorPosition2 alignment;
	private JustificationMode bidiOptions;
	private HorizontalAlignment2 spacing;
	private VerticalAlignment4 pageMargins;
	private FormulaSource kerning;
	private AutoSizeMode featureSet;
	/// <summary>
	/// Colour format defaults to MicrosoftColrFormat rather than to the enum's zero value.
	/// </summary>
	private FormulaValue colorFormat = FormulaValue.MicrosoftColrFormat;
	private IReadOnlyList<CaptureSet> glyphFills = Array.Empty<CaptureSet>();
	private IReadOnlyList<CaptureSet> glyphStrokes = Array.Empty<CaptureSet>();
	private IReadOnlyList<Brush5> glyphMarks = Array.Empty<Brush5>();

	/// <summary>
	/// Goes through SetSource, so the guard rejects a null renderer.
	/// </summary>
	public ItemNodeBase(NodeSeed renderer)
	{
		SetSource(renderer);
	}

	/// <summary>
	/// Copies every setting; runs and the three glyph lists get new List instances, so the copy
	/// shares no list objects with the original, though the elements themselves are shared.
	/// </summary>
	public ItemNodeBase(ItemNodeBase format)
	{
		SetSource(format.GetSource());
		// Null runs stay null in the copy; the glyph lists have no such check and must be non-null
		// on the source.
		SetRuns(format.GetRuns() == null ? null : new List<NamedStyle2>(format.GetRuns()));
		SetLineHeight(format.GetLineHeight());
		SetLayoutEngine(format.GetLayoutEngine());
		SetFontSize(format.GetFontSize());
		SetScale(format.GetScale());
		SetOffset(format.GetOffset());
		SetBaseline(format.GetBaseline());
		SetColumnLayout(format.GetColumnLayout());
		SetAutoMode(format.GetAutoMode());
		SetAlignment(format.GetAlignment());
		SetBidiOptions(format.GetBidiOptions());
		SetSpacing(format.GetSpacing());
		SetPageMargins(format.GetPageMargins());
		SetKerning(format.GetKerning());
		SetFeatureSet(format.GetFeatureSet());
		SetColorFormat(format.GetColorFormat());
		SetGlyphFills(new List<CaptureSet>(format.GetGlyphFills()));
		SetGlyphStrokes(new List<CaptureSet>(format.GetGlyphStrokes()));
		SetGlyphMarks(new List<Brush5>(format.GetGlyphMarks()));
	}

	public NodeSeed GetSource() => source;
	public void SetSource(NodeSeed value)
	{
		Guard.NotNull<NodeSeed>(value, ResourceStrings.GetString(-1865273080));
		source = value;
	}

	public IReadOnlyList<NamedStyle2> GetRuns() => runs;
	/// <summary>
	/// Stores null as given despite the non-nullable field, so callers of GetRuns may receive null.
	/// </summary>
	public void SetRuns(IReadOnlyList<NamedStyle2>? value) => runs = value!;

	public float GetFontSize() => fontSize;
	public void SetFontSize(float value)
	{
		// Zero is allowed; only negative sizes fail the guard.
		Guard.MustBeGreaterThanOrEqualTo(value, 0, ResourceStrings.GetString(-1865272963));
		fontSize = value;
	}

	public float GetLineHeight() => lineHeight;
	public void SetLineHeight(float value) => lineHeight = value;

	public CornerMode GetLayoutEngine() => layoutEngine;
	public void SetLayoutEngine(CornerMode value) => layoutEngine = value;

	public float GetScale() => scale;
	public void SetScale(float value)
	{
		// Any non-zero scale passes, including negative values; only zero fails.
		Guard.IsTrue(value != 0, ResourceStrings.GetString(-1865272989), ResourceStrings.GetString(-1865273007));
		scale = value;
	}

	public Vector2 GetOffset() => offset;
	public void SetOffset(Vector2 value) => offset = value;

	public float GetBaseline() => baseline;
	public void SetBaseline(float value) => baseline = value;

	public ColumnLayout GetColumnLayout() => columnLayout;
	public void SetColumnLayout(ColumnLayout value) => columnLayout = value;

	public TextDirection3 GetAutoMode() => autoMode;
	public void SetAutoMode(TextDirection3 value) => autoMode = value;

	public AnchorPosition2 GetAlignment() => alignment;
	public void SetAlignment(AnchorPosition2 value) => alignment = value;

	public JustificationMode GetBidiOptions() => bidiOptions;
	public void SetBidiOptions(JustificationMode value) => bidiOptions = value;

	public HorizontalAlignment2 GetSpacing() => spacing;
	public void SetSpacing(HorizontalAlignment2 value) => spacing = value;

	public VerticalAlignment4 GetPageMargins() => pageMargins;
	public void SetPageMargins(VerticalAlignment4 value) => pageMargins = value;

	public FormulaSource GetKerning() => kerning;
	public void SetKerning(FormulaSource value) => kerning = value;

	public AutoSizeMode GetFeatureSet() => featureSet;
	public void SetFeatureSet(AutoSizeMode value) => featureSet = value;

	public FormulaValue GetColorFormat() => colorFormat;
	public void SetColorFormat(FormulaValue value) => colorFormat = value;

	public IReadOnlyList<CaptureSet> GetGlyphFills() => glyphFills;
	public void SetGlyphFills(IReadOnlyList<CaptureSet> value) => glyphFills = value;

	public IReadOnlyList<CaptureSet> GetGlyphStrokes() => glyphStrokes;
	public void SetGlyphStrokes(IReadOnlyList<CaptureSet> value) => glyphStrokes = value;

	public IReadOnlyList<Brush5> GetGlyphMarks() => glyphMarks;
	public void SetGlyphMarks(IReadOnlyList<Brush5> value) => glyphMarks = value;
}
