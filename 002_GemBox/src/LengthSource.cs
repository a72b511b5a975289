/*
 * Exposes the scale of its ScaledTreeNode base, created with a null argument, as a length.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed class LengthSource : ScaledTreeNode
{
	public LengthSource() : base(null) { }

	public double GetLength()
	{
		return GetScale();
	}
}
