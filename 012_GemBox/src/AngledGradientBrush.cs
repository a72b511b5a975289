/*
 * Describes a linear gradient by an angle and turns it into a TransformedLine for a set of bounds.
 * CreateBounds builds a half-vector from the angle, the bounds size and fitsBounds, then places
 * the line symmetrically about a centre, in absolute or 0..1 box coordinates. The provider
 * override passes extends on, reads the provider's transform and bounds, and keeps the requested
 * mode only for an identity transform. Equality, hashing and formatting all use angle, fitsBounds
 * and extends.
 */
using System;
using System.Diagnostics;
using System.Numerics;

#region AngledGradientBrush

internal sealed class AngledGradientBrush : BrushBase
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double angle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool fitsBounds;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool extends;

	#endregion
	#region Constructors

	public AngledGradientBrush(double angle, bool fitsBounds, bool extends)
	{
		this.angle = angle;
		this.fitsBounds = fitsBounds;
		this.extends = extends;
	}

	#endregion
	#region Methods

	public override CurveKind Kind => CurveKind.LinearAngle;

	internal override bool __ne29694d02a8fdad05f1c28df<TBoundsProvider>(ref TBoundsProvider provider, ArcMode mode, ref BrushBase result)
	{
		provider.__n42f3a7b48e047cb2d8ad8c41(extends);
		Matrix3x2 transform = provider.__n30666c21ab04765a80723b5f();
		Bounds bounds = provider.__n044dbd6a007ca3ed425dbef0();
		// With a non-identity transform the mode drops to default(ArcMode), and the transform is
		// carried inside the result instead.
		result = CreateBounds(in bounds, transform.IsIdentity ? mode : default, in transform);
		return true;
	}

	internal override BrushBase CreateTransformed(in Bounds bounds, out int first, out int second)
	{
		return CreateBounds(in bounds, default, Matrix3x2.Identity).ClipToBounds(in bounds, out first, out second);
	}

	internal override void AddToHash(ref HashCode hash)
	{
		hash.Add(angle.GetHashCode());
		hash.Add(fitsBounds.GetHashCode());
		hash.Add(extends.GetHashCode());
	}

	public override bool Equals(BrushBase other)
	{
		return IsSameAs(other as AngledGradientBrush);
	}

	public bool IsSameAs(AngledGradientBrush other)
	{
		return other != null && fitsBounds == other.fitsBounds && extends == other.extends && angle == other.angle;
	}

	public override string Format(string format, IFormatProvider provider)
	{
		return string.Format(provider, StringResources.GetString(1104350504), angle.ToString(format, provider), fitsBounds, extends);
	}

	internal TransformedLine CreateBounds(in Bounds bounds, ArcMode mode, in Matrix3x2 transform)
	{
		float width = (float)bounds.kfi();
		float height = (float)bounds.kfk();
		float sin = (float)Math.Sin(angle);
		float cos = (float)Math.Cos(angle);

		float x, y;
		double scale;
		// Without fitsBounds, the unit direction is scaled by half the bounds' extent along it;
		// e.g. width 100, height 50, angle 0 gives scale 50, so x = 50, y = 0, spanning left edge
		// to right edge through the centre.
		if (!fitsBounds)
		{
			x = cos;
			y = sin;
			scale = 0.5 * (width * Math.Abs(x) + height * Math.Abs(y));
		}
		else
		{
			// With fitsBounds the direction is (height·cos, width·sin) and scale = area / |dir|²;
			// e.g. 100×50 at angle 0: dir = (50, 0), area = 2500, scale = 1, so x = 50.
			double area = 0.5 * width * height * (Math.Abs(sin) + Math.Abs(cos));
			x = height * cos;
			y = width * sin;
			scale = area / (x * x + y * y);
		}

		float factor = (float)scale;
		x *= factor;
		y *= factor;

		Vector2 center, offset;
		switch (mode)
		{
			case ArcMode.Absolute:
				center = VectorFactory.pyi(bounds.kfe() + bounds.kfi() / 2d, bounds.kfg() + bounds.kfk() / 2d);
				offset = new Vector2(x, y);
				break;
			case ArcMode.RelativeToBoundingBox:
				center = new Vector2(0.5f, 0.5f);
				// Box units divide the offset by width and height, so a zero width or height gives
				// non-finite components.
				offset = new Vector2(x / width, y / height);
				break;
			default:
				// Any other mode value produces no line and returns null.
				return null;
		}

		return new TransformedLine(center - offset, center + offset, mode, in transform);
	}

	internal AngledGradientBrush NormalizeAngle(in Bounds bounds)
	{
		if (fitsBounds)
			return this;

		// Scales sine by height and cosine by width, so the returned angle matches the same
		// direction stretched to the bounds; this is returned unchanged when fitsBounds is set or
		// the angle already matches.
		double normalized = Math.Atan2(bounds.kfk() * Math.Sin(angle), bounds.kfi() * Math.Cos(angle));
		if (normalized == angle)
			return this;

		return new AngledGradientBrush(normalized, fitsBounds, extends);
	}

	#endregion
}

#endregion
