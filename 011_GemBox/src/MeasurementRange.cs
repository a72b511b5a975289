/// <summary>
/// Holds start, end, width and ratio values plus two flags, all set once by the constructor.
/// Negative width is clamped to 0, and a negative ratio is stored as NaN, which HasRatio reads as
/// no ratio. When a ratio exists, Evaluate returns ratio times d but never less than end; otherwise
/// it returns width. Example: with ratio 0.5 and end 10, d 30 gives 15 and d 10 gives 10.
/// IsUnbounded holds when there is neither a ratio nor the fixed flag. Both factories leave fixed
/// false and clamped true.
/// </summary>
internal sealed class MeasurementRange
{
	private double start;

	private double end;

	private double width;

	private double ratio;

	private bool isFixed;

	private bool isClamped;

	public MeasurementRange(double solidSideMeasure, double minWhitespaceSideMeasure, double whitespaceSideMeasure, double whitespaceRelativeToSizeSideMeasure, bool hasEnd, bool hasBegin)
	{
		SetStart(solidSideMeasure);
		SetEnd(minWhitespaceSideMeasure);
		SetWidth(System.Math.Max(0, whitespaceSideMeasure));
		SetRatio(double.IsNaN(whitespaceRelativeToSizeSideMeasure) || whitespaceRelativeToSizeSideMeasure < 0 ? double.NaN : whitespaceRelativeToSizeSideMeasure);
		SetFixed(hasEnd);
		SetClamped(hasBegin);
	}

	public double GetStart()
	{
		return this.start;
	}

	private void SetStart(double value)
	{
		this.start = value;
	}

	public double GetEnd()
	{
		return this.end;
	}

	private void SetEnd(double value)
	{
		this.end = value;
	}

	public double GetWidth()
	{
		return this.width;
	}

	private void SetWidth(double value)
	{
		this.width = value;
	}

	public double GetRatio()
	{
		return this.ratio;
	}

	private void SetRatio(double value)
	{
		this.ratio = value;
	}

	public bool IsFixed()
	{
		return this.isFixed;
	}

	private void SetFixed(bool value)
	{
		this.isFixed = value;
	}

	public bool IsClamped()
	{
		return this.isClamped;
	}

	private void SetClamped(bool value)
	{
		this.isClamped = value;
	}

	public bool HasRatio()
	{
		return !double.IsNaN(this.GetRatio());
	}

	public bool IsUnbounded()
	{
		return !this.HasRatio() && !this.IsFixed();
	}

	public double Evaluate(double d)
	{
		return this.HasRatio() ? System.Math.Max(this.GetRatio() * d, this.GetEnd()) : this.GetWidth();
	}

	public static MeasurementRange Create(double solidSideMeasure, double minWhitespaceSideMeasure, double whitespaceSideMeasure)
	{
		return new MeasurementRange(solidSideMeasure, minWhitespaceSideMeasure, whitespaceSideMeasure, double.NaN, false, true);
	}

	public static MeasurementRange CreateWithRatio(double solidSideMeasure, double minWhitespaceSideMeasure, double whitespaceSideMeasure, double whitespaceRelativeToSizeSideMeasure)
	{
		return new MeasurementRange(solidSideMeasure, minWhitespaceSideMeasure, whitespaceSideMeasure, whitespaceRelativeToSizeSideMeasure, false, true);
	}

	public override string ToString()
	{
		return string.Format(
			System.Globalization.CultureInfo.InvariantCulture,
			StringTable.GetString(-1060879614),
			this.GetStart(),
			this.GetEnd(),
			this.GetWidth(),
			this.IsFixed() ? StringTable.GetString(-1060880006) : this.HasRatio() ? this.GetRatio().ToString(StringTable.GetString(-1060729930), System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
	}
}
