/*
 * Draws a chart into a given rectangle and exposes it as a one-page document through the base
 * class. Render first paints an optional frame from the chart style, then clips and translates so
 * the chart works in local coordinates. It picks a chart renderer from the chart type, with a
 * combination renderer when series disagree, and formats it once. The renderer is cached and
 * reformatted only when the bounds size changes, so repeated renders at one size just draw.
 */
using System;
using External.Rendering.Charts;
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Charts;
using GemBox.Drawing;

namespace External.Rendering {
    internal sealed class DrawingChartRenderer : DrawingRenderer {
        #region Private fields

        private readonly Chart chart;

        /// <summary>
        /// Bounds size of the last successful formatting; compared with the incoming size to decide
        /// whether the cached renderer can be reused.
        /// </summary>
        private Size           lastFormattedSize;
        /// <summary>
        /// Cached formatted renderer; null until the first Render with a supported chart type.
        /// </summary>
        private ChartRenderer  renderer;

        #endregion

        #region Constructors

        public DrawingChartRenderer(Chart chart, DocumentRenderer documentRenderer, Size pageSize) : base(documentRenderer, pageSize) {
            this.chart = chart;
        }

        #endregion

        #region Base class overrides

        public override void Render(DrawingContext drawingContext, Rect bounds) {
            // The frame is drawn in page coordinates before clipping, and only when a background
            // or border is set; rounded corners use a 10x10 radius.
            if (!chart.Style.ChartAreaBackground.IsEmpty || !chart.Style.ChartAreaBorder.IsEmpty) {
                if (chart.Style.RoundedCorners)
                    drawingContext.DrawRoundedRectangle(chart.Style.ChartAreaBackground, chart.Style.ChartAreaBorder, bounds, new Size(10, 10));
                else
                    drawingContext.DrawRectangle(chart.Style.ChartAreaBackground, chart.Style.ChartAreaBorder, bounds);
            }

            // Every exit path below, including the early return for an unsupported chart type,
            // pops this state.
            drawingContext.Push();

            drawingContext.IntersectClip(bounds);
            // After this translation the chart area is measured from the top-left of bounds, so
            // chartBounds below is local and a pure position change needs no reformatting.
            drawingContext.PrependTransform(Matrix.CreateTranslation(bounds.X, bounds.Y));

            // Insets 8 units left and right and 4 top and bottom; for bounds 200x100 this gives
            // Rect(8, 4, 184, 92).
            var chartBounds = new Rect(8, 4, bounds.Width - 16, bounds.Height - 8);

            if (renderer == null || bounds.Size != lastFormattedSize) {
                var parms = new RendererParameters(documentRenderer, chartBounds, chart);
                renderer = GetChartRenderer(chart, parms);
                // Unsupported chart type: only the frame is drawn, and renderer stays null so the
                // next call tries again.
                if (renderer == null) {
                    drawingContext.Pop();
                    return;
                }

                renderer.Init();
                renderer.Format();

                // Recorded only after Init and Format have run, so a failed selection never marks
                // a size as formatted.
                lastFormattedSize = bounds.Size;
            }

            renderer.Draw(drawingContext);

            drawingContext.Pop();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Any series whose type differs from the chart type selects the combination renderer; e.g.
        /// a Line chart with one Column2D series. An empty series collection falls through to the
        /// switch, Scatter reuses the line renderer with the date-axis flag forced true, and
        /// unlisted types yield null.
        /// </summary>
        private static ChartRenderer GetChartRenderer(Chart chart, RendererParameters parms) {
            var chartType = chart.Type;
            var combChart = false;

            foreach (var series in chart.SeriesCollection) {
                if (series.ChartType != chartType) {
                    combChart = true;
                    break;
                }
            }

            if (combChart)
                return new CombinationChartRenderer(parms, chart.XAxis.IsDateAxis);

            switch (chartType) {
                case ChartType.Line:
                    return new LineChartRenderer(parms, chart.XAxis.IsDateAxis);

                case ChartType.Column2D:
                case ChartType.ColumnStacked2D:
                case ChartType.ColumnPercentStacked2D:
                    return new ColumnChartRenderer(parms, chart.XAxis.IsDateAxis);

                case ChartType.Bar2D:
                case ChartType.BarStacked2D:
                case ChartType.BarPercentStacked2D:
                    return new BarChartRenderer(parms, chart.XAxis.IsDateAxis);

                case ChartType.Area2D:
                    return new AreaChartRenderer(parms, chart.XAxis.IsDateAxis);

                case ChartType.Pie2D:
                case ChartType.PieExploded2D:
                    return new PieChartRenderer(parms);

                case ChartType.Scatter:
                    return new LineChartRenderer(parms, true);
            }

            return null;
        }

        #endregion
    }
}
