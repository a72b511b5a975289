/*
 * A colour space with read-only fields that pairs a shape image with a fill brush. It reports
 * itself as a pattern with no colour components. Tinting, transforming and re-mapping each return
 * a new instance built from the current shape and fill. Equality and hashing both use the shape
 * and the fill. TryGetStacked and WithStackedSpacing let callers detect a stacked fill and rebuild
 * it with scaled spacing.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class CompositeFill : ColorSpace
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageSource2 shape;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Brush4 fill;

	public CompositeFill(ImageSource2 shape, Brush4 fill)
	{
		this.shape = shape;
		this.fill = fill;
	}

	public ImageSource2 GetShape()
	{
		return shape;
	}

	public Brush4 GetFill()
	{
		return fill;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsSimple()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ColorModel GetModel()
	{
		return ColorModel.Pattern;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetComponentCount()
	{
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override double[] GetDefaultComponents()
	{
		return Array.Empty<double>();
	}

	/// <summary>
	/// Scales the shape by the tint, keeps the fill, and attaches the new space to the given
	/// colour.
	/// </summary>
	public override ColorValue2 WithTint(ColorValue2 color, double tint)
	{
		return color.WithColorSpace(WithShape(GetShape().Scale(tint)));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool SupportsTint()
	{
		// Tint is supported when the shape has a crop set or the fill is empty.
		return GetShape().Crop.IsSet() || GetFill().IsEmpty();
	}

	/// <summary>
	/// Both arguments are ignored; the result is a colour in this unchanged space.
	/// </summary>
	public override ColorValue2 Blend(System.Nullable<BlendColor> color, double amount)
	{
		return new ColorValue2(this);
	}

	/// <summary>
	/// Returns false for a bounded fill that is not a BrushMapping or has no viewbox units. It also
	/// returns false when units are requested and the viewbox transform is identity. Otherwise it
	/// applies the fill's transform to the provider and builds a mapping over the provider's
	/// bounds.
	/// </summary>
	internal override bool TryGetBounds<TBoundsProvider>(ref TBoundsProvider provider, BrushUnits units,
		ref ColorSpace result)
	{
		if (this.GetFill().GetMappingMode() == MappingMode.Bounded)
		{
			var boundedMapping = this.GetFill() as BrushMapping;
			if (boundedMapping == null || boundedMapping.GetViewboxUnits() == BrushUnits.None)
				return false;
			if (units != BrushUnits.None)
			{
				Matrix3x2 viewboxTransform = boundedMapping.ViewboxTransform;
				if (viewboxTransform.IsIdentity)
					return false;
			}
		}

		provider.ApplyTransform(this.GetFill().GetTransform());
		Matrix3x2 transform = provider.GetTransform();
		ImageSource2 source = this.GetShape();
		Brush4 currentFill = this.GetFill();
		Bounds bounds = provider.GetBounds();
		// Units pass through only when the combined transform is identity, and None is used
		// otherwise. Because source is passed by ref, the result may carry a replaced shape.
		BrushMapping mapping = BrushMapping.Create(ref source, currentFill, in bounds, transform.IsIdentity ? units : BrushUnits.None, in transform);
		result = new CompositeFill(source, mapping);
		return true;
	}

	internal override ColorSpace Transform(in Matrix3x2 matrix)
	{
		return new CompositeFill(this.shape, this.GetFill().Transform(in matrix));
	}

	internal CompositeFill WithShape(ImageSource2 newShape)
	{
		return new CompositeFill(newShape, this.GetFill());
	}

	internal CompositeFill WithFill(Brush4 newFill)
	{
		return new CompositeFill(this.shape, newFill);
	}

	internal override void HashInto(ref HashCombiner hash)
	{
		hash.Add(this.GetShape().GetHashCode());
		this.GetFill().AddToHash(ref hash);
	}

	public override bool Equals(ColorSpace other)
	{
		return this.IsSameAs(other as CompositeFill);
	}

	public bool IsSameAs(CompositeFill other)
	{
		return !(other is null) && this.GetShape().Equals(other.GetShape()) && this.GetFill().Equals(other.GetFill());
	}

	public override string ToString(string format, IFormatProvider provider)
	{
		return string.Format(provider, ResourceStrings.GetString(-1865143628), this.GetShape().ToString(format, provider),
			this.GetFill().Format(format, provider));
	}

	/// <summary>
	/// For a pattern space, composite is assigned even when the fill is not stacked and false is
	/// returned.
	/// </summary>
	public static bool TryGetStacked(ColorSpace space, ref CompositeFill composite, ref StackBrushSource stack)
	{
		if (space.GetModel() == ColorModel.Pattern)
		{
			composite = (CompositeFill)space;
			if (composite.GetFill().GetMappingMode() == MappingMode.Stacked)
			{
				stack = (StackBrushSource)composite.GetFill();
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// A missing spacing becomes NaN; otherwise the spacing is scaled, so 2 with scale 1.5 gives 3.
	/// The shape is kept.
	/// </summary>
	public CompositeFill WithStackedSpacing(StackBrushSource source, bool stacked, double scale)
	{
		return this.WithFill(new StackBrushSource(stacked, source.HasNoSpacing() ? Double.NaN : source.GetSpacing() * scale));
	}
}
