/*
 * Element with a double thickness, read by bmze after the base constructor has read from the same
 * reader and written after the base properties, so read and write order match.
 */
using System.Runtime.CompilerServices;
using SkiaSharp;

internal sealed class LineElement : eny
{
	private double thickness;

	public LineElement(BinaryRecordReader clfcContainerState) : base(clfcContainerState)
	{
		SetThickness(clfcContainerState.bmze());
	}

	[SpecialName]
	public override int GetKind()
	{
		return 368;
	}

	public double GetThickness()
	{
		return thickness;
	}

	public void SetThickness(double value)
	{
		thickness = value;
	}

	protected override void WriteProperties(BinaryBitWriter writer)
	{
		base.WriteProperties(writer);

		writer.Write(GetThickness());
	}
}
