/*
 * Wraps a PdfArray that holds dash length, gap length, phase and an optional dash pattern at
 * positions 0 to 3, and links the array back to this object through its State. The static
 * constructor registers a factory so that arrays can be wrapped as this type.
 */
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class LineDashArray : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo NumberInfo;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ArrayElementInfo DashPatternInfo;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray array;

	static LineDashArray()
	{
		NumberInfo = new ArrayElementInfo(PdfObjectType2.Number, 392, PdfRequirement.Required, null);
		DashPatternInfo = new ArrayElementInfo(PdfObjectType2.Array | PdfObjectType2.Null, 392, PdfRequirement.Optional, null);
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<LineDashArray>(a => new LineDashArray(a)));
	}

	private LineDashArray(PdfArray array)
	{
		this.array = array;
		this.array.State = this;
	}

	/// <summary>
	/// Writes only the first three elements, 0, 0 and 1; IsSolid checks for these same values
	/// together with a solid pattern.
	/// </summary>
	internal static LineDashArray CreateSolid()
	{
		var array = PdfArray.Create(3);
		array.Add(PdfInteger.Zero);
		array.Add(PdfInteger.Zero);
		array.Add(PdfInteger.One);

		return new LineDashArray(array);
	}

	internal override PdfBasicCollection Source
	{
		get => array;
	}

	public void SetDashLength(double value)
	{
		array.SetResolvedItem(0, NumberInfo, PdfNumber.Create(value));
	}

	public void SetGapLength(double value)
	{
		array.SetResolvedItem(1, NumberInfo, PdfNumber.Create(value));
	}

	public void SetPhase(double value)
	{
		array.SetResolvedItem(2, NumberInfo, PdfNumber.Create(value));
	}

	public void SetDashPattern(PdfLineDashPattern value)
	{
		// A solid pattern is stored as null rather than as an array.
		array.SetResolvedItem(3, DashPatternInfo, value != PdfLineDashPatterns.Solid ? value.ToPdfArray() : null);
	}

	public bool IsSolid()
	{
		return GetDashLength() == 0d && GetGapLength() == 0d && GetPhase() == 1d && GetDashPattern() == PdfLineDashPatterns.Solid;
	}
}
