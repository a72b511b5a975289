/*
 * Holds the four edge values of a rectangle in a mutable struct, with SetX methods that return
 * modified copies, equality based on nearness, and conversion to a Quad2. Equals compares each
 * edge with GeometryExtensions.IsNear rather than exact equality, and the == and != operators both
 * go through it.
 */
using System;
using System.Diagnostics;

namespace GemBox.Document;

/// <summary>
/// Represents a rectangle relative to the reference rectangle.
/// </summary>
public struct RelativeRectangle : IEquatable<RelativeRectangle>
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double right;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private double bottom;

	#endregion

	#region Constructors

	/// <summary>
	/// Assigns through the property setters with no range or ordering check, so Right may be
	/// smaller than Left.
	/// </summary>
	public RelativeRectangle(double left, double top, double right, double bottom)
	{
		this.Left = left;
		this.Top = top;
		this.Right = right;
		this.Bottom = bottom;
	}

	#endregion

	#region Properties

	public double Left
	{
		readonly get => this.left;
		set => this.left = value;
	}

	public double Top
	{
		readonly get => this.top;
		set => this.top = value;
	}

	public double Right
	{
		readonly get => this.right;
		set => this.right = value;
	}

	public double Bottom
	{
		readonly get => this.bottom;
		set => this.bottom = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Each SetX method leaves the receiver unchanged and returns a new rectangle with one edge
	/// replaced, so callers must use the result; for example, (0, 0, 1, 1).SetLeft(0.5) gives (0.5,
	/// 0, 1, 1).
	/// </summary>
	public RelativeRectangle SetLeft(double value) => new RelativeRectangle(value, this.Top, this.Right, this.Bottom);
	public RelativeRectangle SetRight(double value) => new RelativeRectangle(this.Left, this.Top, value, this.Bottom);
	public RelativeRectangle SetTop(double value) => new RelativeRectangle(this.Left, value, this.Right, this.Bottom);
	public RelativeRectangle SetBottom(double value) => new RelativeRectangle(this.Left, this.Top, this.Right, value);

	#endregion

	#region IEquatable interface

	/// <summary>
	/// Two rectangles whose edges differ by tiny floating-point amounts still compare equal.
	/// </summary>
	public bool Equals(RelativeRectangle other) => GeometryExtensions.IsNear(this.Left, other.Left) && GeometryExtensions.IsNear(this.Right, other.Right) && GeometryExtensions.IsNear(this.Top, other.Top) && GeometryExtensions.IsNear(this.Bottom, other.Bottom);

	/// <summary>
	/// Null and any other type give false.
	/// </summary>
	public override bool Equals(object? obj) => (obj is RelativeRectangle other) ? this.Equals(other) : false;

	public override int GetHashCode() => HashCombiner.Combine<int, int, int, int>(this.Left.GetHashCode(), this.Right.GetHashCode(), this.Top.GetHashCode(), this.Bottom.GetHashCode());

	public override string ToString() => string.Format((IFormatProvider?)null, ResourceStrings.GetString(-1864895021), this.Left, this.Right, this.Top, this.Bottom);

	#endregion

	#region Operators

	public static bool operator ==(RelativeRectangle first, RelativeRectangle second) => first.Equals(second);
	/// <summary>
	/// Defined as the negation of ==, so the two operators always agree.
	/// </summary>
	public static bool operator !=(RelativeRectangle first, RelativeRectangle second) => !(first == second);

	#endregion

	#region Conversion

	internal RelativeRectangle Copy() => new RelativeRectangle(this.Left, this.Top, this.Right, this.Bottom);
	/// <summary>
	/// Passes the edges to Quad2 in left, top, right, bottom order.
	/// </summary>
	internal Quad2 ToEdgeRectangle() => new Quad2(this.Left, this.Top, this.Right, this.Bottom);

	#endregion
}
