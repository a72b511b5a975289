/// <summary>
/// Bundles the per-pixel grids of one raster operation, each sized width by height. The constructor
/// allocates all of them except Overlay, passing 2 to some grids and 1 to others, and fills Enabled
/// with false. Clone starts from a memberwise copy and then replaces Levels, SpecReader, Offsets,
/// Thresholds, Curves, Lookup and, when present, Overlay with clones. Every other grid, such as
/// Primary or Mask, stays shared between the original and the copy, and the copy's Histogram still
/// refers to the original Curves.
/// </summary>
internal sealed class RasterState {
	public GridBase Primary;

	public OverlayGrid Overlay;

	public LevelGrid Levels;

	public MatrixSpecReader SpecReader;

	public PatternCombiner Offsets;

	public ThresholdGrid Thresholds;

	public ValueGrid Curves;

	public ValueGrid Left;

	public ValueGrid Right;

	public GridBase Upper;

	public LookupGrid Lookup;

	public GridBase Lower;

	public GridBase Sample;

	public HistogramGrid Histogram;

	public GridBase Accumulator;

	public GridBase Mask;

	public MatrixGrid Matrix;

	public GridBase Enabled;

	public RasterState(int width, int height) {
		Levels = new LevelGrid(width, height, (byte)2);
		SpecReader = new MatrixSpecReader(width, height, (byte)2);
		Offsets = new PatternCombiner(width, height, (byte)2);
		Thresholds = new ThresholdGrid(width, height, 2);
		Curves = new ValueGrid(width, height, (byte)2);
		Lookup = new LookupGrid(width, height, 2);
		Upper = new GridBase(width, height, 2);
		Sample = new GridBase(width, height, 2);
		Matrix = new MatrixGrid(width, height, (byte)2);
		// Histogram is given Curves, so Curves must be created before this line.
		Histogram = new HistogramGrid(width, height, (byte)2, Curves);
		Left = new ValueGrid(width, height, (byte)1);
		Right = new ValueGrid(width, height, (byte)1);
		Lower = new GridBase(width, height, 1);
		Accumulator = new GridBase(width, height, 1);
		Mask = new GridBase(width, height, 1);
		Enabled = new GridBase(width, height, 1);
		Primary = new GridBase(width, height, 1);
		Enabled.Fill((object)false);
	}

	public RasterState Clone() {
		RasterState copy;
		try {
			copy = (RasterState)CreateShallowCopy();
		} catch (System.Exception) {
			// Any failure of the shallow copy surfaces as InvalidOperationException.
			throw new System.InvalidOperationException(StringTable.GetString(-1060658316));
		}
		copy.Levels = (LevelGrid)(object)Levels.Clone();
		copy.SpecReader = (MatrixSpecReader)(object)SpecReader.Clone();
		copy.Offsets = (PatternCombiner)(object)Offsets.Clone();
		copy.Thresholds = (ThresholdGrid)(object)Thresholds.Clone();
		copy.Curves = (ValueGrid)(object)Curves.Clone();
		copy.Lookup = (LookupGrid)(object)Lookup.Clone();
		if (Overlay != null) {
			copy.Overlay = (OverlayGrid)(object)Overlay.Clone();
		}
		return copy;
	}

	public object CreateShallowCopy() {
		return MemberwiseClone();
	}
}
