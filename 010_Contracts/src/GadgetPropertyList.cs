/*
 * Renders a list of label/value string pairs as an HTML two-column table for a gadget. The caller
 * supplies the pairs; Width and UseAlternateRowColouring can be changed before ToString is called.
 * Each call to ToString rebuilds the markup from the current list. The list must not be null by
 * then, since its Count is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Contracts
{
    public class GadgetPropertyList
    {
        private List<Tuple<string, string>> _data;

        public GadgetPropertyList(List<Tuple<string, string>> data)
        {
            this.Width = GadgetConstants.DEFAULT_GADGET_WIDTH;
            this.DefaultHeight = Int32.MinValue;
            this.UseAlternateRowColouring = true;
            this._data = data;
        }

        public bool UseAlternateRowColouring { get; set; }
        public int DefaultHeight { get; set; }
        public int Width { get; set; }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            int margin = 12;
            // The table is narrower than the gadget by a 12px margin on each side, so the default
            // width of 522 gives a 498px table.
            int table_width = this.Width - 2 * (margin);

            builder.AppendLine(string.Format("<TABLE style=\"width: {0}px; margin-left: {1}px; margin-right: {1}px;\">", table_width, margin));
            String table_height_string = "";

            builder.AppendLine(string.Format("<tbody>", table_height_string));
            for (int i = 0; i < _data.Count; i++)
            {
                Tuple<string, string> row = _data[i];
                // Rows with odd indexes (1, 3, 5 …) are shaded, so shading starts on the second
                // row. With the flag off, every row is plain.
                if (this.UseAlternateRowColouring && i % 2 != 0)
                {
                    builder.AppendLine("<TR style=\"background: #dbecf7;\">");
                }
                else
                {
                    builder.AppendLine("<TR>");
                }

                String style_data = "word-break: break-word; font-size: smaller; padding: 4px;";
                // Both label and value are HTML-encoded. The label cell gets a trailing colon and
                // bold styling, and the value cell gets its own colour.
                builder.Append(string.Format("<TD style=\"{0}\">{1}</TD>", style_data + "color: #4a8fcf; font-weight: bold;", WebUtility.HtmlEncode(row.Item1) + ":"));
                builder.Append(string.Format("<TD style=\"{0}\">{1}</TD>", style_data + "color: #646363;", WebUtility.HtmlEncode(row.Item2)));
                builder.AppendLine("</TR>");
            }
            builder.AppendLine("</tbody>");
            builder.AppendLine("</TABLE>");
            return builder.ToString();
        }
    }
}
