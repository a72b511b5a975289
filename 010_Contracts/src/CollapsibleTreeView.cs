/*
 * Renders a table-like tree as HTML: an optional header row of fixed-width inline blocks built
 * from ColumnHeaders, followed by nested unordered lists built from TreeNodes. GetHTML writes the
 * header row and the outer list, then hands the root rows to AppendTreeNodes, which recurses into
 * each row's children one depth deeper. The two methods share a running row counter for
 * alternate-row styling. They also share the _checkbox_index field, which pairs each parent row's
 * label with the checkbox written after that row. Column widths are read from ColumnHeaders by
 * position, so it needs an entry for every column a row renders.
 */
using Contracts.Data;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Contracts
{
    public class CollapsibleTreeView
    {
        /// <summary>
        /// CSS class names written into the markup; the list and tree classes go on every ul,
        /// including nested ones.
        /// </summary>
        readonly string _list_class = "synergy_list";
        string _tree_class { get { return "synergy_list_type_tree"; } }
        readonly string _list_item_class = "synergy_list__item";
        readonly string _parent_item_class = "synergy_parent";

        public string _check_box_class = "synergy_checkbox";
        public string _header_class = "synergy_list_header";
        public string _normal_col_div_class = "other_div";

        /// <summary>
        /// Numbers the checkbox ids ch0, ch1 and so on. It is never reset, so the ids keep rising
        /// across repeated GetHTML calls on one instance and stay distinct within it.
        /// </summary>
        int _checkbox_index = 0;

        /// <summary>
        /// Pixels of indent per tree depth; also the left padding of the first header, so the first
        /// column lines up with root rows.
        /// </summary>
        public int _left_padding = 15;

        /// <summary>
        /// Entry k's Width sizes header k and cell k of every row; entry 0 is the tree column.
        /// </summary>
        public List<TreeNodeColumn> ColumnHeaders;
        public List<TreeNodeRow> TreeNodes;

        public string GetHTML()
        {
            StringBuilder html = new StringBuilder();
            // Only the first non-null header gets the left padding; null headers are skipped
            // without taking that role.
            bool first = true;
            if (ColumnHeaders != null)
            {
                foreach (var header in ColumnHeaders)
                {
                    if (header != null)
                    {
                        if (first)
                        {
                            html.AppendLine(string.Format("<div style=\"padding-left:{0}px; width: {1}px; display: inline-block;\" class=\"{2}\">{3}</div>",
                                _left_padding, header.Width, _header_class, WebUtility.HtmlEncode(header.HeaderName)));
                            first = false;
                        }
                        else
                        {
                            html.AppendLine(string.Format("<div style=\"width: {0}px; display: inline-block;\"  class=\"{1}\">{2}</div>", header.Width, _header_class, WebUtility.HtmlEncode(header.HeaderName)));
                        }
                    }
                }
                // The two breaks separate the header row from the tree and are written whenever
                // ColumnHeaders is non-null, even if it is empty.
                html.AppendLine("</br>"); html.AppendLine("</br>");
            }

            // Counts rendered rows across the whole tree in document order and is passed by
            // reference through every recursion level, so striping doesn't restart in each nested
            // list.
            int index = 0;
            if (TreeNodes != null)
            {
                html.AppendLine("<ul class=\"" + _list_class + " " + _tree_class + "\">");
                AppendTreeNodes(0, TreeNodes, html, ref index);
                html.AppendLine("</ul>");
            }
            return html.ToString();
        }

        /// <summary>
        /// Writes one li per non-null row at this depth, then recurses into children inside a
        /// nested ul that follows the row's checkbox.
        /// </summary>
        void AppendTreeNodes(int depth, List<TreeNodeRow> nodes, StringBuilder list, ref int index)
        {
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    if (node != null)
                    {
                        string even_odd_tag = "synergy_list_alternate";
                        list.AppendLine("<li class=\"" + _list_item_class + "\">");
                        // Shrinks the tree column by indentation and icon so later columns stay
                        // aligned: width 300, padding 15, depth 2 and an image give 300 - 30 - 20
                        // = 250 px.
                        int first_treenode_width = ColumnHeaders[0].Width - _left_padding * depth - (node.image_data == null ? 0 : 20);

                        string div_row = "<div style =\"display: inline-block;\">";
                        // Odd row numbers get the alternate class, so rows 1, 3, 5 and so on are
                        // striped at any depth.
                        if (index % 2 == 1)
                            div_row = "<div style =\"display: inline-block;\" class=\"" + even_odd_tag + "\">";

                        string label = "<label>";

                        string div_name = string.Format("<div style =\"display: inline-block; vertical-align: top;\"><div style =\"width:{0}px; display: inline-block;\">{1}</div>", first_treenode_width, WebUtility.HtmlEncode(node.FirstTreeNodeCell));

                        string icon = "<img  width = '20px'  src='" + WebUtility.HtmlEncode(node.image_data) + "' style =\"background-color: transparent;\" align=\"top\"/>";

                        // Parent rows get a label whose for attribute names the checkbox written
                        // after the row, plus the parent class on icon and name. The number is
                        // read here and only incremented when that checkbox is written, so label
                        // and checkbox share it.
                        if (node.Children != null && node.Children.Count > 0)
                        {
                            label = string.Format("<label for=\"ch{0}\">", _checkbox_index);
                            icon = "<img  width = '20px'  src='" + WebUtility.HtmlEncode(node.image_data) + "'  class = \"" + _parent_item_class + "\"  style =\"background-color: transparent;\" align=\"top\"/>";
                            div_name = string.Format("<div style =\"width:{0}px; display: inline-block;\"  class = \"{1}\">{2}</div>", first_treenode_width, _parent_item_class, WebUtility.HtmlEncode(node.FirstTreeNodeCell));
                        }
                        //Append
                        list.Append(div_row);
                        list.Append(label);
                        // The icon is written only when image_data has non-whitespace content.
                        if (!string.IsNullOrWhiteSpace(node.image_data))
                            list.Append(icon);
                        list.Append(div_name);
                        list.Append("</label>");

                        //Append rest of TreeNode Cells           
                        if (node.OtherTreeNodeCells != null)
                        {
                            // Starts at 1 because column 0 holds the tree cell.
                            int i = 1;
                            foreach (var cell in node.OtherTreeNodeCells)
                            {
                                // Other cell types write nothing, but i still advances, so later
                                // cells keep their columns.
                                if (cell.CellType == TreeCellType.Text)
                                {
                                    list.Append(string.Format("<div style =\"width:{0}px; display: inline-block; vertical-align: top; padding-left:5px;\">{1}</div>", ColumnHeaders[i].Width, cell.CellValue != null ? WebUtility.HtmlEncode(cell.CellValue) : "&nbsp;"));
                                }
                                else if (cell.CellType == TreeCellType.Progressbar)
                                {
                                    // CellValue becomes the inner bar's width percentage, so "40"
                                    // fills 40% of the 80 px track; a null value is treated as 0.
                                    list.Append(string.Format("<div style =\"width:{0}px; display: inline-block;text-align: center; padding-right:5px; padding-top:5px; padding-bottom:7px;\"><div style =\"width: 80px; background-color: #ddd; height:12px; display: inline-block; border-style: solid; border-width: 1px;\"><div style=\"width: {1}%; background-color: #4CAF50; height:12px;\"></div></div></div>", ColumnHeaders[i].Width, WebUtility.HtmlEncode(cell.CellValue ?? "0")));
                                }
                                i++;
                            }
                        }
                        list.Append("</div>");
                        // Counted before recursing, so children get the row numbers after their
                        // parent.
                        index++;
                        // A nested list with its checkbox opens when the row has children or
                        // associations; the checkbox starts checked.
                        if (node != null && node.Children?.Count > 0 || node.associations?.Count > 0)
                        {
                            list.AppendLine(string.Format("<input type= \"checkbox\" class=\"synergy_checkbox\" id=\"ch{0}\"   checked=\"checked\"/>", _checkbox_index++));
                            list.AppendLine("<ul class=\"" + _list_class + " " + _tree_class + "\">");

                            if (node.associations != null)
                            {
                                // Associations come before child rows, indented 20 px, with type,
                                // link and name HTML-encoded.
                                foreach (var association in node.associations)
                                {
                                    list.AppendLine(string.Format("<li class='{0}' style='padding-left:20px'>Associated item ({1}): <a href='{2}'>{3}</a></li>", _list_item_class, WebUtility.HtmlEncode(association.type.ToString()), WebUtility.HtmlEncode(association.link), WebUtility.HtmlEncode(association.name)));
                                }
                            }
                            if (node.Children != null)
                            {
                                AppendTreeNodes(depth + 1, node.Children, list, ref index);
                            }
                            list.AppendLine("</ul>");
                        }
                        list.AppendLine("</li>");
                    }
                }
            }
        }
    }
}
