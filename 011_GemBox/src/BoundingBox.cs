/*
 * A mutable axis-aligned rectangle stored as four float edges, with y growing downward because top
 * may not exceed bottom. Width and height are computed from the edges, so setting them moves only
 * right or bottom. Point containment and intersection use strict comparisons, while box
 * containment is inclusive, so edges that only touch are treated differently by each.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using MsgStrings = GemBox.Presentation.Resources.MsgStrings;

internal struct BoundingBox
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float top;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float right;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public float bottom;

	/// <summary>
	/// Guard rejects an inverted box, but a zero-size box such as left 3, right 3 is allowed.
	/// </summary>
	public BoundingBox(float left, float top, float right, float bottom)
	{
		Guard.MustBeGreaterThanOrEqual(right, left, MsgStrings.ValueMustBeGreaterOrEqual);
		Guard.MustBeGreaterThanOrEqual(bottom, top, MsgStrings.ValueMustBeGreaterOrEqual);

		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public BoundingBox(BoundingBox box)
	{
		this.left = box.left;
		this.top = box.top;
		this.right = box.right;
		this.bottom = box.bottom;
	}

	/// <summary>
	/// With zeroed false the box is inverted, with left and top at float.MaxValue and right and
	/// bottom at float.MinValue, so IsEmpty is true until the edges are set.
	/// </summary>
	public BoundingBox(bool zeroed)
	{
		if (zeroed)
		{
			this.left = this.top = 0;
			this.right = this.bottom = 0;
		}
		else
		{
			this.left = this.top = float.MaxValue;
			this.right = this.bottom = float.MinValue;
		}
	}

	public readonly float GetWidth() => this.right - this.left;
	public void SetWidth(float value) => this.right = this.left + value;

	public readonly float GetHeight() => this.bottom - this.top;
	public void SetHeight(float value) => this.bottom = this.top + value;

	/// <summary>
	/// Zero width or height counts as empty; for example, left 2 and right 2 give an empty box.
	/// </summary>
	public readonly bool IsEmpty() => this.bottom <= this.top || this.right <= this.left;

	public readonly Vector2 GetCenter() => new Vector2(this.left + this.right, this.top + this.bottom) * 0.5f;

	public readonly bool Contains(Vector2 point) => point.X > this.left && point.X < this.right && point.Y > this.top && point.Y < this.bottom;
	public readonly bool Contains(BoundingBox box) => box.left >= this.left && box.right <= this.right && box.top >= this.top && box.bottom <= this.bottom;

	/// <summary>
	/// The overlap test is strict, so boxes that share only an edge, such as right 5 and left 5, do
	/// not intersect.
	/// </summary>
	public readonly bool IntersectsWith(BoundingBox box) => Math.Max(this.left, box.left) < Math.Min(this.right, box.right) && Math.Max(this.top, box.top) < Math.Min(this.bottom, box.bottom);

	public readonly PointList2 GetCorners()
	{
		var points = new PointList2(4);

		points.Add(new Vector2(this.left, this.top));
		points.Add(new Vector2(this.right, this.top));
		points.Add(new Vector2(this.right, this.bottom));
		points.Add(new Vector2(this.left, this.bottom));

		return points;
	}
}
