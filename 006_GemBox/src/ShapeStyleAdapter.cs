/*
 * Wraps an IShapeStyle and forwards each getter and setter to one of its members, checking the
 * allowed range on two of the setters. The static CopyStateFrom copies visibility, dash style and
 * fill from one style to another, importing the fill when the two styles belong to different
 * documents.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Exposes the state of a shape style.
/// </summary>
internal sealed class ShapeStyleAdapter
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IShapeStyle style;

	internal ShapeStyleAdapter(IShapeStyle style)
	{
		this.style = style;
	}

	public bool GetFlag()
	{
		return this.style.GetVisible();
	}

	public void SetFlag(bool value)
	{
		this.style.SetVisible(value);
	}

	public ColorValue4 GetBrush()
	{
		return this.style.GetStrokeBrush();
	}

	public void SetBrush(ColorValue4 value)
	{
		// The value is transformed against this style before being stored.
		this.style.SetStrokeBrush(value.Transform(this.style));
	}

	public double GetOpacity()
	{
		// Returns the style's stroke width.
		return this.style.GetStrokeWidth();
	}

	public void SetOpacity(double value)
	{
		var target = this.style;
		// The negated comparisons also reject NaN, because any comparison with NaN is false.
		if (!(value >= 0d) || !(value <= 1d))
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864707639), value, StringFormatter.FormatRange(0, 1));

		target.SetStrokeWidth(value);
	}

	public FillMode GetFillRule()
	{
		return this.style.GetDashStyle();
	}

	public void SetFillRule(FillMode value)
	{
		var target = this.style;
		// Accepts only values from NonzeroWindingNumber to EvenOdd.
		if (value < FillMode.NonzeroWindingNumber || value > FillMode.EvenOdd)
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864708034), value, StringFormatter.FormatRange(FillMode.NonzeroWindingNumber, FillMode.EvenOdd));

		target.SetDashStyle(value);
	}

	internal static void CopyStateFrom(IShapeStyle target, IShapeStyle source)
	{
		FillStyle2 fill;
		// With a null source, only the fill is reset to the default; visibility and dash style are
		// left as they were.
		if (source != null)
		{
			target.SetVisible(source.GetVisible());
			target.SetDashStyle(source.GetDashStyle());

			PdfDocument2 targetDocument = target.Document();
			PdfDocument2 sourceDocument = source.Document();
			// A fill from another document is cloned and imported through the target document's
			// import context.
			if (!ReferenceEquals(targetDocument, sourceDocument))
				fill = source.GetFill().Clone().Import(targetDocument.GetImportContext(sourceDocument));
			else
				fill = ColorFactory.CopyFill(source);
		}
		else
		{
			fill = FillStyle2.Default;
		}

		target.SetFill(fill);
	}

	internal static void CopyStateFrom(IShapeStyle target, ShapeStyleAdapter source)
	{
		CopyStateFrom(target, source != null ? source.style : null);
	}
}
