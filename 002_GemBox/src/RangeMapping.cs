using System.Diagnostics;
using GemBox.Pdf;

// Represents the mapping a number range to another number range.
internal readonly struct RangeMapping
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double _sourceFirst;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double _sourceLast;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double _targetFirst;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double _targetLast;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly double _slope;

	public RangeMapping(PdfNumberRange from, PdfNumberRange to)
	{
		this._sourceFirst = from.First;
		this._sourceLast = from.Last;
		this._targetFirst = to.First;
		this._targetLast = to.Last;

		// An empty source range gets slope zero, so every value maps to the first target value and
		// no division by zero happens.
		if (from.First == from.Last)
			this._slope = 0;
		else
			this._slope = ((this._targetLast - this._targetFirst) / (from.Last - this._sourceFirst));
	}

	public double GetTargetFirst()
		=> _targetFirst;

	public double GetTargetLast()
		=> _targetLast;

	public double GetSourceFirst()
		=> _sourceFirst;

	public double GetSourceLast()
		=> _sourceLast;

	/// <summary>
	/// Values outside the source range are not clamped and map past the ends of the target range.
	/// </summary>
	public double Map(double value)
	{
		// The straight line mapping the number range "from" onto the number range "to".
		// Equation for the straight line is: y = k * x + l
		// Where k is slope, l is the y-intercept, x is the input ("value" parameter) and y is the output.
		// Because the straight line goes trough the points (fromFirst, toFirst) and (fromLast, toLast),
		// k and l can be determined by solving the system of two linear equations.
		// k = (toLast - toFirst) / (fromLast - fromFirst)
		// l = toFirst - k * fromFirst
		return _targetFirst + (value - _sourceFirst) * _slope;
	}

	public void Map(ref double value)
		=> value = Map(value);
}
