/// <summary>
/// Offset anchored at a rectangle's bottom-right corner: one override stores left+width and
/// top+height, and the other four subtract or add an amount to the horizontal or vertical value.
/// </summary>
internal sealed class PositionTransform : PointOffsetBase
{
	public PositionTransform()
	{
	}

	public override void __n56f840173b7baad643b3351f(RectangleInfo a)
	{
		ccrp(a.GetLeft() + a.GetWidth());
		ccrr(a.GetTop() + a.GetHeight());
	}

	public override void __n03db63c5dc2446c7c00ca136(double a)
	{
		ccrp(ccro() - a);
	}

	public override void __n0671bcc9b137fe26fe41b34c(double a)
	{
		ccrr(ccrq() - a);
	}

	public override void __n0f98df2c7bb1a4c6572e4fb0(double a)
	{
		ccrp(ccro() + a);
	}

	public override void __naa9ec9976c7744e2bcf663a3(double a)
	{
		ccrr(ccrq() + a);
	}
}
