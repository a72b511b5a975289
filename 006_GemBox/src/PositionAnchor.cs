/*
 * Holds a horizontal offset, a vertical offset and an Anchor2 value, each read and written through
 * its own get and set method without any checks.
 */
using GemBox.Document;
internal sealed class PositionAnchor
{
	public PositionAnchor()
	{
	}
	public double GetOffsetX()
	{
		return this.offsetX;
	}
	public void SetOffsetX(double value)
	{
		this.offsetX = value;
	}
	public double GetOffsetY()
	{
		return this.offsetY;
	}
	public void SetOffsetY(double value)
	{
		this.offsetY = value;
	}
	public Anchor2 GetAnchor()
	{
		return this.anchor;
	}
	public void SetAnchor(Anchor2 value)
	{
		this.anchor = value;
	}
	private double offsetX;
	private double offsetY;
	private Anchor2 anchor;
}
