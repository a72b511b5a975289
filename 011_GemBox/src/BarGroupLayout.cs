/*
 * Lays out a chart element's text items inside its bounds and then draws them. ArrangeItems
 * measures the items into a length and a thickness, sizes the bounds to fit, and stores the
 * laid-out items in ayfj. RenderItems and GetItemsSize then read ayfj, so ArrangeItems must run
 * before rendering. GetBounds and GetLabelAngle cache their results in ayfk and ayfl. ResetCache
 * clears both caches, and SetBoundsSize calls ResetCache after every resize so that later reads
 * see the new size.
 */
#region Namespace imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#endregion

/// <summary>
/// Lays out and renders the text items of a chart element inside its bounds.
/// </summary>
internal sealed partial class BarGroupLayout : ElementBase<ChartHost>
{
	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="BarGroupLayout"/> class.
	/// </summary>
	public BarGroupLayout(ChartHost host)
		: base(host)
	{
	}

	#endregion

	#region Internal methods

	internal double ShrinkFactor()
	{
		return this.ayfm;
	}

	internal LayoutItem[] GetItems()
	{
		return this.ayfj;
	}

	internal Rect GetBounds()
	{
		// The result is cached in ayfk until ResetCache runs. It is built by passing the outer
		// bounds and the negated padding to Rect.aahm.
		if (!this.ayfk.HasValue)
		{
			Rect bounds = Rect.aahm(this.GetOuterBounds(), -this.GetPadding());
			if (this.aqvm().pnl().wel() && IsSideways(this.aqvm().zmp().abrx()))
			{
				// The rotated content keeps its center, so width and height are swapped around it.
				double halfWidth = bounds.aagk() / 2d;
				double centerX = bounds.aagg() + halfWidth;
				double halfHeight = bounds.aagm() / 2d;
				double centerY = bounds.aagi() + halfHeight;
				// Width and height swap around the same center. For example, with aagg()=0,
				// aagk()=100, aagi()=0 and aagm()=40, the center is (50,20) and the new rect is
				// (30,-30,40,100).
				bounds = new Rect(centerX - halfHeight, centerY - halfWidth, bounds.aagm(), bounds.aagk());
			}
			this.ayfk = bounds;
		}
		return this.ayfk.Value;
	}

	#endregion

	#region Protected methods

	protected override void ResetCache()
	{
		base.ResetCache();
		this.ayfk = null;
		this.ayfl = null;
	}

	protected override Rect GetContentOffset()
	{
		Rect outer = this.aaau();
		Rect bounds = this.GetBounds();
		// The offset is the corner of the content bounds minus the corner of aaau(), and the size
		// is the content bounds' own width and height.
		return new Rect(bounds.aagt() - outer.aagt(), bounds.aagu() - outer.aagu(), bounds.aagk(), bounds.aagm());
	}

	protected override Spacing? GetGapOverride()
	{
		SpacingSource? source = this.aqvm().pnl().wee();
		if (!source.HasValue)
			return null;

		return (Spacing)source.Value;
	}

	protected override void ArrangeItems(RenderSettings settings, LayoutPass pass, LayoutItem item, Rect available, bool unlimitedWidth)
	{
		PanelOptions options;
		double length;
		double thickness;
		SeriesLayout layout = new SeriesLayout(pass, settings, null);
		ChartHost host = this.aaai() as ChartHost;
		bool autoSize;
		bool wrap;
		Size target;

		// With more than one slot, the width is split evenly after the gaps are removed. For
		// example, ambj()=100, count=3 and a gap of 5 give (100-10)/3=30 per slot. metrics.aygj
		// maps each index 0..count-1 to a slot.
		if (host != null && host.pnl().wex() > 1)
		{
			BarGroupMetrics metrics = new BarGroupMetrics();
			int count = host.pnl().wex();
			metrics.aygi = host.pnl().wez();
			metrics.aygh = (host.zml().ambj() - (count - 1) * metrics.aygi) / count;
			layout.vnz = Enumerable.Range(0, count).Select<int, LayoutSlot>(metrics.aygj).ToArray();
			layout.voa = host.zml().ambl();
		}

		options = this.aqvm().pnl();
		if (options.wet())
			this.FitAxisLabels(settings);

		autoSize = this.aqvm().zml().ambn();
		// When ambn() is true, the current bounds are ignored and a 1000x1000 working size stands
		// in until it is clamped below.
		target = autoSize ? new Size(1000d, 1000d) : this.GetBoundsSize();
		thickness = available.aagm();

		// In the fixed case, nothing is measured. The length is the target's width when wea()==0,
		// otherwise its height.
		bool fixedSize = !this.aqvm().zmn() && (options.weh() || options.wev() && !options.wej() && !options.wen());
		if (fixedSize)
		{
			length = options.wea() == 0 ? target.ambj() : target.ambl();
		}
		else
		{
			double availableLength = available.aagk();
			// While measuring, the available width is lifted to double.MaxValue, then restored.
			// The measured length is clamped back to the original width if it exceeds it or if vok
			// reports overflow.
			if (this.aqvm().zmn())
				available.aagl(double.MaxValue);

			bool overflow;
			double measuredWidth;
			layout.vok(this.aqvm().__ne0bde1748abeb290a607ae73(), unlimitedWidth ? double.MaxValue : available.aagk(), available.aagm(), null, item, out measuredWidth, out length, out overflow);

			if (this.aqvm().zmn())
			{
				available.aagl(availableLength);
				if (length > availableLength | overflow)
					length = availableLength;
			}

			Rect bounds = this.GetAvailableBounds(available);
			// wea()==0 puts the length along the width and the thickness along the height. Any
			// other value swaps the two axes.
			if (options.wea() == 0)
			{
				length = Math.Min(length, bounds.aagk());
				thickness = Math.Min(thickness, autoSize ? bounds.aagm() : target.ambl());
				target = new Size(length, thickness);
			}
			else
			{
				length = Math.Min(length, bounds.aagm());
				thickness = Math.Min(thickness, autoSize ? bounds.aagk() : target.ambj());
				target = new Size(thickness, length);
			}
			this.SetBoundsSize(target);
		}

		wrap = this.aqvm().pnp();
		// Wrapping lays the items out in a two-dimensional size through vof. Otherwise voe uses
		// only the length.
		this.ayfj = this.aqvm().pnp()
			? layout.vof(this.aqvm().__ne0bde1748abeb290a607ae73(), new Size(length, thickness), item, default(bool?), null)
			: layout.voe(this.aqvm().__ne0bde1748abeb290a607ae73(), length, null);

		// With wej(), the bounds are resized to the items. When wrapping, the bounds never shrink
		// below the target along the length axis.
		if (options.wej())
		{
			Size fitted;
			if (options.wea() != 0)
			{
				double width = this.GetItemsSize().ambj();
				double height = !wrap ? target.ambl() : Math.Max(target.ambl(), this.GetItemsSize().ambl());
				fitted = new Size(width, height);
			}
			else
			{
				double width = !wrap ? target.ambj() : Math.Max(target.ambj(), this.GetItemsSize().ambj());
				fitted = new Size(width, this.GetItemsSize().ambl());
			}
			this.SetBoundsSize(fitted);
		}
		else
		{
			// When wep() is set and the items are taller than the target, only the height grows.
			if (options.wep() & target.ambl() < this.GetItemsSize().ambl())
			{
				this.SetBoundsSize(new Size(target.ambj(), this.GetItemsSize().ambl()));
			}
			else if (options.wen())
			{
				if (this.GetItemsSize().ambl() > target.ambl())
				{
					// Shrink the text step by step until it fits or reaches the lower limit.
					this.aqvm().__ne0bde1748abeb290a607ae73().ahqr(0.2);
					this.SetShrinkFactor(1d);
					do
					{
						this.SetShrinkFactor(this.ShrinkFactor() - 0.075);
						this.aqvm().__ne0bde1748abeb290a607ae73().ahqs(this.ShrinkFactor());
						this.ayfj = layout.voe(this.aqvm().__ne0bde1748abeb290a607ae73(), length, null);
					}
					while (this.GetItemsSize().ambl() - target.ambl() > 2d && this.ShrinkFactor() > 0.25);
				}
			}
		}

		Action<double> arranged = this.aqvm().pnn();
		if (arranged == null)
			return;

		// The callback, when one is set, receives the height of aaau() after all resizing is done.
		arranged(this.aaau().aagm());
	}

	protected override void RenderItems(RenderTarget target, RenderSettings settings, LayoutPass pass)
	{
		// vee runs before the empty check, so it is called even when there are no items.
		this.vee(target, true, true);
		if (this.HasNoItems())
			return;

		bool rotated = false;
		PanelOptions options = this.aqvm().pnl();
		// Rotation happens only when wel() is false and the angle's nyr() is false. The closing
		// call on the target is tied to the rotated flag, so it runs only after the two opening
		// calls have run.
		if (!options.wel())
		{
			LabelAngle angle = this.GetLabelAngle();
			if (!angle.nyr())
			{
				rotated = true;
				target.__n9e9dd9d0e91f2238907dfcc0();
				target.__n7765f88eaf6d3cd83b03e874(angle);
			}
		}

		new SeriesLayout(pass, settings, null).vom(target, this.ayfj, this.GetItemsSize(), this.GetBounds(), default(Spacing?), options.wdy(), options.wea(), options.wen(), true, null);

		if (rotated)
			target.__n6ed072ad247d598b8b346efb();
	}

	#endregion

	#region Private methods

	private void SetShrinkFactor(double value)
	{
		this.ayfm = value;
	}

	private Spacing GetPadding()
	{
		return (Spacing)this.aqvm().pnl().wec();
	}

	private Rect GetOuterBounds()
	{
		// The outer rect comes from aaal().zyz(), passed to Rect.aahk with minus half of vea().
		return Rect.aahk(this.aaal().zyz(), -this.vea() / 2d);
	}

	private LabelAngle GetLabelAngle()
	{
		if (!this.ayfl.HasValue)
		{
			double angle;
			bool flipX, flipY;
			if (this.aaax() != this.aaay())
			{
				// When exactly one of aaax() and aaay() is true, the angle is mirrored and neither
				// flip is passed on. For example, aaaw()=30 gives 330 if aaax() is true and 150
				// otherwise.
				angle = this.aaax() ? 360d - this.aaaw() : 180d - this.aaaw();
				flipX = false;
				flipY = false;
			}
			else
			{
				angle = this.aaaw();
				flipX = this.aaax();
				flipY = this.aaay();
			}
			this.ayfl = LabelRotator.aabo(this.aaau(), angle, flipX, flipY, this.zzw(), this.zzx());
		}
		return this.ayfl.Value;
	}

	private Size GetBoundsSize()
	{
		return this.GetBounds().aagr();
	}

	private void SetBoundsSize(Size size)
	{
		// This reverses the steps of GetBounds: the size is expanded by the padding and by half of
		// vea() before it is stored. ResetCache then forces the bounds to be recomputed.
		this.aaal().zza(Rect.aahk(Rect.aahm(new Rect(size), this.GetPadding()), this.vea() / 2d).aagr());
		this.ResetCache();
	}

	private Size GetItemsSize()
	{
		return new Size(LayoutItem.agcs(this.ayfj), LayoutItem.agct(this.ayfj));
	}

	private bool HasNoItems()
	{
		return this.ayfj == null || this.ayfj.Length == 0;
	}

	private Rect GetAvailableBounds(Rect available)
	{
		return Rect.aahm(Rect.aahk(this.aaal().zzh(available), -this.vea() / 2d), -this.GetPadding());
	}

	private void FitAxisLabels(RenderSettings settings)
	{
		SeriesCollection collection = this.aqvm().__ne0bde1748abeb290a607ae73().FirstOrDefault<ChartItem>() as SeriesCollection;
		if (collection == null)
			return;

		Series first = SeriesHelpers.ayca(collection).FirstOrDefault();
		if (first == null)
			return;

		// The first item must be a SeriesCollection with at least one series, otherwise nothing
		// changes. The label length found for the first series is applied to every series, and
		// then only the height is updated.
		double width = this.GetBounds().aagk();
		double height;
		double labelLength = this.FindLabelLength(settings, first.aowt(), collection, first.aowt().rue(), width, out height);

		foreach (Series series in SeriesHelpers.ayca(collection))
			series.aowu(first.aowt().ruu(labelLength));

		this.SetBoundsSize(new Size(this.GetBounds().aagk(), height));
	}

	private double FindLabelLength(RenderSettings settings, AxisScale scale, SeriesCollection collection, string text, double maxWidth, out double height)
	{
		// This is a binary search over the range 0 to 200. low always holds a value whose widest
		// line fits in maxWidth, or 0, and high one that is too wide. The loop ends when they are
		// adjacent, so if lengths up to 73 fit, 73 is returned.
		int low = 0;
		int high = 200;
		int lineCount;
		Size size = Size.ambg;
		string widest = GetWidestLabel(collection, settings, scale.rux(settings.aebz()));

		while (high - low > 1)
		{
			int middle = (low + high) / 2;
			LabelMeasure measure = scale.ruv(text, middle).rux(settings.aebz());
			size = settings.aebt().adxj(widest, measure);
			if (size.ambj() > maxWidth)
				high = middle;
			else
				low = middle;
		}

		// The line count is the number of points matching the cached predicate, plus one. The
		// height is that many lines, each adding the measured line height and ihh().
		lineCount = Enumerable.Count<DataPoint>(collection.__n8cd26c543765f8b47183e7f5(), PredicateCache.aygf ?? (PredicateCache.aygf = new Func<DataPoint, bool>(PredicateCache.ayge.aygg))) + 1;
		height = size.ambl() * lineCount + lineCount * collection.afaa().ihh();
		return low;
	}

	private static string GetWidestLabel(SeriesCollection collection, RenderSettings settings, LabelMeasure measure)
	{
		// If there are no lines, or every line measures 0 wide, the empty string is returned.
		string widest = string.Empty;
		double maxWidth = 0d;
		foreach (string line in GetLines(collection))
		{
			double width = settings.aebt().adxj(line, measure).ambj();
			if (width > maxWidth)
			{
				maxWidth = width;
				widest = line;
			}
		}
		return widest;
	}

	private static IEnumerable<string> GetLines(SeriesCollection collection)
	{
		// Lines are produced lazily. Each Series adds the rvp() text of its TextRun children to
		// the current line, and each LineBreakMarker of kind LineBreak yields that line and starts
		// a fresh builder. A trailing non-empty line is yielded, and an empty builder is handed
		// back to the pool through yre.
		StringBuilder builder = TextBuilderPool.yrd(16);
		Sequence<DataPoint>.SequenceEnumerator points = collection.__n8cd26c543765f8b47183e7f5().antc();
		try
		{
			while (points.MoveNext())
			{
				DataPoint point = points.Current;
				Series series = point as Series;
				if (series != null)
				{
					Sequence<DataPoint>.SequenceEnumerator runs = series.__n8cd26c543765f8b47183e7f5().antc();
					try
					{
						while (runs.MoveNext())
						{
							TextRun run = runs.Current as TextRun;
							if (run != null)
								builder.Append(run.rvp());
						}
					}
					finally
					{
						runs.Dispose();
					}
					continue;
				}

				LineBreakMarker marker = point as LineBreakMarker;
				if (marker != null && marker.wqb() == TextBreak.LineBreak)
				{
					yield return TextBuilderPool.yrf(builder);
					builder = TextBuilderPool.yrd(16);
				}
			}
		}
		finally
		{
			points.Dispose();
		}

		if (builder.Length > 0)
			yield return TextBuilderPool.yrf(builder);
		else
			TextBuilderPool.yre(builder);
	}

	private static bool IsSideways(double angle)
	{
		// The bounds are inclusive, so 45, 90 and 315 count as sideways while 180 and 0 do not.
		// Angles are not normalized, so values outside 0 to 360 do not wrap.
		return angle >= 45d && angle <= 135d || angle >= 225d && angle <= 315d;
	}

	#endregion

	#region Nested types

	[Serializable]
	private sealed partial class PredicateCache
	{
		/// <summary>
		/// This creates the single instance whose aygg method serves as the predicate that
		/// FindLabelLength caches in aygf.
		/// </summary>
		static PredicateCache()
		{
			ayge = new PredicateCache();
		}
	}

	private sealed partial class BarGroupMetrics
	{
	}

	#endregion
}
