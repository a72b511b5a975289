/// <summary>
/// Places a label or an edge-bound layout item inside a ClipRegion and returns that same region,
/// reduced by the item's size unless the item's flag says otherwise. Because the region is reduced
/// in place, callers can lay out several items in turn against it. LayoutLabel handles a
/// SessionRecord built by CreateLabel, and LayoutAxisLabel handles a ChartAreaLayout according to
/// its edge.
/// </summary>
internal abstract class LabelLayoutBase : dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd
{
	internal LabelLayoutBase(ChartContext2 a)
		: base(a)
	{
	}

	protected SessionRecord CreateLabel(ChartModel2 a)
	{
		return AxisRenderer4.CreateLabelInfo(a.bvue.ptu(), ResolveHost(), a.bvuw(), a.bvue.puk().sji());
	}

	protected ClipRegion LayoutLabel(SessionRecord a, ClipRegion b)
	{
		if (a != null)
		{
			// The first position is zpb plus half of zor minus the label's bbai; for zpb 10, zor
			// 100 and bbai 40 it is 10 + 30 = 40.
			a.__n6c9b347fa4507696d6537e42(b.zpb() + (b.zor() - a.bbai()) / 2.0);
			a.__n20ae78ecc3316b4c4ae7388f(b.zpc());
			a.__nd9d7e0d23f59e4ec0abe3542(a.Owner.dedd, ResolveHost().agvt(), null, null);
			if (!a.Owner.bgnu())
			{
				// Unless bgnu is true, zop grows by bbak while zot shrinks by the same amount, so
				// their sum stays the same.
				b.zoq(b.zop() + a.bbak());
				b.zou(b.zot() - a.bbak());
			}
		}
		return b;
	}

	protected ClipRegion LayoutAxisLabel(ChartAreaLayout a, ClipRegion b)
	{
		if (a != null)
		{
			// Left and Top add the item's size to one value and subtract it from another, while
			// Right and Bottom only subtract. When bcre is set, the region is left unchanged on
			// every edge.
			switch (a.series.bcqy())
			{
			case Edge2.Left:
			{
				a.__n6c9b347fa4507696d6537e42(b.zpb());
				// Example: zpc 0, zot 200 and height 50 give 0 + 75 = 75.
				a.__n20ae78ecc3316b4c4ae7388f(b.zpc() + (b.zot() - a.GetHeight()) / 2.0);
				if (!a.series.bcre())
				{
					double width = a.GetWidth();
					b.zoo(b.zon() + width);
					b.zos(b.zor() - width);
				}
				break;
			}
			case Edge2.Right:
			{
				a.__n6c9b347fa4507696d6537e42(b.zpd() - a.GetWidth());
				if (a.series.bcra())
				{
					a.__n20ae78ecc3316b4c4ae7388f(b.zpc());
				}
				else
				{
					a.__n20ae78ecc3316b4c4ae7388f(b.zpc() + (b.zot() - a.GetHeight()) / 2.0);
				}
				if (!a.series.bcre())
				{
					b.zos(b.zor() - a.GetWidth());
				}
				break;
			}
			case Edge2.Top:
			{
				a.__n6c9b347fa4507696d6537e42(b.zpb() + (b.zor() - a.GetWidth()) / 2.0);
				a.__n20ae78ecc3316b4c4ae7388f(b.zpc());
				if (!a.series.bcre())
				{
					double height = a.GetHeight();
					b.zoq(b.zop() + height);
					b.zou(b.zot() - height);
				}
				break;
			}
			case Edge2.Bottom:
				a.__n6c9b347fa4507696d6537e42(b.zpb() + (b.zor() - a.GetWidth()) / 2.0);
				a.__n20ae78ecc3316b4c4ae7388f(b.zpe() - a.GetHeight());
				if (!a.series.bcre())
				{
					b.zou(b.zot() - a.GetHeight());
				}
				break;
			}
			// This call runs for any edge value, including one that matched no case and placed
			// nothing.
			a.__nd9d7e0d23f59e4ec0abe3542(a.series.debq, ResolveHost().agvt(), null, null);
		}
		return b;
	}
}
