/*
 * A path gradient defined by two EdgeThickness values and a visibility flag, realized as a
 * RadialGradient. start picks the focus, while end picks the center and an edge point whose
 * distance from the center sets the radius. Each point is in unit coordinates mapped through the
 * target bounds, and both ApplyBounds and Offset go through CreateSegment.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal sealed class PathGradient : Transformable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeThickness start;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EdgeThickness end;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool visible;

	public PathGradient(EdgeThickness start, EdgeThickness end, bool visible)
	{
		this.start = start;
		this.end = end;
		this.visible = visible;
	}

	public override GradientType GetKind()
	{
		return GradientType.Path;
	}

	internal override bool ApplyBounds<TBoundsProvider>(ref TBoundsProvider provider, CoordinateMode2 mode, ref Transformable result)
	{
		// Passes visibility to the provider before reading its bounds and transform, and always
		// reports success.
		provider.SetVisible(visible);
		PreciseRect bounds = provider.GetBounds();
		Matrix3x2 transform = provider.GetTransform();
		result = CreateSegment(in bounds, default, in transform);
		return true;
	}

	internal override Transformable Offset(in PreciseRect bounds, out int x, out int y)
	{
		// Uses the identity transform, then delegates offsetting to the created RadialGradient.
		Matrix3x2 transform = Matrix3x2.Identity;
		return CreateSegment(in bounds, default, in transform).Offset(in bounds, out x, out y);
	}

	internal override void AddToHash(ref HashCode hash)
	{
		start.AddToHashCode(ref hash);
		end.AddToHashCode(ref hash);
		// Hashes the same three fields that IsEqualTo compares, which keeps hashing consistent
		// with equality.
		hash.Add(visible.GetHashCode());
	}

	public override bool Equals(Transformable other)
	{
		return IsEqualTo(other as PathGradient);
	}

	public bool IsEqualTo(PathGradient other)
	{
		return other != null && start == other.start && end == other.end && visible == other.visible;
	}

	public override string Format(string format, IFormatProvider provider)
	{
		return string.Format(provider, ResourceStrings.ResolveString(1898286529), start.ToString(format, provider), end.ToString(format, provider), visible);
	}

	internal RadialGradient CreateSegment(in PreciseRect bounds, CoordinateMode2 mode, in Matrix3x2 transform)
	{
		Vector2 focus = bounds.TransformPoint(GetAnchor(in start));
		Vector2 center = bounds.TransformPoint(GetCenter(in end));
		Vector2 edge = bounds.TransformPoint(GetAnchor(in end));
		Vector2 delta = center - edge;
		float radius = delta.Length();
		// Overwrites delta, so only the returned flag reaches the RadialGradient.
		bool hasDelta = RadialGradient.TryComputeDelta(focus, center, radius, out delta, out float _);
		return new RadialGradient(focus, center, radius, hasDelta, mode, in transform);
	}

	private static Vector2 GetAnchor(in EdgeThickness thickness)
	{
		return new Vector2(SelectEdge(thickness.GetLeft(), thickness.GetRight()), SelectEdge(thickness.GetTop(), thickness.GetBottom()));
	}

	private static float SelectEdge(double near, double far)
	{
		// Keeps near when it lies at least as far from 0.5 as far does, otherwise mirrors far:
		// near 0.1 with far 0.3 gives 0.1 (0.4 ≥ 0.2), and near 0.4 with far 0.2 gives 1 - 0.2 =
		// 0.8.
		return (float)(Math.Abs(Math.Abs(near) - 0.5) >= Math.Abs(Math.Abs(far) - 0.5) ? near : 1d - far);
	}

	private static Vector2 GetCenter(in EdgeThickness thickness)
	{
		return new Vector2(Midpoint(thickness.GetLeft(), thickness.GetRight()), Midpoint(thickness.GetTop(), thickness.GetBottom()));
	}

	private static float Midpoint(double near, double far)
	{
		// Halfway between near and 1 - far: left 0.2 with right 0.2 gives (0.2 + 0.8) / 2 = 0.5.
		return (float)((near + 1d - far) / 2d);
	}
}
