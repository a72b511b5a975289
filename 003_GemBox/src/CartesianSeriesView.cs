/*
 * Lays out and draws a category axis whose labels are stacked along y. GetLayoutInfo builds an
 * AxisContext with a 0-to-marker-count scale and its labels. LayoutElements measures the labels
 * into margins and an extent, and UpdateExtentOffset widens that extent for rotated labels. Render
 * draws the labels, the minor and major tick lines and the crossing line, using the axis and cross
 * axis that the host model holds in bvuf and bvug.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class CartesianSeriesView : SeriesLabelBase
{
	internal CartesianSeriesView(ChartContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// True when exactly one of two things holds: the cross axis (bvug) reports ceid(), or this
	/// axis (bvuf) has bound kind Maximum. When both apply, the XOR cancels them.
	/// </summary>
	protected override bool __n0dcf046056dc5c4fa5fbea75()
	{
		ChartModel2 model = (ChartModel2)(object)ResolveHost().agvv();
		AxisContext axis = model.bvuf;
		return model.bvug.Definition.ceid() ^ (axis.Definition.cehz() == AxisBoundKind.Maximum);
	}

	/// <summary>
	/// With no definition, the bare context is returned. Otherwise order matters: InitializeLabels
	/// reads the start and end values that InitializeScale sets, and both bound resolutions run
	/// only after the labels exist.
	/// </summary>
	internal override ChartElement GetLayoutInfo()
	{
		AxisContext axis = new AxisContext
		{
			Definition = ResolveHost().agvu().ptw()
		};
		if (axis.Definition != null)
		{
			ChartModel2 model = (ChartModel2)(object)ResolveHost().agvv();
			InitializeScale(axis);
			ApplyLabelSettings(axis, model.bvut());
			InitializeLabels(axis);
			BuildLabelInfo(axis, model.bvuv());
			AxisRenderer4.ResolveBounds(axis);
			AxisRenderer4.ResolveMarginBounds(axis);
		}
		return axis;
	}

	internal override void LayoutElements()
	{
		LabelStyleClosure closure = new LabelStyleClosure();
		ChartModel2 model = (ChartModel2)(object)ResolveHost().agvv();
		closure.Owner = model.bvuf;
		if (closure.Owner.Definition == null)
		{
			return;
		}
		ImageSize labelSize = MeasureLabel(closure.Owner);
		// totalSize adds up label heights and keeps the widest padded width. maxWidth and
		// maxHeight track the largest single label, and the saved pair holds those maxima as of
		// the last finished set, so a restart can roll back to them.
		ImageSize totalSize = default(ImageSize);
		double maxWidth;
		double maxHeight;
		double savedWidth = (maxWidth = 0.0);
		double savedHeight = (maxHeight = 0.0);
		bool allowOffset = true;
		if (closure.Owner.Definition.cehv() && closure.Owner.DrawState.capy() > 0)
		{
			double endValue = closure.Owner.GetEndValue();
			ImageSize available = new ImageSize(double.MaxValue, double.MaxValue);
			bool extraItem = closure.Owner.Definition.cegp();
			foreach (LabelSet labels in closure.Owner.DrawState)
			{
				// Caps the measured labels at the category count: endValue 5 with cegp() true
				// allows 6, or fewer if the set has fewer.
				int count = Math.Min(labels.abfg(), (int)endValue + (extraItem ? 1 : 0));
				bool offsetApplied = false;
				if (allowOffset && count > 0)
				{
					available.anzo(SeriesLabelBase.ComputeOffset(ResolveHost(), count, true, out offsetApplied));
				}
				for (int index = 0; index < count; index++)
				{
					LabeledValue value = labels[index];
					if (value == null)
					{
						continue;
					}
					Action<CellFormat> styleAction = closure.styleAction;
					if (styleAction == null)
					{
						styleAction = closure.styleAction = new Action<CellFormat>(closure.ApplyLabelStyle);
					}
					ImageSize size;
					value.Style = cwai(value.GetLabel(), available, styleAction, out size);
					BlockState block = (BlockState)(object)value.Style.wtm();
					// When a label measured without an offset yields several entries, and any
					// entry has apqa and apqb as the same CharsetDetector with non-null ddpy, the
					// set is measured again with offsets off.
					if (!offsetApplied && block.EntryCount() > 1)
					{
						bool needsReset = false;
						for (int entryIndex = 0; entryIndex < block.EntryCount(); entryIndex++)
						{
							PageLayout3 entry = block.GetEntry(entryIndex);
							if (ReferenceEquals(entry.apqa, entry.apqb) && entry.apqa is CharsetDetector && ((CharsetDetector)entry.apqa).ddpy != null)
							{
								needsReset = true;
								break;
							}
						}
						if (needsReset && allowOffset)
						{
							totalSize = default(ImageSize);
							allowOffset = false;
							available = new ImageSize(double.MaxValue, double.MaxValue);
							// Setting index to -1 and continuing restarts the loop at 0. Because
							// allowOffset is now false, this restart can happen only once in the
							// whole call.
							index = -1;
							maxWidth = savedWidth;
							maxHeight = savedHeight;
							continue;
						}
					}
					// Pads the label width by the tick gap; a TickLengthX of 2.9 adds 2.9 * 1.5 +
					// 4 = 8.35.
					size.anzo(size.anzn() + (closure.Owner.TickLengthX * 1.5 + 4.0));
					totalSize.anzq(totalSize.anzp() + size.anzp());
					totalSize.anzo(Math.Max(size.anzn(), totalSize.anzn()));
					maxWidth = Math.Max(maxWidth, size.anzn());
					maxHeight = Math.Max(maxHeight, size.anzp());
				}
				savedWidth = maxWidth;
				savedHeight = maxHeight;
			}
		}
		// MarginLeft takes the widest padded label, and MarginTop and MarginRight take the largest
		// raw label width and height, which UpdateExtentOffset later rotates.
		closure.Owner.MarginLeft = totalSize.anzn();
		closure.Owner.MarginTop = maxWidth;
		closure.Owner.MarginRight = maxHeight;
		closure.Owner.__n00beed2b3d19a252e868c05d(Math.Max(totalSize.anzp(), labelSize.anzp()));
		// If LabelInfo's qid reports bgnu(), the tick labels and the MeasureLabel size take the
		// larger width; otherwise the two widths are added.
		if (closure.Owner.LabelInfo != null && closure.Owner.LabelInfo.qid.bgnu())
		{
			closure.Owner.SetExtentY(Math.Max(totalSize.anzn(), labelSize.anzn()));
		}
		else
		{
			closure.Owner.SetExtentY(totalSize.anzn() + labelSize.anzn());
		}
		closure.Owner.Shape = closure.Owner.bbae();
		ref ClipRegion shape = ref closure.Owner.Shape;
		double lineHeight = default(double);
		shape.zoq(shape.zop() + (closure.Owner.LabelStyle.one(ResolveHost().agvs()).ceap(dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.DefaultFontFamily, out lineHeight) / 2.0));
	}

	/// <summary>
	/// Acts only when the definition reports cehv() and ceht().bhmo() is nonzero. It stores that
	/// angle, rotates the MarginTop by MarginRight box, and sets the extent to the rotated width
	/// plus half the label height, either maxed with LabelInfo's bbai() or added to it.
	/// </summary>
	public void UpdateExtentOffset()
	{
		AxisContext axis = ((ChartModel2)(object)ResolveHost().agvv()).bvuf;
		if (axis.Definition == null || !axis.Definition.cehv())
		{
			return;
		}
		if (axis.Definition.ceht().bhmo() != 0)
		{
			axis.LabelAngle = axis.Definition.ceht().bhmo();
			ImageSize size = dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.GetRotatedBounds(axis.MarginTop, axis.MarginRight, axis.LabelAngle);
			if (axis.LabelInfo != null && axis.LabelInfo.qid.bgnu())
			{
				axis.SetExtentY(Math.Max(axis.LabelInfo.bbai(), size.anzn() + axis.MarginRight / 2.0));
			}
			else
			{
				axis.SetExtentY((axis.LabelInfo != null ? axis.LabelInfo.bbai() : 0.0) + size.anzn() + axis.MarginRight / 2.0);
			}
		}
	}

	internal override void Render(DrawingContext2 context)
	{
		AxisContext axis = ((ChartModel2)(object)ResolveHost().agvv()).bvuf;
		AxisContext crossAxis = ((ChartModel2)(object)ResolveHost().agvv()).bvug;
		if (axis.Definition == null || !axis.Definition.cehv())
		{
			PlaceLabelDefault(context, axis);
			return;
		}
		double endValue = axis.GetEndValue();
		double majorStep = axis.GetMajorStep().GetStep();
		double minorStep = axis.GetMinorStep().GetStep();
		int categoryCount = (int)endValue;
		// An extent from __nc0b8d37c6f2aec5ff772d7c5() of 300 with endValue 5 gives 60 per
		// category, so label centres fall at 30, 90, 150 and so on past the axis origin.
		double categorySize = axis.__nc0b8d37c6f2aec5ff772d7c5() / (double)categoryCount;
		System.Numerics.Vector2 position = GetLabelOrigin(axis, crossAxis, categorySize);
		if (axis.Definition.ceht().bhmq())
		{
			foreach (LabelSet labels in axis.DrawState)
			{
				int last = Math.Min(categoryCount - 1, labels.abfg() - 1);
				// Walks from the last category down while the position advances one slice per
				// step; with ceid() the index is mirrored.
				for (int i = last; i >= 0; i--)
				{
					int index = ((!axis.Definition.ceid()) ? i : (last - i));
					Shape labelShape = labels[index]?.Style;
					if (labelShape != null)
					{
						ImageSize size = dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.MeasureLayout(labelShape);
						System.Numerics.Vector2 labelPosition = GetLabelPosition(axis, crossAxis, position, size);
						DrawRotatedLabel(context, labelShape, axis.LabelAngle, labelPosition.X, labelPosition.Y, AxisRenderer4.LabelAnchor.End, AxisRenderer4.LabelAnchor.Center, null, null);
					}
					position.Y += (float)categorySize;
				}
			}
		}
		float majorStart = default(float);
		float majorEnd = default(float);
		float minorStart = default(float);
		float minorEnd = default(float);
		ComputeLabelOffsets(axis, false, ref majorStart, ref majorEnd, ref minorStart, ref minorEnd);
		System.Numerics.Vector2[] points = new System.Numerics.Vector2[2];
		// Minor ticks use only odd slices, so they skip the major tick positions. For example,
		// endValue 5 with minor step 0.5 gives 10 slices, with ticks at 1, 3, 5, 7 and 9.
		if (axis.StartOverlap != 0 && !axis.ScaleBounds.clek())
		{
			int minorCount = (int)(endValue / minorStep);
			double minorSize = axis.__nc0b8d37c6f2aec5ff772d7c5() / (double)minorCount;
			position.Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
			for (int i = 1; i <= minorCount - 1; i += 2)
			{
				points[0].X = minorStart;
				points[0].Y = (float)((double)position.Y + minorSize * (double)i);
				points[1].X = minorEnd;
				points[1].Y = points[0].Y;
				context.DrawLine(axis.ScaleBounds, points[0], points[1]);
			}
		}
		if (axis.EndOverlap != 0 && !axis.ScaleBounds.clek())
		{
			// Major ticks include both ends: endValue 5 with step 1 draws six lines, at slices 0
			// through 5.
			int majorCount = (int)(endValue / majorStep);
			double majorSize = axis.__nc0b8d37c6f2aec5ff772d7c5() / (double)majorCount;
			position.Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
			for (int j = 0; j <= majorCount; j++)
			{
				points[0].X = majorStart;
				points[0].Y = (float)((double)position.Y + majorSize * (double)j);
				points[1].X = majorEnd;
				points[1].Y = points[0].Y;
				context.DrawLine(axis.ScaleBounds, points[0], points[1]);
			}
		}
		// The crossing value is clamped into the cross axis range. On 0..10, a ceib() of 15
		// becomes 10, which counts as the maximum and skips the line.
		double crossValue = Math.Max(crossAxis.GetStartValue(), Math.Min(axis.Definition.ceib(), crossAxis.GetEndValue()));
		bool atMaximum = crossValue >= crossAxis.GetEndValue() || axis.Definition.cehz() == AxisBoundKind.Maximum;
		if (!axis.ScaleBounds.clek() && !atMaximum)
		{
			// Maps linearly onto the cross axis: a value of 2.5 on 0..10 with zor() 200 lands 50
			// past __n7fde14e6bc13069f581f134e().
			double lineX = crossAxis.__n7fde14e6bc13069f581f134e() + (crossValue - crossAxis.GetStartValue()) * crossAxis.Shape.zor() / (crossAxis.GetEndValue() - crossAxis.GetStartValue());
			points[0].X = (float)lineX;
			points[0].Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
			points[1].X = (float)lineX;
			points[1].Y = (float)(axis.__n3e0d2b46ee5544d0a1c75fee() + axis.__nc0b8d37c6f2aec5ff772d7c5());
			if (axis.EndOverlap != 0)
			{
				points[0].Y -= (float)axis.ScaleBounds.clej() / 2f;
				points[1].Y += (float)axis.ScaleBounds.clej() / 2f;
			}
			context.DrawLine(axis.ScaleBounds, points[0], points[1]);
		}
		PlaceLabelDefault(context, axis);
	}

	/// <summary>
	/// Unrotated labels start at the origin when the cross axis reports ceid() and end at it
	/// otherwise, centred on y. At ±90 degrees the box also shifts by half its width along y and by
	/// its height, or its width under ceid(), along x.
	/// </summary>
	private static System.Numerics.Vector2 GetLabelPosition(AxisContext axis, AxisContext crossAxis, System.Numerics.Vector2 origin, ImageSize size)
	{
		float width = (float)size.anzn();
		float height = (float)size.anzp();
		float x = (crossAxis.Definition.ceid() ? origin.X : (origin.X - width));
		float y = origin.Y - height / 2f;
		if (axis.LabelAngle == 0)
		{
			return new System.Numerics.Vector2(x, y);
		}
		if (!crossAxis.Definition.ceid())
		{
			if (axis.LabelAngle == 90)
			{
				y += width / 2f;
				x -= height;
			}
			else if (axis.LabelAngle == -90)
			{
				y -= width / 2f;
				x -= height;
			}
			else
			{
				x -= height / 2f;
			}
		}
		else if (axis.LabelAngle == 90)
		{
			y += width / 2f;
			x -= width;
		}
		else if (axis.LabelAngle == -90)
		{
			y -= width / 2f;
			x -= width;
		}
		else if (axis.LabelAngle < 0)
		{
			y = origin.Y - width / 2f - height;
			x -= width / 2f;
		}
		else
		{
			y = origin.Y + width / 2f;
			x -= width / 2f;
		}
		return new System.Numerics.Vector2(x, y);
	}

	/// <summary>
	/// Except at ±90 degrees, the origin moves off the axis by the cross axis's TickLengthX * 1.5 +
	/// 4. The side follows the same XOR as the override above, and y starts at the middle of the
	/// first category.
	/// </summary>
	private static System.Numerics.Vector2 GetLabelOrigin(AxisContext axis, AxisContext crossAxis, double categorySize)
	{
		double offset = ((Math.Abs(axis.LabelAngle) != 90) ? (crossAxis.TickLengthX * 1.5 + 4.0) : 0.0);
		double x = ((crossAxis.Definition.ceid() ^ (axis.Definition.cehz() == AxisBoundKind.Maximum)) ? (axis.Shape.zpb() + offset) : (axis.Shape.zpd() - axis.LayoutX - offset));
		return PointFactory.bpiv(x, axis.__n3e0d2b46ee5544d0a1c75fee() + categorySize / 2.0);
	}

	/// <summary>
	/// The end value is the largest marker count of any series, giving one category per marker; an
	/// empty collection leaves the end at 0.
	/// </summary>
	private static void InitializeScale(AxisContext axis)
	{
		SeriesCollection seriesCollection = axis.Definition.cegv().pua();
		int maxCount = 0;
		foreach (SeriesState series in seriesCollection)
		{
			maxCount = Math.Max(maxCount, series.GetMarkerCount());
		}
		axis.SetStartValue(0.0);
		axis.SetEndValue(maxCount);
		axis.SetMajorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(1.0));
		axis.SetMinorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd(0.5));
		axis.TickLengthX = 2.9;
		axis.TickLengthY = 2.4;
	}

	/// <summary>
	/// When pub() gives no labels, builds one set numbered 1 up to the end value, formatted
	/// invariantly; an end of 3 gives "1", "2", "3".
	/// </summary>
	private static void InitializeLabels(AxisContext axis)
	{
		axis.DrawState = axis.Definition.cegv().pub();
		if (axis.DrawState == null)
		{
			axis.DrawState = new ValueSeries(axis.Definition.cegv());
			LabelSet labels = axis.DrawState.AddValue(null);
			for (double value = axis.GetStartValue() + 1.0; value <= axis.GetEndValue(); value++)
			{
				labels.abfj(value.ToString(CultureInfo.InvariantCulture));
			}
		}
	}

	private sealed class LabelStyleClosure
	{
		public AxisContext Owner;

		public Action<CellFormat> styleAction;

		/// <summary>
		/// Angle 0 centres the text, positive angles align it left and negative angles align it
		/// right.
		/// </summary>
		internal void ApplyLabelStyle(CellFormat format)
		{
			format.aqub(Owner.LabelStyle.ond(Owner.LabelFont));
			format.aqtm((Owner.LabelAngle == 0) ? TextAlignment.Center : ((Owner.LabelAngle > 0) ? TextAlignment.Left : TextAlignment.Right));
		}
	}
}
