/*
 * Shared converter for the Pattern kind with no children, labels, bounds or stored state; it
 * reports patternRef as its pattern and, when written, passes only the vector's number format to
 * the canvas.
 */
using System.Diagnostics;

internal sealed class PatternSentinel : ColorSpaceConverter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfName patternRef = ColorConverter.aroc(ExpressionKind.Pattern);

	/// <summary>
	/// The only instance, since the constructor is private.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PatternSentinel Instance = new PatternSentinel();

	private PatternSentinel()
	{
	}

	internal override bool __n60fe216da00b95d3514a4dec()
	{
		return true;
	}

	internal override FormulaResult GetDefaultState()
	{
		return default(FormulaResult);
	}

	/// <summary>
	/// Discards the value, so GetDefaultState keeps returning default.
	/// </summary>
	internal override void SetDefaultState(FormulaResult value)
	{
	}

	public override ExpressionKind GetKind()
	{
		return ExpressionKind.Pattern;
	}

	public override int GetChildCount()
	{
		return 0;
	}

	internal override DoubleVector GetStyle()
	{
		return RepeatedValue.acmd;
	}

	internal override Value2 GetPattern()
	{
		return patternRef;
	}

	internal override ObjectCollectionBase Source => null;

	internal override bool TryGetBounds(DoubleVector vector, out double min, out double max, out double step)
	{
		// All three outputs are NaN and false is returned, so callers get no range.
		min = (max = (step = double.NaN));
		return false;
	}

	internal override string GetLabel(int index)
	{
		return string.Empty;
	}

	internal override bool HasContent(DoubleVector vector)
	{
		// True only for an empty vector that has a number format.
		if (vector.GetCount() == 0)
		{
			return vector.NumberFormat != null;
		}
		return false;
	}

	private protected override void WriteOpen(IVectorCanvas canvas, DoubleVector vector)
	{
		canvas.InsertValues(null, vector.NumberFormat);
	}

	private protected override void WriteClose(IVectorCanvas canvas, DoubleVector vector)
	{
		canvas.AddValues(null, vector.NumberFormat);
	}
}
