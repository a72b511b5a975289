/*
 * Lays out and draws chart data labels in three steps that share state through each context's
 * Graph object. GetLayoutInfo creates a LabelInfo2 for each context in model.bvuk when
 * model.bvue.pue() or the context's Config.ambl() is true. It fills that object from the context's
 * options, from the model-wide ones, or from fixed fallbacks when neither exists. LayoutElements
 * then builds one PlotOptions per point into Graph.cata, using GetLabelTexts to choose the text,
 * and calls OnLayoutChanged if any label was produced. Render draws the frames and text stored in
 * those PlotOptions and skips contexts without them.
 */
using System.Linq;

internal abstract class ChartDataLabelLayout : ChartTextLayout
{
    internal abstract void OnLayoutChanged();

    protected ChartDataLabelLayout(ChartContext2 context) : base(context) { }

    internal override ChartElement GetLayoutInfo()
    {
        var model = (ChartModel2)this.ResolveHost().agvv();

        foreach (var context in model.bvuk)
        {
            // A context that fails this test gets no new Graph here. LayoutElements skips any
            // context whose Graph is null.
            if (model.bvue.pue() || context.Config.ambl())
            {
                var info = new LabelInfo2
                {
                    casy = model
                };

                // Options set on the context take precedence over the model-wide options from
                // bvue.pud().
                var options = context.Config.ambk() ?? model.bvue.pud();
                if (options == null)
                {
                    info.catb = StringTable.GetLabel(-535580147);
                    info.catc = model.bvuu();
                    info.catd = BorderColor.bzkb;
                    info.cate = LabelPosition.InsideEnd;
                }
                else
                {
                    info.casz = options;
                    info.catb = options.GetCaption().Length > 0 ? options.GetCaption() : StringTable.GetLabel(-535580147);
                    info.catc = options.cksv();
                    info.catd = AxisScaleMapper.awqo(options.cksv(), BorderColor.bzkb);
                    // The cutoff value serves as the label position when one is set. Otherwise
                    // hec.LeftCenter is cast to LabelPosition.
                    info.cate = (LabelPosition)(options.HasCutoff() ? options.GetCutoff() : hec.LeftCenter);
                    info.catf = options.GetShowLabels();
                    info.catg = options.GetShowGridlines();
                    info.cath = options.GetShowMarkers();
                    info.cati = options.GetShowLegendEntries();
                    info.catj = options.GetCategoryNames();
                    info.catk = options.GetTitle();
                }

                context.Graph = info;
            }
        }

        // The result reaches later steps through context.Graph, not through this return value.
        return null;
    }

    internal override void LayoutElements()
    {
        var model = (ChartModel2)this.ResolveHost().agvv();

        bool hasLabels = false;
        foreach (var context in model.bvuk)
        {
            if (context.Graph != null)
            {
                string[] texts;
                bool hasFrame;

                string defaultTitle = context.Graph.catk ?? StringTable.GetLabel(-535621664);
                // Per-point series numbers are built only when cati is set and aood exists. They
                // come from the widths in aood.
                int[] seriesIndices = context.Graph.cati && context.aood != null ? ArrayConverter.bphr(context.aood.Select(x => x.GetWidth())) : null;
                TextStyle3 defaultStyle = context.Graph.catc.ond(context.Graph.catd);
                // The point count comes from aood when present and otherwise from
                // Config.amaq().capy(). The loop below indexes amaq() with the same index, so that
                // list must cover every point.
                int count = context.aood?.Length ?? context.Config.amaq().capy();

                context.Graph.cata = new PlotOptions[count];
                ImageSize maxSize = context.aoog;
                // A zero width or height would leave no room for text, so ChartTextLayout.cwab is
                // used instead.
                if (maxSize.anzn() == 0 || maxSize.anzp() == 0)
                {
                    maxSize = ChartTextLayout.cwab;
                }

                for (var index = 0; index < count; index++)
                {
                    SeriesOptions pointOptions;
                    // A per-point override is taken only when anoj() is true for that point.
                    // Otherwise the shared options apply.
                    pointOptions = context.Config.amaq()[index].anoj() ? context.Config.amaq()[index]?.anoi() : null;
                    double value = context.aood?[index].GetWidth() ?? context.Config.amaq()[index].anoc();
                    string title = pointOptions?.GetTitle() ?? defaultTitle;
                    TextStyle3 style = pointOptions?.cksv() ?? defaultStyle;
                    texts = GetLabelTexts(pointOptions, context, model, value, index, seriesIndices != null ? seriesIndices[index] : 0).ToArray();
                    // When no text is produced, or only the one specific label, the category name
                    // for this point is used. If no category name exists, the slot in cata stays
                    // null and Render skips it.
                    if (texts.Length == 0 || texts.Length == 1 && texts[0] == StringTable.GetLabel(-535806015))
                    {
                        var categoryNames = context.Graph.catj;
                        if (categoryNames == null || categoryNames.Count <= index)
                        {
                            continue;
                        }
                        texts = new[] { categoryNames.ElementAt(index) };
                    }

                    hasLabels = true;
                    var shape = this.LayoutTextParts(texts, title, maxSize, x =>
                    {
                        x.aqtm(TextAlignment.Center);
                        x.aqub(style);
                    }, out ImageSize textSize);

                    var source = pointOptions ?? context.Graph.casz;
                    Brush3 brush = source?.GetLegend()?.ckrh() == true ? AxisScaleMapper.awqo(source.GetLegend(), new Brush3(), true) : Brush3.EmptyColor;
                    Pen pen = source?.GetAxis()?.aqil() == true ? AxisScaleMapper.awqn(source.GetAxis(), new Brush3(), 0, new DashPattern(), LineCap3.Flat, LineJoin.Miter) : new Pen();
                    // The frame is kept when either the brush's borj() or the pen's clek() is
                    // false. Render uses the same test when it decides to draw the rectangle.
                    hasFrame = !brush.borj() || !pen.clek();

                    var options = new PlotOptions();
                    options.bban(shape);
                    // A frame adds 6 to the width and 3 to the height, so 40×12 text becomes
                    // 46×15. The 3 and 1.5 stored below are half that padding. Render adds them to
                    // the text position, so the text is inset by half the padding on each axis.
                    options.bbah(hasFrame ? new ImageSize(textSize.anzn() + 6d, textSize.anzp() + 3d) : textSize);
                    options.SetPrimary(brush);
                    options.SetSecondary(pen);
                    options.SetMinValue(hasFrame ? 3d : 0);
                    options.SetMaxValue(hasFrame ? 1.5d : 0);
                    options.SetFormat(source?.Format);
                    context.Graph.cata[index] = options;
                }
            }
        }

        if (hasLabels)
        {
            this.OnLayoutChanged();
        }
    }

    internal override void Render(DrawingContext2 drawingContext)
    {
        var model = (ChartModel2)this.ResolveHost().agvv();

        if (model.bvuk.Length == 0)
        {
            return;
        }

        // This one-element array is reused for every cwap call rather than allocated per label.
        var shapes = new Shape[1];
        foreach (var context in model.bvuk)
        {
            if (context?.Graph?.cata != null)
            {
                for (var index = 0; index < context.Graph.cata.Length; index++)
                {
                    var options = context.Graph.cata[index];
                    if (options?.bbam() != null)
                    {
                        // The rectangle is drawn under the same condition that set hasFrame, so
                        // frameless labels draw only their text.
                        if (options.GetPrimary().borj() == false || options.GetSecondary().clek() == false)
                        {
                            drawingContext.DrawRectangle(options.GetPrimary(), options.GetSecondary(), options.bbae());
                        }

                        shapes[0] = options.bbam();
                        this.cwap(drawingContext, shapes, options.__n7fde14e6bc13069f581f134e() + options.GetMinValue(), options.__n3e0d2b46ee5544d0a1c75fee() + options.GetMaxValue());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Produces the text parts for one point. A point listed in the selected indices gets nothing.
    /// A non-empty subtitle replaces every other part. Otherwise up to four parts are yielded in a
    /// fixed order: amar(), the cell value, the point value, and the series number.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<string> GetLabelTexts(SeriesOptions labelOverride, SolverContext point, ChartModel2 series, double value, int pointIndex, int seriesIndex)
    {
        var options = labelOverride ?? point.Graph.casz;
        // Without any options, all show flags stay at their defaults and no text is produced.
        if (options == null)
        {
            yield break;
        }

        if (options.GetSelectedIndices().Contains(pointIndex))
        {
            yield break;
        }

        if (string.IsNullOrEmpty(options.GetSubtitle()) == false)
        {
            yield return options.GetSubtitle();
            yield break;
        }

        if (options.GetShowLabels() == true)
        {
            yield return point.Config.amar();
        }

        if (options.GetShowGridlines() == true)
        {
            // Values cached in pts() are used when the list reaches this index. Otherwise the
            // value is read from the row that FindRow returns.
            if (series.bvue.pts().Count > pointIndex)
            {
                yield return series.bvue.pts()[pointIndex];
            }
            else
            {
                var cursor = series.bvue.pub().FindRow(point.Config.amab());

                if (cursor.chae > pointIndex)
                {
                    var cell = cursor.GetCell(pointIndex);
                    // If either the cell value or the point value is NaN, this part is left out.
                    if (double.IsNaN(cell.GetValue()) == false && double.IsNaN(value) == false)
                    {
                        var axis = series.bvuf;
                        double cellValue = axis != null && axis.HasOriginOverride() == true ? MathHelper2.qgp(cursor.GetCell(pointIndex).GetValue(), axis.GetOriginOverride()) : cursor.GetCell(pointIndex).GetValue();
                        yield return series.bvue.pti().__n53b6659b15f1c7e17255cd76(cellValue, options.GetCaption().Length > 0 ? options.GetCaption() : StringTable.GetLabel(-535580147), false);
                    }
                }
            }
        }

        if (options.GetShowMarkers() == true)
        {
            // Config.amah() chooses whether bvuh or bvug supplies the origin override for the
            // point value.
            var axis = !point.Config.amah() ? series.bvug : series.bvuh;
            double axisValue = axis != null && axis.HasOriginOverride() == true ? MathHelper2.qgp(value, axis.GetOriginOverride()) : value;
            yield return series.bvue.pti().__n53b6659b15f1c7e17255cd76(axisValue, options.GetCaption().Length > 0 ? options.GetCaption() : StringTable.GetLabel(-535580147), false);
        }

        if (options.GetShowLegendEntries() == true)
        {
            // SeriesIndex is 0 whenever LayoutElements had no per-point series numbers.
            yield return $"{seriesIndex}{StringTable.GetLabel(-535705217)}";
        }
    }
}
