/*
 * Holds a rectangle as four 16-bit edges and moves it to and from a binary stream in the order
 * bottom, right, top, left, with helpers that convert to and from a PreciseRect.
 */
using System;
using System.Text;
using External.Wmf;
using System.IO;
using System.Numerics;

[WmfRecord(Type = WmfRecordType.META_ELLIPSE, Size = 7u)]
internal sealed class RectangleRecord : WmfRecord2
{   
	public short GetBottom()
	{
		return this.bottom;
	}

	public void SetBottom(short a)
	{
		this.bottom = a;
	}

	public short GetRight()
	{
		return this.right;
	}

	public void SetRight(short a)
	{
		this.right = a;
	}

	public short GetTop()
	{
		return this.top;
	}

	public void SetTop(short a)
	{
		this.top = a;
	}

	public short GetLeft()
	{
		return this.left;
	}

	public void SetLeft(short a)
	{
		this.left = a;
	}

	public void SetFromPoints(Vector2 a, Vector2 b)
	{
		// a acts as the centre and b as the half-size. For example, a=(10,20) and b=(3,4) pass
		// (7,16) with a size of 6 by 8.
		this.SetBounds(new PreciseRect(new Vector2(a.X - b.X, a.Y - b.Y), new DoubleSize((double)(b.X + b.X), (double)(b.Y + b.Y))));
	}

	public void SetBounds(PreciseRect a)
	{
		// Each edge is cast to short, which drops any fractional part.
		this.SetTop((short)a.GetTop());
		this.SetLeft((short)a.GetLeft());
		this.SetBottom((short)a.GetBottom());
		this.SetRight((short)a.GetRight());
	}

	public PreciseRect GetBounds()
	{
		return new PreciseRect((double)this.GetLeft(), (double)this.GetTop(), (double)(this.GetRight() - this.GetLeft()), (double)(this.GetBottom() - this.GetTop()));
	}

	public override void Read(BinaryReader a)
	{
		// Reads only the four edges, in the order Write emits them after the base data.
		this.SetBottom(a.ReadInt16());
		this.SetRight(a.ReadInt16());
		this.SetTop(a.ReadInt16());
		this.SetLeft(a.ReadInt16());
	}

	public override void Write(BinaryWriter a)
	{
		base.Write(a);
		a.Write(this.GetBottom());
		a.Write(this.GetRight());
		a.Write(this.GetTop());
		a.Write(this.GetLeft());
	}

	protected override void AppendDescription(StringBuilder a)
	{
		base.AppendDescription(a);
		a.AppendLine(ResourceStrings.ResolveString(1898319082) + this.GetBottom().ToString());
		a.AppendLine(ResourceStrings.ResolveString(1898319125) + this.GetRight().ToString());
		a.AppendLine(ResourceStrings.ResolveString(1898319111) + this.GetTop().ToString());
		a.AppendLine(ResourceStrings.ResolveString(1898319159) + this.GetLeft().ToString());
	}

	private short bottom;
	private short right;
	private short top;
	private short left;
}
