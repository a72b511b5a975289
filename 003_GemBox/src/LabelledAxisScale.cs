/*
 * Renders an axis whose value range is fixed at 0 to 1, with major and minor steps built by
 * AxisRenderer4 from that range.
 */
using System.Runtime.CompilerServices;

internal sealed class LabelledAxisScale
	: AxisRenderer
{
	internal LabelledAxisScale(ChartContext2 a) 
		: base(a)
	{
	}
	protected override string GetLabel()
	{
		return StringTable.GetLabel(-535818940);
	}
	protected override void ComputeValueRange(AxisContext a, out double b, out double c)
	{
		b = 0.0;
		c = 1.0;
	}
	protected override void ApplyRange(AxisContext a, double b, double c)
	{
		a.SetMajorStep(AxisRenderer4.BuildMajorStep(a, b, c));
		a.SetMinorStep(AxisRenderer4.BuildMinorStep(a, b, c));
		a.SetStartValue(b);
		a.SetEndValue(c);
	}
	protected override void Configure(AxisContext a, TextStyle3 b) 
	{
		base.Configure(a, b);
		// When the base configuration leaves one particular table label as the text, it is
		// replaced by the label that GetLabel returns.
		if (a.LabelText == StringTable.GetLabel(-535630928)) 
		{
			a.LabelText = StringTable.GetLabel(-535818940);
		}
	}
}
