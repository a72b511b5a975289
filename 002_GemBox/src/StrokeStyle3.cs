/*
 * Stores the stroking state used for PDF content: color space and color, width, cap, join, miter
 * limit, dash pattern, alpha and an adjustment flag. It also keeps a bit set of which properties
 * were set. Each setter writes through SetField and ORs in the matching StrokeChange flag. The
 * shared Default is built once and frozen. CreateStroke turns the state into a renderer Stroke.
 * Equality and hashing include the change flags, so two styles with equal values but different
 * change histories are unequal.
 */
using System;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;

internal sealed class StrokeStyle3 : CacheableItem<StrokeStyle3>
{
	/// <summary>
	/// Built once in the static constructor and frozen with SetFrozen(true), so it serves as the
	/// shared starting state.
	/// </summary>
	public static readonly StrokeStyle3 Default;

	PdfColorSpace colorSpace;
	ColorValue4 color;
	double width;
	double miterLimit;
	double alpha;
	PdfLineCap lineCap;
	PdfLineJoin lineJoin;
	PdfLineDashPattern dashPattern;
	bool isAdjusted;
	StrokeChange changes;

	StrokeStyle3()
	{
	}

	static StrokeStyle3()
	{
		var style = new StrokeStyle3
		{
			colorSpace = DeviceGrayColorSpace.Instance,
			color = DeviceGrayColorSpace.Instance.GetDefaultComponentRange(),
			width = 1d,
			lineCap = PdfLineCap.Butt,
			lineJoin = PdfLineJoin.Miter,
			miterLimit = 10d,
			dashPattern = PdfLineDashPatterns.Solid,
			isAdjusted = false,
			alpha = 1d,
			changes = StrokeChange.None
		};
		style.SetFrozen(true);
		Default = style;
	}

	internal Stroke CreateStroke(ContentRenderer renderer)
	{
		double strokeWidth = width;
		double strokeMiterLimit = miterLimit;

		// A zero width is replaced by the renderer's minimum line width, and the miter limit is
		// then forced to 1.
		if (strokeWidth == 0d)
		{
			strokeWidth = renderer.GetMinimumLineWidth();
			strokeMiterLimit = 1d;
		}

		// The brush and the dash pattern use the effective width, not the stored one. The casts
		// map cap and join by their underlying numeric values.
		return new Stroke(GetColor().ToBrush(alpha, renderer, strokeWidth), strokeWidth, (StrokeCap)lineCap, (StrokeJoin)lineJoin, strokeMiterLimit, dashPattern.Scale(strokeWidth));
	}

	protected override ApplyScope Kind()
	{
		return ApplyScope.Stroke;
	}

	public PdfColorSpace GetColorSpace()
	{
		return colorSpace;
	}

	public void SetColorSpace(PdfColorSpace value)
	{
		this.SetField(ref colorSpace, value);
		changes |= StrokeChange.Color;
	}

	public ColorValue4 GetPattern()
	{
		return color;
	}

	public void SetPattern(ColorValue4 value)
	{
		this.SetField(ref color, value);
		changes |= StrokeChange.Color;
	}

	public double GetWidth()
	{
		return width;
	}

	public void SetWidth(double value)
	{
		this.SetField(ref width, value);
		changes |= StrokeChange.Width;
	}

	public PdfLineCap GetLineCap()
	{
		return lineCap;
	}

	public void SetLineCap(PdfLineCap value)
	{
		this.SetField(ref lineCap, value);
		changes |= StrokeChange.LineCap;
	}

	public PdfLineJoin GetLineJoin()
	{
		return lineJoin;
	}

	public void SetLineJoin(PdfLineJoin value)
	{
		this.SetField(ref lineJoin, value);
		changes |= StrokeChange.LineJoin;
	}

	public double GetMiterLimit()
	{
		return miterLimit;
	}

	public void SetMiterLimit(double value)
	{
		this.SetField(ref miterLimit, value);
		changes |= StrokeChange.MiterLimit;
	}

	public PdfLineDashPattern GetDashPattern()
	{
		return dashPattern;
	}

	public void SetDashPattern(PdfLineDashPattern value)
	{
		this.SetField(ref dashPattern, value);
		changes |= StrokeChange.DashPattern;
	}

	public bool GetIsAdjusted()
	{
		return isAdjusted;
	}

	public void SetIsAdjusted(bool value)
	{
		this.SetField(ref isAdjusted, value);
		changes |= StrokeChange.IsAdjusted;
	}

	public double GetAlpha()
	{
		return alpha;
	}

	public void SetAlpha(double value)
	{
		this.SetField(ref alpha, value);
		changes |= StrokeChange.Alpha;
	}

	public PdfColor GetColor()
	{
		return new PdfColor(colorSpace, color);
	}

	public void SetColor(PdfColor value)
	{
		this.SetField(ref colorSpace, value.Space);
		color = value.GetColorValue();
		changes |= StrokeChange.Color;
	}

	public bool IsDefaultColor()
	{
		// Pattern colors always count as default. Otherwise the color must equal the space's
		// default component range.
		return color.IsPatternColor() || color.Equals(colorSpace.GetDefaultComponentRange());
	}

	public bool IsChanged(StrokeChange change)
	{
		// True if any flag in the mask is set. With changes = Width, IsChanged(Color | Width) is
		// true.
		return (changes & change) != 0;
	}

	public bool IsUnchanged(StrokeChange change)
	{
		// True only if no flag in the mask is set. With changes = Width, IsUnchanged(Color |
		// Width) is false.
		return (changes & change) == 0;
	}

	public void MarkChanged(StrokeChange change)
	{
		// Adds flags without clearing any. Starting from Width (2), MarkChanged(Alpha) leaves 130.
		this.SetField(ref changes, changes | change);
	}

	internal void ResetAlpha()
	{
		this.SetField(ref alpha, Default.alpha);
		// Restores the default alpha of 1 and clears the Alpha flag, so alpha counts as unchanged
		// again.
		changes &= ~StrokeChange.Alpha;
	}

	protected override bool EqualsCore(StrokeStyle3 other)
	{
		// The color space is compared by reference. Doubles go through Comparers.Comparer2, and
		// the hash below uses the same comparer so that equal styles hash alike.
		return isAdjusted == other.isAdjusted
			&& lineCap == other.lineCap
			&& lineJoin == other.lineJoin
			&& changes == other.changes
			&& ReferenceEquals(colorSpace, other.colorSpace)
			&& Comparers.Comparer2.Equals(width, other.width)
			&& Comparers.Comparer2.Equals(miterLimit, other.miterLimit)
			&& Comparers.Comparer2.Equals(alpha, other.alpha)
			&& dashPattern == other.dashPattern
			&& color.Equals(other.color);
	}

	protected override void AddHashParts(ref HashCode hash)
	{
		hash.Add(colorSpace.GetHashCode());
		color.AddHashComponents(ref hash);
		hash.Add(Comparers.Comparer2.GetHashCode(width));
		hash.Add((int)lineCap);
		hash.Add((int)lineJoin);
		hash.Add(Comparers.Comparer2.GetHashCode(miterLimit));
		hash.Add(dashPattern.GetHashCode());
		hash.Add(isAdjusted.GetHashCode());
		hash.Add(Comparers.Comparer2.GetHashCode(alpha));
		hash.Add((int)changes);
	}

	protected override void ApplyContext(PdfDocumentCopier copier)
	{
		// With a copier, PdfColor.ImportColor rewrites both colorSpace and color. A null copier
		// leaves them as they are.
		if (copier != null)
			PdfColor.ImportColor(ref colorSpace, ref color, copier);
	}

	/// <summary>
	/// Each flag is a distinct power of two, so flags can be combined and tested with bit masks.
	/// </summary>
	internal enum StrokeChange
	{
		None = 0,
		Color = 1,
		Width = 2,
		LineCap = 4,
		LineJoin = 8,
		MiterLimit = 16,
		DashPattern = 32,
		IsAdjusted = 64,
		Alpha = 128
	}
}
