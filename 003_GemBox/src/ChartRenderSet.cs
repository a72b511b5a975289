/// <summary>
/// Bundles the layers built for one grid of cid columns and rid rows. The constructor calls
/// ValidateKeysByPrefix with 'Q' before any layer exists, then builds each layer with the same size
/// and arguments. Several layers take earlier ones as input: ShadowRenderer uses MarkerRenderer,
/// ImageRenderer uses ShadowRenderer, and ItemsRenderer uses LabelFormatter and the bit set. The
/// construction order must keep each of these ahead of its users. The hdo layers differ by a name
/// label and a key list; seven of them share array3. Palette is not assigned by the constructor.
/// </summary>
internal sealed class ChartRenderSet {
	public ChartRenderSet(int cid, int rid, IBitSet bitSet, ArgumentDictionary arguments) {
		Width = cid;
		Height = rid;
		ContourRenderer = new iaw(cid, rid, 2);
		arguments.ValidateKeysByPrefix('Q', ArgumentDictionary.FirstColumns(BaseCoder.apjh()));
		MarkerRenderer = new SampleLayer(cid, rid, (byte)2, arguments);
		GridRenderer = new PatternGridLoader(cid, rid, (byte)2, arguments);
		TickRenderer = new IntegerMap(cid, rid, (byte)2, arguments);
		ShadowRenderer = new fap(cid, rid, 2, MarkerRenderer, arguments);
		LabelFormatter = new hmf(cid, rid, (byte)2, arguments, StringTable.GetLabel(-535671344));
		ImageRenderer = new hpw(cid, rid, 1, ShadowRenderer, arguments);
		var array = new string[] {
			StringTable.GetLabel(-535671349),
			StringTable.GetLabel(-535671302),
			StringTable.GetLabel(-535671318)
		};
		HeaderRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671323), array, arguments);
		var array2 = new string[] {
			StringTable.GetLabel(-535671349),
			StringTable.GetLabel(-535671531),
			StringTable.GetLabel(-535672416),
			StringTable.GetLabel(-535671552)
		};
		FooterRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671493), array2, arguments);
		// One array instance is shared by the top, bottom, left, right, title, note and caption
		// layers.
		var array3 = new string[] {
			StringTable.GetLabel(-535564293),
			StringTable.GetLabel(-535566353)
		};
		TopLabelRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671508), array3, arguments);
		BottomLabelRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671458), array3, arguments);
		LeftLabelRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671476), array3, arguments);
		RightLabelRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671427), array3, arguments);
		TitleRenderer = new hdo(cid, rid, (byte)2, StringTable.GetLabel(-535671444), array3, arguments);
		ValueScaler = new ddi(cid, rid, (byte)2, arguments);
		ItemsRenderer = new ine(cid, rid, (byte)2, bitSet, LabelFormatter, arguments);
		// NoteRenderer and CaptionRenderer, like ImageRenderer, pass 1 instead of 2 as the third
		// argument.
		NoteRenderer = new hdo(cid, rid, (byte)1, StringTable.GetLabel(-535685559), array3, arguments);
		CaptionRenderer = new hdo(cid, rid, (byte)1, StringTable.GetLabel(-535685564), array3, arguments);
	}

	public iaw ContourRenderer;

	public SampleLayer MarkerRenderer;

	public PatternGridLoader GridRenderer;

	public IntegerMap TickRenderer;

	public fap ShadowRenderer;

	public hmf LabelFormatter;

	/// <summary>
	/// Declared as gvh, but the constructor assigns an hpw instance.
	/// </summary>
	public gvh ImageRenderer;

	public hdo HeaderRenderer;

	public hdo FooterRenderer;

	public hdo TopLabelRenderer;

	public hdo BottomLabelRenderer;

	public hdo LeftLabelRenderer;

	public hdo RightLabelRenderer;

	public hdo TitleRenderer;

	public ine ItemsRenderer;

	public hdo NoteRenderer;

	public hdo CaptionRenderer;

	public ddi ValueScaler;

	public RuleParser Palette;

	/// <summary>
	/// Width and Height hold the cid and rid passed to the constructor.
	/// </summary>
	public int Width;

	public int Height;
}
