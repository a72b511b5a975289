/// <summary>
/// Abstract base for measurers that scale font-unit metrics by the font's factor ceam() and split
/// the extent from font.ceap into ascent and descent shares. Subclasses supply the abstract
/// measuring and normalizing steps. They may override TryMeasure, which by default reports no
/// result.
/// </summary>
internal abstract class MeasureBase : Converter2
{
	private bool fixedWidth;

	private bool fixedHeight;

	public abstract int __ne3ae06ceec937932ecd45e16(ValueSource source, out int value);

	public abstract Interval Measure(in avy run, in jbz box);

	public abstract jbz Normalize(in jbz box);

	protected internal MeasureBase(bool fixedWidth, bool fixedHeight)
	{
		SetFixedWidth(fixedWidth);
		SetFixedHeight(fixedHeight);
	}

	public bool FixedWidth()
	{
		return fixedWidth;
	}

	private void SetFixedWidth(bool value)
	{
		fixedWidth = value;
	}
	public bool FixedHeight()
	{
		return fixedHeight;
	}

	private void SetFixedHeight(bool value)
	{
		fixedHeight = value;
	}

	public virtual double Measure(FontHandle font, int ascentUnits, int descentUnits, out double descent)
	{
		descent = (double)descentUnits * font.ceam();
		return (double)ascentUnits * font.ceam();
	}

	public static Interval OffsetBy(EditorContext context, double offsetX, double offsetY, Interval interval)
	{
		return new Interval(context.__n3e0d2b46ee5544d0a1c75fee() - offsetX + context.__nc0b8d37c6f2aec5ff772d7c5() - offsetY, interval.End);
	}

	public virtual bool IsFixedSize(LayoutNode2 node)
	{
		CellFormat format = node.GetFormat();
		// Fixed when the rule is Exactly, or when the rule is the default value and aqui() is
		// below 1.0.
		return format.aquk() == OccurrenceRule.Exactly || format.aquk() == default(OccurrenceRule) && format.aqui() < 1.0;
	}

	public double ComputeRatio(FontHandle font)
	{
		return MeasureBase.ComputeRatio(this.GetExtent(font));
	}

	private static double ComputeRatio(Interval extent)
	{
		// For an extent built from ascent 800 and descent 200, in the order GetExtent passes them,
		// the ratio is 0.8 × 200 / 800 = 0.2. A zero ascent gives an infinite or NaN ratio rather
		// than an exception.
		return 0.8 * extent.End / extent.Start;
	}
	public double GetAscent(FontHandle font)
	{
		Interval extent = this.GetExtent(font);
		return MeasureBase.ComputeRatio(extent) * extent.Difference();
	}

	public double GetDescent(FontHandle font)
	{
		Interval extent = this.GetExtent(font);
		// With the same 800 and 200, this returns (1 − 0.2) × 200 = 160.
		return (1.0 - MeasureBase.ComputeRatio(extent)) * extent.End;
	}

	public virtual bool TryMeasure(CellFormat format, PageLayout3 layout, out Interval result)
	{
		result = default(Interval);
		return false;
	}

	private Interval GetExtent(FontHandle font)
	{
		double descent;
		double ascent = font.ceap(this, out descent);
		return new Interval(ascent, descent);
	}
}
