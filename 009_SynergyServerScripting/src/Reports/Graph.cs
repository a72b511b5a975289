/*
 * Builds a ZedGraph chart from bar, line or pie series and renders it to a Bitmap, optionally with
 * a data table drawn to its right. Each Add method adds a curve to the graph pane and also records
 * the series values by title, along with the order in which titles were added. When the table is
 * visible, SaveToBitmap reads those values back row by row against the X axis text labels. Text
 * measuring uses one static bitmap shared by every instance, and rendering reads whatever series,
 * axes and labels are set at that moment.
 */
using System;
using Contracts.Exceptions;
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;
using System.Drawing.Text;
using Contracts.ExceptionHandling;
using System.Reflection;

namespace SynergyServerScripting.Reports
{
    [Obfuscation(Exclude = true)]
    public class Graph : IDisposable
    {
        /// <summary>
        /// Shared by all Graph instances and never drawn on; it only gives Graphics.FromImage a
        /// surface for measuring text heights, and Dispose leaves it alone.
        /// </summary>
        private static Bitmap _measure_bitmap = new Bitmap(1, 1);
        private ZedGraphControl _graph = new ZedGraphControl();
        /// <summary>
        /// Keyed by series title. Together with _data_set_order it feeds the table, where column j
        /// takes the j-th recorded title.
        /// </summary>
        private Dictionary<string, double[]> _graph_data_sets = new Dictionary<string, double[]>();
        private List<string> _data_set_order = new List<string>();
        private DataTable _dt = new DataTable();

        public Graph()
        {
            _graph.GraphPane.Title.IsVisible = false;
        }

        public void Dispose()
        {
            // Any exception thrown while disposing the control is swallowed, so Dispose never
            // throws.
            try
            {
                _graph.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts six hex digits with or without a leading #. For example, "#FF8000" gives red
        /// 255, green 128, blue 0 at full alpha. Any other length throws, and non-hex characters
        /// make int.Parse throw a FormatException.
        /// </summary>
        public static Color FromHex(string hex)
        {
            if (hex.StartsWith("#"))
                hex = hex.Substring(1);

            if (hex.Length != 6) throw new Exception("Color not valid");

            return Color.FromArgb(
                int.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber),
                int.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber),
                int.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
        }

        public bool ShowLegend
        {
            get { return _graph.GraphPane.Legend.IsVisible; }
            set { _graph.GraphPane.Legend.IsVisible = value; }
        }

        public DataTable DataTable
        {
            get { return _dt; }
        }

        public void AddBar(string title, Color color, double[] y_vals)
        {
            // Titles act as keys: adding the same title twice replaces the values stored for the
            // table but still appends the title to the order list again.
            _graph_data_sets[title] = y_vals;
            _data_set_order.Add(title);

            var item = _graph.GraphPane.AddBar(title, null, y_vals, color);
            item.Bar.Fill = new Fill(color, color, color);
        }

        public void AddPieSegment(string title, string label, double value, Color color, bool show_label=true)
        {
            // The table keeps a single value for the segment, multiplied by 100; for example, 0.25
            // is stored as 25.
            _graph_data_sets[title] = new double[] { value * 100 };
            _data_set_order.Add(title);
            var item = _graph.GraphPane.AddPieSlice(value, color, 0, label);
            item.LabelType = PieLabelType.Name_Value_Percent;
            item.LabelDetail.IsVisible = show_label;
        }

        public void AddLine(string title, Color color, double[] points, float float_size=2)
        {
            _graph_data_sets[title] = points;
            _data_set_order.Add(title);
            // Only Y values are given. When the table is drawn it reads points[i] for each X axis
            // label index i, so the array needs at least one value per label.
            var line = _graph.GraphPane.AddCurve(title, null, points, color);
            line.Symbol.Size = float_size;
        }

        public void SetAxes(string x_title, string y_title)
        {
            _graph.GraphPane.XAxis.Title.Text = x_title;
            _graph.GraphPane.YAxis.Title.Text = y_title;
        }

        public void SetXAxisLabels(List<string> labels)
        {
            // Switching the axis to text makes ZedGraph use these strings as category labels.
            // DrawDataTable also uses them as its row names, one row per label.
            _graph.GraphPane.XAxis.Type = AxisType.Text;
            _graph.GraphPane.XAxis.Scale.TextLabels = labels.ToArray();
        }

        public void SetYAxisLabels(List<string> labels)
        {
            _graph.GraphPane.YAxis.Type = AxisType.Text;
            _graph.GraphPane.YAxis.Scale.TextLabels = labels.ToArray();
        }

        public ZedGraphControl UnderlyingGraph { get { return _graph; } }

        public static Bitmap MeasureBitmap
        {
            get { return _measure_bitmap; }
            set { _measure_bitmap = value; }
        }
        /// <summary>
        /// Saves the contents of the graph to a bitmap. Must be set up like a web graph.
        /// </summary>
        /// <param name="width">Pixel width measurement</param>
        /// <param name="height">Pixel height measurement</param>
        /// <param name="dpi">DPI resolution measurement, may be used for decorations like fonts, lines, etc</param>
        public Bitmap SaveToBitmap(int width, int height, int dpi, bool anti_alias = true)
        {
            // Show the latest version of the graph
            _graph.GraphPane.AxisChange();

            // Without a visible table the whole requested size goes to the graph and no extra
            // bitmap is made.
            if (!_dt.Visible)
            {
                return _graph.GraphPane.GetImage(width, height, dpi, anti_alias);
            }

            // Both dimensions shrink by the table ratio. For example, width 1000, height 800 and
            // TableRatio 0.3 give a 700 by 560 graph image, drawn at the top left of the full 1000
            // by 800 bitmap.
            int graph_width = width - (int)(width * _dt.TableRatio);
            int graph_height = height - (int)(height * _dt.TableRatio);

            var graph_bitmap = _graph.GraphPane.GetImage(graph_width, graph_height, dpi, anti_alias);
            var new_bitmap = new Bitmap(width, height);
            new_bitmap.SetResolution(dpi, dpi);

            Font headerFont = new Font(SystemFonts.CaptionFont.FontFamily, 18);

            using (Graphics g = Graphics.FromImage(new_bitmap))
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                g.DrawImage(graph_bitmap, new Rectangle(0, 0, graph_bitmap.Width, graph_bitmap.Height));
                if (_dt.Visible)
                {
                    // The table starts at the graph image's right edge and is given the full width
                    // times the ratio, which is 300 pixels in the example above.
                    DrawDataTable(new_bitmap.Height, graph_bitmap.Width, (int)(new_bitmap.Width * _dt.TableRatio), g);
                }
            }
            return new_bitmap;
        }

        void DrawDataTable(int height, int graph_width, int table_width, Graphics g)
        {
            //##########################
            // Bitmap Calc.
            //##########################
            float x = graph_width + 2;
            // y holds a horizontal position: the table's left edge, 42 pixels past the graph.
            // table_width is reduced by that gap, so 300 becomes 258 in the earlier example.
            float y = x + 40;
            table_width -= (int)(y - graph_width);
            float dy = 0;

            using (Graphics g_measure = Graphics.FromImage(MeasureBitmap))
            {
                var data_height = g_measure.MeasureString("M", _dt.DataTextFont);
                var label_height = g_measure.MeasureString("M", _dt.LabelTextFont);
                // Each row is as tall as the taller of the data and label fonts' "M" heights, plus
                // 5, and the title band is at least 50 high.
                var row_height = Math.Max(data_height.Height, label_height.Height) + 5;
                var stroke_width = _dt.BorderPen.Width;
                var title_height = Math.Max(g_measure.MeasureString("M", _dt.TitleFont).Height, 50);

                //##########################
                // Bitmap Draw
                //##########################
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                var sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;

                using (Brush title_bg_brush = new SolidBrush(_dt.TitleBackgroundColour))
                {
                    using (Brush title_fg_brush = new SolidBrush(_dt.TitleForegroundColour))
                    {
                        g.FillRectangle(title_bg_brush, new RectangleF(y, 0, table_width - 2, title_height));
                        g.DrawString(_dt.Title, _dt.TitleFont, title_fg_brush, new RectangleF(y, 0, table_width - 2, title_height), sf);
                    }
                }
                dy += title_height;

                // With no recorded series, only the title band is drawn.
                if (_graph_data_sets.Count == 0) return;

                // definition of a column width 
                // We would like to divide up the table width so that all have the same width 
                float w_label = table_width / 2.0f;
                // Half the table goes to the label column and the rest is split evenly among the
                // series. For example, 258 gives a 129-pixel label column and, with 3 series, 43
                // pixels per value column.
                float w_remainder = (table_width - w_label) / _graph_data_sets.Count;

                // draw column seperator on top header
                g.DrawLine(_dt.BorderPen, y, dy, table_width - stroke_width + y, dy);

                sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                using (Brush label_brush = new SolidBrush(_dt.LabelColour))
                {
                    using (Brush data_brush = new SolidBrush(_dt.DataColour))
                    {
                        // Rows follow the X axis text labels, so SetXAxisLabels must have been
                        // called first, and each series needs a value at every label index i.
                        for (int i = 0; i < _graph.GraphPane.XAxis.Scale.TextLabels.Length; i++)
                        {
                            string row_name = _graph.GraphPane.XAxis.Scale.TextLabels[i];
                            x = y;

                            // row table separator (at bottom of table row)
                            g.DrawLine(_dt.BorderPen, x, dy + row_height, x + table_width - stroke_width - 2, dy + row_height);
                            // cell seperator to right
                            g.DrawLine(_dt.BorderPen, x + table_width - stroke_width - 2, dy,
                                x + table_width - stroke_width - 2, dy + row_height);

                            //draw row label
                            g.DrawString(row_name, _dt.LabelTextFont, label_brush,
                                new RectangleF(x, dy, w_label, row_height), sf);
                            x += w_label;

                            for (int j = 0; j < _graph_data_sets.Count; j++)
                            {
                                // Column j uses the j-th title in insertion order, and the value
                                // is printed with default ToString formatting.
                                var val = _graph_data_sets[_data_set_order[j]][i];

                                // cell seperator to left
                                g.DrawLine(_dt.BorderPen, x, dy, x, dy + row_height);

                                //draw cell contents
                                g.DrawString(val.ToString(), _dt.DataTextFont, data_brush,
                                    new RectangleF(x, dy, w_remainder, row_height), sf);
                                x += w_remainder;
                            }
                            dy += row_height;
                        }
                    }
                }
            }
        }
    }
}
