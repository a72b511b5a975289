/*
 * Adds a CoordinatePair to the IntBox base. The two-int constructor passes second before first,
 * and ToString appends the pair's text after the base text.
 */
using GemBox.Pdf.Content.Text;

internal sealed class TransformHolder : IntBox
{
	public CoordinatePair Transform;

	public TransformHolder()
	{
		Transform = new CoordinatePair();
	}

	public TransformHolder(int first, int second)
	{
		this.Transform = new CoordinatePair(second, first);
	}

	public override string ToString()
	{
		return base.ToString() + ResourceStrings.ResolveString(1898368860) + this.Transform?.ToString();
	}
}
