/// <summary>
/// Abstract text measurer with two flags fixed at construction, whose font metrics come from
/// MeasureFont, which pairs MeasureGlyph's return and out values into a DoubleRange. The ratio is
/// 0.8 × bdir / Start of that range; for example, Start 1000 and bdir 500 give 0.4, so
/// ComputeRemainder yields 0.6 × 500 = 300. GetAdvance scales both counts by the font scale.
/// IsExactSize accepts Exactly, or a default unit with a scale below 1. TryLayout fails unless
/// overridden.
/// </summary>
internal abstract class BoxLayout : ITextMeasurer
{
	private bool widthFlag;

	private bool heightFlag;

	public abstract int TryGetIndex(FontFaceBase a, out int b);

	public abstract DoubleRange GetRange(in Occurrence a, in BoundsTracker b);

	public abstract BoundsTracker ApplyTransform(in BoundsTracker a);

	protected internal BoxLayout(bool a, bool b)
	{
		this.SetWidthFlag(a);
		this.SetHeightFlag(b);
	}

	public bool GetWidthFlag()
		=> this.widthFlag;

	private void SetWidthFlag(bool a)
		=> this.widthFlag = a;

	public bool GetHeightFlag()
		=> this.heightFlag;

	private void SetHeightFlag(bool a)
		=> this.heightFlag = a;

	public virtual double GetAdvance(TextFont a, int b, int c, out double d)
	{
		d = c * a.GetScale();
		return b * a.GetScale();
	}

	public static DoubleRange CalculateOffset(BoundingBoxBase a, double b, double c, DoubleRange d)
		=> new DoubleRange(a.__n0e34baca6f5bb7676b357ab8() - b + a.GetLineHeight() - c, d.bdir);

	public virtual bool IsExactSize(LayoutItem a)
	{
		var b = a.GetSpacing();

		return b.GetScaleUnit() == CountRule.Exactly || b.GetScaleUnit() == default(CountRule) && b.GetScale() < 1;
	}

	public double ComputeRatio(TextFont a)
		=> ComputeRatio(this.MeasureFont(a));

	private static double ComputeRatio(DoubleRange a)
		=> 0.8 * a.bdir / a.Start;

	public double ComputeLength(TextFont a)
	{
		var b = this.MeasureFont(a);
		return ComputeRatio(b) * b.GetLength();
	}

	public double ComputeRemainder(TextFont a)
	{
		var b = this.MeasureFont(a);
		return (1 - ComputeRatio(b)) * b.bdir;
	}

	public virtual bool TryLayout(GraphicsState a, gkm b, out DoubleRange c)
	{
		c = default;
		return false;
	}

	private DoubleRange MeasureFont(TextFont a)
		=> new DoubleRange(a.MeasureGlyph(this, out var d), d);
}
