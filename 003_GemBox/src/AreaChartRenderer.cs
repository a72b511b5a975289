/*
 * Lays out and draws a vertical value axis for a chart. CreateLayout builds a new AxisContext from
 * the host's definition and sizes its scale from the smallest and largest data weights.
 * ComputeLabels formats and measures each major-step label to set the axis margins and extent.
 * DrawAxis paints tick marks, labels and the axis line through a matrix that maps values to
 * drawing coordinates. ComputeLabels and DrawAxis read the axis contexts held on the chart model
 * (bvuf for this axis, bvug for the crossing axis), not the one CreateLayout returns.
 */
using System;
using System.Numerics;

internal sealed class AreaChartRenderer : SeriesLabelBase
{
	internal AreaChartRenderer(ChartContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// The result is the XOR of a flag on the other axis's definition (bvug) and whether this
	/// axis's bound kind is Maximum. If the flag is true and the bound is Maximum, the result is
	/// false; either condition alone gives true.
	/// </summary>
	protected override bool __n0dcf046056dc5c4fa5fbea75()
	{
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		AxisContext axis = model.bvuf;
		return model.bvug.Definition.ceid() ^ (axis.Definition.cehz() == AxisBoundKind.Maximum);
	}

	internal override ChartElement CreateLayout()
	{
		// A fresh context is built on every call. When the definition is null, this empty context
		// is returned as it is.
		AxisContext axis = new AxisContext() { Definition = ResolveHost().agvu().ptw() };

		// The scale, labels and bounds all need a definition.
		if (axis.Definition != null)
		{
			// SetupScale sets the value range and the tick lengths before the label and bound
			// steps run on this context.
			SetupScale(axis);
			ChartModel2 model = (ChartModel2)ResolveHost().agvv();
			ApplyLabelSettings(axis, model.bvut());
			BuildLabelInfo(axis, model.bvuv());
			AxisRenderer4.ResolveBounds(axis);
			AxisRenderer4.ResolveMarginBounds(axis);
		}

		return axis;
	}

	internal override void ComputeLabels()
	{
		ChartModel2 model = (ChartModel2)ResolveHost().agvv();
		AxisContext axis = model.bvuf;
		_ = model.bvug;
		if (axis.Definition == null)
			return;

		// The title is measured separately from the tick labels, and its width is later added to,
		// or maxed with, the label width.
		ImageSize size = MeasureLabel(axis);

		ImageSize labelsSize = default(ImageSize);
		double maxTextLength = 0d, maxLength = 0d;
		// autoSelected is cleared at most once, which limits the restart inside the loop to a
		// single retry.
		bool autoSelected = true;

		if (axis.Definition.cehv())
		{
			double y1 = axis.GetStartValue(), y2 = axis.GetEndValue();

			ILabelFormatter formatter = axis.Definition.cegv().pti();

			// An unbounded box imposes no wrap limit. On the first pass ComputeOffset may narrow
			// only the width.
			ImageSize labelSize = new ImageSize(double.MaxValue, double.MaxValue);

			axis.Definition.cegp();
			double[] array = System.Linq.Enumerable.ToArray<double>(axis.GetMajorStep().__nb837a9251c36072a9ea18da8(y1, y2, 0));

			int count = array.Length;
			bool wrapped = false;
			// This width limit applies only to the first pass. A restart resets labelSize to
			// unbounded, and this line does not run again.
			if (autoSelected && count > 0)
			{
				labelSize.SetWidth(SeriesLabelBase.ComputeOffset(ResolveHost(), count, true, out wrapped));
			}

			// DrawState is created lazily and seeded with one LabelSet, so index 0 always exists
			// below.
			if (axis.DrawState == null)
				axis.DrawState = new ValueSeries(model.bvue);
			if (axis.DrawState.capy() == 0) axis.DrawState.caqa(new LabelSet(new int?(0)));

			LabelSet labels = axis.DrawState[0];
			int index = 0;

			for (int i = 0; i < count; i++)
			{
				double value = axis.GetMajorStep().__nad0250f2b0a3b477d5cb10f2(array[i]);

				string text = formatter.FormatNumber(value, axis.LabelText, axis.HasCustomScale());

				// Text is appended only when no entry exists at this index yet. After a restart,
				// the texts already stored are kept and not added a second time.
				if (labels.abfg() <= index)
					labels.abfj(text);

				Shape shape = cwai(text, labelSize, format => { format.aqub(axis.LabelStyle.ond(axis.LabelFont)); format.aqtm(TextAlignment.Center); }, out ImageSize textSize);

				labels[index].Style = shape;

				BlockState state = (BlockState)shape.wtm();
				// When the shaped text spans several entries, the loop looks for an entry whose
				// two references are the same object and hold a detector with ddpy set.
				if (state.EntryCount() > 1)
				{
					bool hasCustomPoints = false;
					for (int j = 0; j < state.EntryCount(); j++)
					{
						PageLayout3 level = state.GetEntry(j);

						if ((object)level.apqa == (object)level.apqb)
						{
							CharsetDetector detector = level.apqa as CharsetDetector;
							if (detector != null && detector.ddpy != null)
							{
								hasCustomPoints = true;
								break;
							}
						}
					}

					// The restart clears the accumulators and drops the width limit. Setting i to
					// -1 makes the loop's i++ resume at 0.
					if (hasCustomPoints && autoSelected)
					{
						labelsSize = default(ImageSize);
						maxTextLength = 0d;
						maxLength = 0d;
						autoSelected = false;
						labelSize = new ImageSize(double.MaxValue, double.MaxValue);
						i = -1;
						index = 0;
						continue;
					}
				}

				// Heights are stacked while the width keeps the maximum. For example, labels of
				// 20x10 and 30x12 give 30 wide and 22 high.
				labelsSize.SetHeight(labelsSize.GetHeight() + textSize.GetHeight());
				labelsSize.SetWidth(System.Math.Max(textSize.GetWidth(), labelsSize.GetWidth()));

				maxTextLength = System.Math.Max(maxTextLength, textSize.GetWidth());
				maxLength = System.Math.Max(maxLength, textSize.GetHeight());
				index++;
			}
		}

		// MarginLeft and MarginTop both end up holding the widest label width, and MarginRight
		// holds the tallest label height.
		axis.MarginLeft = labelsSize.GetWidth();
		axis.MarginTop = maxTextLength;
		axis.MarginRight = maxLength;

		// When the LabelInfo flag holds, the title and labels share space, so the extent is their
		// maximum; otherwise the widths are summed. For example, labels 30 wide with a title 12
		// wide give 30 or 42.
		if (axis.LabelInfo != null && axis.LabelInfo.qid.bgnu())
		{
			axis.SetExtentY(System.Math.Max(labelsSize.GetWidth(), size.GetWidth()));
		}
		else
		{
			axis.SetExtentY(labelsSize.GetWidth() + size.GetWidth());
		}

		axis.Shape = axis.bbae();
		ref ClipRegion shapeRegion = ref axis.Shape;
		// The shape region is grown by half of a size measured from the label style's font.
		shapeRegion.zoq(shapeRegion.zop() + axis.LabelStyle.one(ResolveHost().agvs()).ceap(dje_z65QCTSTBABL6HJMYPQQJZA8Z8V4A_ejd.DefaultFontFamily, out double _) / 2d);
	}

	internal override void DrawAxis(DrawingContext2 context)
	{
		AxisContext axis = ((ChartModel2)ResolveHost().agvv()).bvuf;
		AxisContext other = ((ChartModel2)ResolveHost().agvv()).bvug;

		if (axis.Definition != null && axis.Definition.cehv())
		{
			double y1 = axis.GetStartValue(), y2 = axis.GetEndValue();

			// The matrix translates by the negated axis x and the start value, scales Y by the
			// axis length over the value range, then translates to the axis origin. For a 0..100
			// range on a length of 200, each value unit becomes 2 units.
			Matrix3x2 matrix = Matrix3x2.Identity;
			MatrixOps.vgw(ref matrix, -axis.__n7fde14e6bc13069f581f134e(), -y1);
			MatrixOps.vgr(ref matrix, 1d, axis.__nc0b8d37c6f2aec5ff772d7c5() / (y2 - y1));
			MatrixOps.vgv(ref matrix, axis.__n7fde14e6bc13069f581f134e(),
				axis.__n3e0d2b46ee5544d0a1c75fee());

			float majorTickMarkX1 = 0;
			float majorTickMarkX2 = 0;
			float minorTickMarkX1 = 0;
			float minorTickMarkX2 = 0;
			ComputeLabelOffsets(axis, false, ref majorTickMarkX1, ref majorTickMarkX2, ref minorTickMarkX1,
				ref minorTickMarkX2);

			Vector2[] vector = new Vector2[2];

			ILabelFormatter labelPro = axis.Definition.cegv().pti();

			foreach (double value in axis.GetMajorStep().__nb837a9251c36072a9ea18da8(y1, y2, 0))
			{
				// Values are mirrored so that larger values sit higher. In a 0..100 range, value
				// 25 becomes 75 before the matrix is applied.
				double y = y2 - value + y1;
				// Major ticks are drawn only when EndOverlap is nonzero and ScaleBounds.clek() is
				// false.
				if (axis.EndOverlap != 0 && !axis.ScaleBounds.clek())
				{
					vector[0].X = majorTickMarkX1;
					vector[0].Y = (float)y;
					vector[1].X = majorTickMarkX2;
					vector[1].Y = (float)y;

					MatrixOps.vgu(in matrix, vector);

					context.DrawLine(axis.ScaleBounds, vector[0], vector[1]);
				}

				if (axis.Definition.ceht().bhmq() && !axis.GetMajorStep().__n5480157d6da192bf978ca1ce(value, y2))
				{
					Brush3 brush;
					string label = labelPro.FormatNumber(axis.GetMajorStep().__nad0250f2b0a3b477d5cb10f2(value), axis.LabelText,
						axis.HasCustomScale(), out brush);

					Shape labelRendererPro = cwai(label, axis.LabelStyle.ond(axis.LabelFont), out ImageSize size);
					if (labelRendererPro != null)
					{
						// The label's right edge sits TickLengthX short of the axis x plus its
						// offset. Y is shifted by GetCategoryOffset before the matrix is applied.
						Vector2 position = PointFactory.bpiv(
							axis.__n7fde14e6bc13069f581f134e() + axis.__n8f46ca9a91c880aa6d72f76f() - axis.TickLengthX -
							size.GetWidth(), y - GetCategoryOffset(axis));

						float width = (float)size.GetWidth();
						float height = (float)size.GetHeight();

						position = MatrixOps.vgu(in matrix, in position);

						// This centres the label on its tick. Labels at plus or minus 90 degrees
						// move by half their width in Y and by their full height in X; any other
						// nonzero angle moves by half the height in X.
						position.Y -= height / 2f;

						if (axis.LabelAngle == 90)
						{
							position.Y += width / 2f;
							position.X -= height;
						}
						else if (axis.LabelAngle == -90)
						{
							position.Y -= width / 2f;
							position.X -= height;
						}
						else if (axis.LabelAngle != 0)
						{
							position.X -= height / 2f;
						}

						DrawRotatedLabel(context, labelRendererPro, axis.LabelAngle, position.X, position.Y, AxisRenderer4.LabelAnchor.End,
							AxisRenderer4.LabelAnchor.Center, null, null);
					}
				}
			}

			// Minor ticks use StartOverlap as their switch instead of EndOverlap.
			foreach (double value in axis.GetMinorStep().__nb837a9251c36072a9ea18da8(y1, y2, 0))
			{
				double y = y2 - value + y1;
				if (axis.StartOverlap != 0 && !axis.ScaleBounds.clek())
				{
					vector[0].X = minorTickMarkX1;
					vector[0].Y = (float)y;
					vector[1].X = minorTickMarkX2;
					vector[1].Y = (float)y;

					MatrixOps.vgu(in matrix, vector);

					context.DrawLine(axis.ScaleBounds, vector[0], vector[1]);
				}
			}

			{
				// The cross value is clamped into the other axis's range. With a range of 0..10
				// and ceib() at 15, it becomes 10, which equals the end, so the line is hidden.
				double crossValue = System.Math.Max(other.GetStartValue(),
					System.Math.Min(axis.Definition.ceib(), other.GetEndValue()));

				bool hidden = crossValue >= other.GetEndValue() || axis.Definition.cehz() == AxisBoundKind.Maximum;
				if (!axis.ScaleBounds.clek() && !hidden)
				{
					vector[0].X = (float)(axis.__n7fde14e6bc13069f581f134e() +
						axis.__n8f46ca9a91c880aa6d72f76f());
					vector[0].Y = (float)axis.__n3e0d2b46ee5544d0a1c75fee();
					vector[1].X = (float)(axis.__n7fde14e6bc13069f581f134e() +
						axis.__n8f46ca9a91c880aa6d72f76f());
					vector[1].Y = (float)(axis.__n3e0d2b46ee5544d0a1c75fee() + axis.__nc0b8d37c6f2aec5ff772d7c5());

					// When major ticks are drawn, the line is lengthened at each end by half of
					// ScaleBounds.clej().
					if (axis.EndOverlap != 0)
					{
						vector[0].Y -= (float)(axis.ScaleBounds.clej() / 2.0);
						vector[1].Y += (float)(axis.ScaleBounds.clej() / 2.0);
					}

					context.DrawLine(axis.ScaleBounds, vector[0], vector[1]);
				}
			}
		}

		// This runs even when the axis has no definition.
		PlaceLabelDefault(context, axis);
	}

	/// <summary>
	/// Returns 1 by default, 365 for year units or 30 for month units on a custom scale, then
	/// halves the result when cegp() is false. For example, months with cegp() false give 15.
	/// </summary>
	private static double GetCategoryOffset(AxisContext axis)
	{
		double result = 1d;
		if (axis.HasCustomScale())
		{
			if (axis.Definition.cehl() == DateUnit.Years)
			{
				result = 365d;
			}

			if (axis.Definition.cehl() == DateUnit.Months)
			{
				result = 30d;
			}
		}

		if (!axis.Definition.cegp())
		{
			return result / 2d;
		}

		return result;
	}

	private void SetupScale(AxisContext axis)
	{
		GetValueRange(axis, out double minValue, out double maxValue);
		LayoutRange(axis, minValue, maxValue);

		axis.TickLengthX = 2.9;
		axis.TickLengthY = 2.4;
	}

	/// <summary>
	/// Only non-NaN weights count. With no values, or all NaN, min stays double.MaxValue and max
	/// stays double.MinValue.
	/// </summary>
	private static void GetValueRange(AxisContext axis, out double minValue, out double maxValue)
	{
		minValue = double.MaxValue;
		maxValue = double.MinValue;

		foreach (LabelSet row in axis.Definition.cegv().pub())
		{
			foreach (LabeledValue item in row)
			{
				if (!double.IsNaN(item.GetWeight()))
				{
					minValue = System.Math.Min(minValue, item.GetWeight());
					maxValue = System.Math.Max(maxValue, item.GetWeight());
				}
			}
		}
	}
}
