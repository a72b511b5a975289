/*
 * Lays out and draws category labels placed evenly around an ellipse for a chart axis.
 * GetLayoutInfo builds an AxisContext: it sets the scale from the series marker counts, applies
 * the label settings, creates the labels and resolves the bounds. LayoutElements measures each
 * label of the axis held on the chart model and stores the summed and the largest extents in that
 * axis's four margins. Render reads the same axis back. It steps the angle from -90 degrees,
 * places each label on the ellipse and shifts it by an amount chosen from the angle's sector.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Versioning;

#nullable enable

internal sealed class ChartBuilder3 : SeriesLabelBase
{
	private sealed class LabelStyleContext
	{
		public AxisContext Axis;

		public Action<CellFormat> StyleAction;

		public LabelStyleContext()
		{
		}

		/// <summary>
		/// Sets the label font style and picks the alignment from the axis label angle: positive
		/// angles align left, negative angles align right and zero centers.
		/// </summary>
		internal void ApplyLabelStyle(CellFormat format)
		{
			format.aqub(Axis.LabelStyle.ond(Axis.LabelFont));
			format.aqtm((Axis.LabelAngle != 0) ? ((Axis.LabelAngle > 0) ? TextAlignment.Left : TextAlignment.Right) : TextAlignment.Center);
		}
	}

	/// <summary>
	/// Treats two doubles as equal when they agree after Math.Round to three decimals, so 1.0004
	/// and 1.0001 both become 1.0. GetHashCode rounds the same way, so values that compare equal
	/// also hash equally.
	/// </summary>
	private sealed class RoundedDoubleComparer : IEqualityComparer<double>
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public static readonly RoundedDoubleComparer Instance = new RoundedDoubleComparer();

		public bool Equals(double first, double second)
		{
			return Math.Round(first, 3) == Math.Round(second, 3);
		}

		public int GetHashCode(double value)
		{
			return Math.Round(value, 3).GetHashCode();
		}
	}

	internal ChartBuilder3(ChartContext2 context)
		: base(context)
	{
	}

	internal override ChartElement GetLayoutInfo()
	{
		// The axis is returned even when the host has no definition; in that case it gets no scale
		// and no labels.
		AxisContext axis = new AxisContext();
		axis.Definition = ResolveHost().agvu().ptw();
		if (axis.Definition != null)
		{
			ChartModel2 model = (ChartModel2)ResolveHost().agvv();
			// The scale must be set first, because InitializeLabels reads the start and end values
			// it sets.
			InitializeScale(axis);
			ApplyLabelSettings(axis, model.bvut());
			InitializeLabels(axis);
			AxisRenderer4.ResolveBounds(axis);
			AxisRenderer4.ResolveMarginBounds(axis);
		}
		return axis;
	}

	internal override void LayoutElements()
	{
		LabelStyleContext styleContext = new LabelStyleContext();
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		styleContext.Axis = model.bvuf;
		_ = model.bvug;
		if (styleContext.Axis.Definition == null)
		{
			return;
		}
		// totalSize collects the summed anzn and the largest anzp, maxWidth the largest anzn, and
		// maxHeight the largest anzp. These four values become the margins at the end.
		ImageSize totalSize = default(ImageSize);
		double maxWidth = 0.0;
		double maxHeight = 0.0;
		// Allows one restart. The first time a multi-entry label holds a CharsetDetector entry
		// with ddpy set, the pass starts over with unbounded size and no offset. The flag is then
		// false, so the pass cannot restart again.
		bool applyOffset = true;
		if (styleContext.Axis.Definition.cehv() && styleContext.Axis.DrawState.capy() > 0)
		{
			double endValue = styleContext.Axis.GetEndValue();
			ImageSize bounds = new ImageSize(double.MaxValue, double.MaxValue);
			bool isBetweenTicks = styleContext.Axis.Definition.cegp();
			LabelSet labels = styleContext.Axis.DrawState[0];
			// The label count is capped at the end value, plus one when cegp holds; for example, 6
			// labels with end value 4 and cegp true give 5 measured labels.
			int count = Math.Min(labels.abfg(), (int)endValue + (isBetweenTicks ? 1 : 0));
			bool offsetFlag = false;
			if (applyOffset && count > 0)
			{
				bounds.anzo(SeriesLabelBase.ComputeOffset(ResolveHost(), count, false, out offsetFlag));
			}
			for (int i = 0; i < count; i++)
			{
				LabeledValue label = labels[i];
				if (label == null)
				{
					continue;
				}
				string text = label.GetLabel();
				// The style delegate is created once and cached on the context, so every label
				// reuses the same Action.
				Action<CellFormat> action = styleContext.StyleAction;
				if (action == null)
				{
					action = styleContext.ApplyLabelStyle;
					styleContext.StyleAction = action;
				}
				label.Style = cwai(text, bounds, action, out ImageSize labelSize);
				BlockState state = (BlockState)label.Style.wtm();
				if (state.EntryCount() > 1)
				{
					bool hasDetectedEntry = false;
					for (int j = 0; j < state.EntryCount(); j++)
					{
						PageLayout3 entry = state.GetEntry(j);
						if (ReferenceEquals(entry.apqa, entry.apqb))
						{
							CharsetDetector? detector = entry.apqa as CharsetDetector;
							if (detector != null && detector.ddpy != null)
							{
								hasDetectedEntry = true;
								break;
							}
						}
					}
					if (hasDetectedEntry && applyOffset)
					{
						styleContext.Axis.Index = 0;
						totalSize = default(ImageSize);
						maxWidth = 0.0;
						applyOffset = false;
						bounds = new ImageSize(double.MaxValue, double.MaxValue);
						// Setting i to -1 lets the loop's increment start again at label 0.
						i = -1;
						continue;
					}
				}
				// Index counts the labels whose anzn extent is positive.
				if (labelSize.anzn() > 0.0)
				{
					styleContext.Axis.Index++;
				}
				// When cegp holds, half of the first label's anzn goes to LayoutY, and half of the
				// anzn of the label at the set's final index goes to LayoutWidth.
				if (i == 0)
				{
					if (styleContext.Axis.Definition.cegp())
					{
						styleContext.Axis.LayoutY = labelSize.anzn() / 2.0;
					}
				}
				else if (i == labels.abfg() - 1 && styleContext.Axis.Definition.cegp())
				{
					styleContext.Axis.LayoutWidth = labelSize.anzn() / 2.0;
				}
				totalSize.anzq(Math.Max(labelSize.anzp(), totalSize.anzp()));
				// Labels whose text contains this table string do not raise maxHeight.
				maxHeight = Math.Max((!text.Contains(StringTable.GetLabel(-535622479))) ? labelSize.anzp() : 0.0, maxHeight);
				totalSize.anzo(totalSize.anzn() + labelSize.anzn());
				maxWidth = Math.Max(maxWidth, labelSize.anzn());
			}
		}
		styleContext.Axis.MarginLeft = totalSize.anzn();
		styleContext.Axis.MarginTop = maxWidth;
		styleContext.Axis.MarginRight = totalSize.anzp();
		styleContext.Axis.MarginBottom = maxHeight;
	}

	internal override void Render(DrawingContext2 context)
	{
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		AxisContext axis = model.bvuf;
		_ = model.bvug;
		ClipRegion plotArea = model.bvui.bbae();
		if (axis.Definition == null || !axis.Definition.cehv())
		{
			return;
		}
		// The center is the plot area's zpf/zpg point, and the radii are the axis bounds' zpf
		// minus zon and zpg minus zop.
		System.Numerics.Vector2 center = PointFactory.bpiv(plotArea.zpf(), plotArea.zpg());
		ClipRegion bounds = axis.bbae();
		double x = bounds.zpf();
		bounds = axis.bbae();
		double radiusX = x - bounds.zon();
		ClipRegion bounds2 = axis.bbae();
		double y = bounds2.zpg();
		ClipRegion bounds3 = axis.bbae();
		System.Numerics.Vector2 radius = PointFactory.bpiv(radiusX, y - bounds3.zop());
		// Labels are spaced 360 / end value degrees apart from -90 degrees, so an end value of 4
		// puts them at -90, 0, 90 and 180. The angle keeps growing across label sets instead of
		// starting over for each set.
		float step = 360f / (float)axis.GetEndValue();
		float angle = -90f;
		foreach (LabelSet item in axis.DrawState)
		{
			for (int i = 0; i < axis.GetEndValue() && i < item.abfg(); i++)
			{
				Shape? shape = item[i]?.Style;
				if (shape == null)
				{
					continue;
				}
				ImageSize size = dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.MeasureLayout(shape);
				// The anchor follows the label angle the same way the alignment does: zero gives
				// Center, positive gives Near and negative gives Far.
				AxisRenderer4.LabelAnchor anchor = (axis.LabelAngle == 0) ? AxisRenderer4.LabelAnchor.Center : ((axis.LabelAngle > 0) ? AxisRenderer4.LabelAnchor.Near : AxisRenderer4.LabelAnchor.Far);
				double offsetX = ComputeLabelOffsetX(axis, size, angle);
				double offsetY = ComputeLabelOffsetY(axis, size, angle);
				// The point on the ellipse is the cosine and sine of the angle in radians, scaled
				// by the two radii; at -90 degrees this is (center.X, center.Y - radius.Y).
				double labelX = center.X + radius.X * Math.Cos((double)angle * (Math.PI / 180.0));
				double labelY = center.Y + radius.Y * Math.Sin((double)angle * (Math.PI / 180.0));
				DrawRotatedLabel(context, shape, axis.LabelAngle, labelX - offsetX, labelY - offsetY, anchor, AxisRenderer4.LabelAnchor.Center, null, null);
				angle += step;
			}
		}
	}

	/// <summary>
	/// Gives the horizontal shift that is subtracted from the ellipse point. The base is
	/// MarginBottom at label angle -90, its negative at 90, and 0 otherwise. Angles in (-90, 70)
	/// use only the base, halved at label angle 90. Angles beyond ±90 add the full anzn extent,
	/// with the base halved at label angle -90. All other angles add half the extent. For example,
	/// angle 180 with extent 40 and label angle 0 gives 40.
	/// </summary>
	private static double ComputeLabelOffsetX(AxisContext axis, ImageSize size, float angle)
	{
		double offset = ((axis.LabelAngle == -90) ? axis.MarginBottom : ((axis.LabelAngle == 90) ? (0.0 - axis.MarginBottom) : 0.0));
		if ((double)angle > -90.0 && (double)angle < 70.0)
		{
			if (axis.LabelAngle == 90)
			{
				offset /= 2.0;
			}
			return offset;
		}
		if ((double)angle > 90.0 || (double)angle < -90.0)
		{
			if (axis.LabelAngle == -90)
			{
				offset /= 2.0;
			}
			return size.anzn() + offset;
		}
		return size.anzn() / 2.0 + offset;
	}

	/// <summary>
	/// Gives the vertical shift. The base is MarginBottom unless the label angle is 0. Angles in
	/// (70, 110) use only the base, angles in (-110, -70) add the full anzp extent, and all others
	/// add half of it; for example, extent 12 at angle 0 with label angle 0 gives 6.
	/// </summary>
	private static double ComputeLabelOffsetY(AxisContext axis, ImageSize size, float angle)
	{
		double offset = ((axis.LabelAngle == 0) ? 0.0 : axis.MarginBottom);
		if ((double)angle > 70.0 && (double)angle < 110.0)
		{
			return offset;
		}
		if ((double)angle > -110.0 && (double)angle < -70.0)
		{
			return size.anzp() + offset;
		}
		return size.anzp() / 2.0 + offset;
	}

	/// <summary>
	/// The end value is the largest marker count over all series, minus one when cegp holds and
	/// that count is above 1, so five markers give 4 and one marker stays 1. Major and minor steps
	/// that are NaN in the definition fall back to 1.0 and 0.5.
	/// </summary>
	private static void InitializeScale(AxisContext axis)
	{
		SeriesCollection series = axis.Definition.cegv().pua();
		int maxCount = 0;
		foreach (SeriesState item in series)
		{
			maxCount = Math.Max(maxCount, item.GetMarkerCount());
		}
		axis.SetStartValue(0.0);
		axis.SetEndValue(maxCount - ((axis.Definition.cegp() && maxCount > 1) ? 1 : 0));
		axis.SetMajorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd((!double.IsNaN(axis.Definition.cehd())) ? axis.Definition.cehd() : 1.0));
		axis.SetMinorStep(new dje_zJ4PW47SENJA7K7AQ7AC5PEGSD92RXG84BS_ejd((!double.IsNaN(axis.Definition.cehh())) ? axis.Definition.cehh() : 0.5));
		axis.TickLengthX = 2.9;
		axis.TickLengthY = 2.4;
	}

	private static void InitializeLabels(AxisContext axis)
	{
		// Labels already supplied by the definition are used as they are. Otherwise one generated
		// set holds formatted values from start + 1 up to the end value in steps of 1, such as 1,
		// 2, 3, 4 for start 0 and end 4.
		axis.DrawState = axis.Definition.cegv().pub();
		if (axis.DrawState != null)
		{
			return;
		}
		axis.DrawState = new ValueSeries(axis.Definition.cegv());
		LabelSet labels = axis.DrawState.AddValue(null);
		ILabelFormatter formatter = axis.Definition.cegv().pti();
		for (double value = axis.GetStartValue() + 1.0; value <= axis.GetEndValue(); value += 1.0)
		{
			labels.abfj(formatter.__n53b6659b15f1c7e17255cd76(value, axis.LabelText, axis.HasCustomScale()));
		}
	}
}
