/*
 * Provides an integer 2D point value type with arithmetic, conversion and rounding helpers, and a
 * polar-to-Cartesian conversion for lightness, chroma and hue values. It also has a path-builder
 * wrapper that maps every incoming point through scale, translation, a matrix, a Y flip and an
 * offset before forwarding it to an inner builder. The wrapper tracks whether a figure is open so
 * that a new MoveTo first closes the previous figure. The remaining extension methods bind an
 * image to a cache, operator and options, and derive origin-based rectangles, sizes and region
 * views from an image buffer's width and height.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

/// <summary>
/// Mutable pair of ints whose default value is (0, 0), the same value held by Empty.
/// </summary>
internal struct IntPoint : IEquatable<IntPoint>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly IntPoint Empty;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int x;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int y;

	/// <summary>
	/// Packs two 16-bit values into one int: the low half becomes x and the high half becomes y,
	/// each sign-extended through short. For example, 0x0003FFFE gives x = -2 and y = 3.
	/// </summary>
	public IntPoint(int x) : this()
	{
		SetX(LowInteger(x));
		SetY(HighInteger(x));
	}

	public IntPoint(int x, int y) : this()
	{
		SetX(x);
		SetY(y);
	}

	public IntPoint(ColorSpace3 size) : this()
	{
		SetX(size.GetWidth());
		SetY(size.GetHeight());
	}

	public readonly int GetX() => x;

	public void SetX(int value) => x = value;

	public readonly int GetY() => y;

	public void SetY(int value) => y = value;

	/// <summary>
	/// True only for (0, 0), so a real point at the origin also counts as empty.
	/// </summary>
	public bool IsEmpty() => Equals(Empty);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator FloatPoint2(IntPoint p) => new FloatPoint2(p.GetX(), p.GetY());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static implicit operator Vector2(IntPoint p) => new Vector2(p.GetX(), p.GetY());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static explicit operator ColorSpace3(IntPoint p) => new ColorSpace3(p.GetX(), p.GetY());

	public static IntPoint operator -(IntPoint point) => new IntPoint(-point.GetX(), -point.GetY());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint operator +(IntPoint point, ColorSpace3 size) => Add(point, size);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint operator +(IntPoint left, IntPoint right) => Add(left, right);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint operator -(IntPoint point, ColorSpace3 size) => Subtract(point, size);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint operator -(IntPoint left, IntPoint right) => Subtract(left, right);

	/// <summary>
	/// Scalar multiplication is commutative here, because both operand orders go through Multiply.
	/// </summary>
	public static IntPoint operator *(int left, IntPoint right) => Multiply(right, left);

	public static IntPoint operator *(IntPoint left, int right) => Multiply(left, right);

	/// <summary>
	/// Uses C# integer division, which truncates toward zero: (-3, 5) / 2 gives (-1, 2). A divisor
	/// of zero throws DivideByZeroException.
	/// </summary>
	public static IntPoint operator /(IntPoint left, int right) => new IntPoint(left.GetX() / right, left.GetY() / right);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator ==(IntPoint left, IntPoint right) => left.Equals(right);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool operator !=(IntPoint left, IntPoint right) => !left.Equals(right);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Add(IntPoint left, ColorSpace3 right) => new IntPoint(left.GetX() + right.GetWidth(), left.GetY() + right.GetHeight());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Add(IntPoint left, IntPoint right) => new IntPoint(left.GetX() + right.GetX(), left.GetY() + right.GetY());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Multiply(IntPoint left, int right) => new IntPoint(left.GetX() * right, left.GetY() * right);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Subtract(IntPoint left, ColorSpace3 right) => new IntPoint(left.GetX() - right.GetWidth(), left.GetY() - right.GetHeight());

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Subtract(IntPoint left, IntPoint right) => new IntPoint(left.GetX() - right.GetX(), left.GetY() - right.GetY());

	/// <summary>
	/// Rounds each axis up: (1.2, -1.2) becomes (2, -1).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Ceiling(FloatPoint2 value) => new IntPoint((int)MathF.Ceiling(value.GetX()), (int)MathF.Ceiling(value.GetY()));

	/// <summary>
	/// MathF.Round rounds midpoints to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Round(FloatPoint2 value) => new IntPoint((int)MathF.Round(value.GetX()), (int)MathF.Round(value.GetY()));

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Round(Vector2 value) => new IntPoint((int)MathF.Round(value.X), (int)MathF.Round(value.Y));

	/// <summary>
	/// The cast drops the fraction toward zero: (1.7, -1.7) becomes (1, -1).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Truncate(FloatPoint2 value) => new IntPoint((int)value.GetX(), (int)value.GetY());

	/// <summary>
	/// Applies the affine matrix in float space and then converts back with Round's to-even
	/// midpoint rule.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static IntPoint Transform(IntPoint point, Matrix3x2 matrix) =>
		Round(Vector2.Transform(new Vector2(point.GetX(), point.GetY()), matrix));

	public void Split(out int x, out int y)
	{
		x = GetX();
		y = GetY();
	}

	/// <summary>
	/// Changes this instance in place, so calling it on a copy (for example, a value read from a
	/// property) leaves the source unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Offset(int dx, int dy)
	{
		SetX(GetX() + dx);
		SetY(GetY() + dy);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Offset(IntPoint p)
	{
		Offset(p.GetX(), p.GetY());
	}

	/// <summary>
	/// Hashes the same two coordinates that Equals compares, which keeps hashing consistent with
	/// equality.
	/// </summary>
	public override int GetHashCode() => HashCode.Combine(GetX(), GetY());

	public override string ToString() =>
		$"{ResourceStrings.ResolveString(1898406979)}{GetX()}{ResourceStrings.ResolveString(1898420767)}{GetY()}{ResourceStrings.ResolveString(1898420785)}";

	public override bool Equals(object obj) => obj is IntPoint p && Equals(p);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Equals(IntPoint other) => GetX().Equals(other.GetX()) && GetY().Equals(other.GetY());

	/// <summary>
	/// Shifts right, masks to 16 bits and casts to short, so high halves above 0x7FFF come out
	/// negative.
	/// </summary>
	private static short HighInteger(int integer) => (short)((integer >> 16) & 0xffff);

	/// <summary>
	/// Masks to 16 bits and casts to short, so low halves above 0x7FFF come out negative.
	/// </summary>
	private static short LowInteger(int integer) => (short)(integer & 0xffff);
}

internal static class PointExtensions
{
	/// <summary>
	/// Wraps the cache, operator and options in a Binding and hands it to ConfigurationHelper.Bind
	/// together with the image.
	/// </summary>
	public static void Attach(this ContentOperator contentOperator, ImageCache cache, ImageCore image, ProcessingOptions options)
	{
		ConfigurationHelper.Bind(image, new Binding(cache, contentOperator, options));
	}

	/// <summary>
	/// Holds the three references that Attach passes in.
	/// </summary>
	private sealed class Binding : Handler
	{
		private readonly ImageCache cache;
		private readonly ContentOperator contentOperator;
		private readonly ProcessingOptions options;

		public Binding(ImageCache cache, ContentOperator contentOperator, ProcessingOptions options)
		{
			this.cache = cache;
			this.contentOperator = contentOperator;
			this.options = options;
		}
	}
}

internal sealed class PolarConverter2
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public BrushPresets ToCartesian(in PolarPoint point)
	{
		float lightness = point.Lightness;
		float chroma = point.Chroma;
		float hue = AngleConverter.ToRadians(point.Hue);
		float a = chroma * MathF.Cos(hue);
		float b = chroma * MathF.Sin(hue);
		return new BrushPresets(lightness, a, b, point.Alpha);
	}
}

/// <summary>
/// Forwards every path call to the inner builder. Point arguments are first passed through
/// Transform, and isPathOpen records whether a figure is currently being built.
/// </summary>
internal struct PathTransformer : IPathBuilder
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Vector2 FlipY = new Vector2(1f, -1f);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPathBuilder inner;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 offset;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 scale;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Vector2 translation;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Matrix3x2 matrix;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isPathOpen;

	/// <summary>
	/// A new transformer starts with no open figure.
	/// </summary>
	public PathTransformer(IPathBuilder inner, Vector2 offset, Vector2 scale, Vector2 translation, Matrix3x2 matrix) : this()
	{
		this.inner = inner;
		this.offset = offset;
		this.scale = scale;
		this.translation = translation;
		this.matrix = matrix;
		SetPathOpen(false);
	}

	public readonly bool IsPathOpen() => isPathOpen;

	public void SetPathOpen(bool value) => isPathOpen = value;

	public void BeginPath()
	{
		SetPathOpen(true);
		inner.BeginPath();
	}

	/// <summary>
	/// Forwards bounds and paint untransformed and marks the figure closed.
	/// </summary>
	public bool HitTest(in Rect2 bounds, in Paint paint)
	{
		SetPathOpen(false);
		return inner.TryGetBounds(in bounds, in paint);
	}

	/// <summary>
	/// Forwards the bounds untransformed and marks the figure closed.
	/// </summary>
	public void Draw(in Rect2 bounds)
	{
		SetPathOpen(false);
		inner.AddSegment(in bounds);
	}

	public void CloseFigure()
	{
		SetPathOpen(false);
		inner.CloseFigure();
	}

	public void EndPath()
	{
		SetPathOpen(false);
		inner.EndPath();
	}

	public void Reset()
	{
		SetPathOpen(false);
		inner.Reset();
	}

	public void LineToSmooth(Vector2 point)
	{
		SetPathOpen(true);
		inner.LineToSmooth(Transform(point));
	}

	/// <summary>
	/// Closes any open figure first so the previous figure ends before BeginPath starts a new one.
	/// BeginPath runs on every MoveTo, and the state is set open again after the move.
	/// </summary>
	public void MoveTo(Vector2 point)
	{
		if (IsPathOpen())
			CloseFigure();

		BeginPath();
		inner.MoveTo(Transform(point));
		SetPathOpen(true);
	}

	public void CurveTo(Vector2 control1, Vector2 control2, Vector2 end)
	{
		SetPathOpen(true);
		inner.CurveTo(Transform(control1), Transform(control2), Transform(end));
	}

	public void LineTo(Vector2 control, Vector2 end)
	{
		SetPathOpen(true);
		inner.LineTo(Transform(control), Transform(end));
	}

	public DecorationKind3 ToGeometry() => inner.ToGeometry();

	/// <summary>
	/// Transforms center and radius through Transform but, unlike the other drawing calls, leaves
	/// the open-figure state unchanged.
	/// </summary>
	public void AppendArc(DecorationKind3 kind, Vector2 center, Vector2 radius, float angle)
	{
		inner.AppendArc(kind, Transform(center), Transform(radius), angle);
	}

	/// <summary>
	/// Applies the steps in order: scale, translate, matrix, negate Y, then add offset. For
	/// example, point (2, 3) with scale (2, 2), translation (1, 0), the identity matrix and offset
	/// (0, 100) gives (5, 6), then (5, -6), then (5, 94).
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	private Vector2 Transform(Vector2 point) => Vector2.Transform(point * scale + translation, matrix) * FlipY + offset;

	/// <summary>
	/// Interface calls route through HitTest and Draw so they also reset the open-figure state.
	/// </summary>
	bool IPathBuilder.TryGetBounds(in Rect2 bounds, in Paint paint) => HitTest(in bounds, in paint);

	void IPathBuilder.AddSegment(in Rect2 bounds) => Draw(in bounds);
}

internal static class ViewExtensions
{
	/// <summary>
	/// Passes the buffer to Guard2.RequireNotNull before reading its storage memory.
	/// </summary>
	public static IMemoryList<T> GetSource<T>(this ImageBuffer<T> buffer) where T : struct
	{
		Guard2.RequireNotNull(buffer, ResourceStrings.ResolveString(1898412143));
		return buffer.Storage.Memory;
	}

	/// <summary>
	/// Returns a rectangle at (0, 0) covering the whole buffer, the same value GetRect returns.
	/// </summary>
	internal static ProcessingOptions GetBounds<T>(this ImageBuffer<T> buffer) where T : struct =>
		new ProcessingOptions(0, 0, buffer.GetWidth(), buffer.GetHeight());

	/// <summary>
	/// Builds a view restricted to the given rectangle of the buffer.
	/// </summary>
	internal static ImageRegionView<T> CreateView<T>(this ImageBuffer<T> buffer, ProcessingOptions region) where T : unmanaged =>
		new ImageRegionView<T>(buffer, region);

	internal static ImageRegionView<T> CreateView<T>(this ImageBuffer<T> buffer, int x, int y, int width, int height) where T : unmanaged =>
		new ImageRegionView<T>(buffer, new ProcessingOptions(x, y, width, height));

	/// <summary>
	/// Builds a view over the whole buffer.
	/// </summary>
	internal static ImageRegionView<T> CreateView<T>(this ImageBuffer<T> buffer) where T : unmanaged =>
		new ImageRegionView<T>(buffer);

	internal static ColorSpace3 GetSize<T>(this ImageBuffer<T> buffer) where T : struct =>
		new ColorSpace3(buffer.GetWidth(), buffer.GetHeight());

	internal static ProcessingOptions GetRect<T>(this ImageBuffer<T> buffer) where T : struct =>
		new ProcessingOptions(0, 0, buffer.GetWidth(), buffer.GetHeight());
}
