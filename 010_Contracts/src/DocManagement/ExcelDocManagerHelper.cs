/*
 * Fills placeholder tags in a GemBox spreadsheet with text, images, hyperlinks, nested tables or
 * whole other workbooks. SubstitutePlaceholdersAsFiles is the broad entry point and runs in three
 * steps. First it evaluates conditional blocks. Then it replaces tags whose value is a single
 * plain-text item. Last it hands every other tag to ReplaceTagsWithImageOrText, which shares
 * InsertCellData with the table path. SubstitutePlaceholderAsTables and InsertDocumentIntoDocument
 * are separate entry points for table data and for copying in other workbooks. Tag searches run
 * from the bottom-right cell upwards, so the rows they insert never move a tag cell that has not
 * been visited yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using Contracts.Data.WebForms;
using Contracts.Expressions.Properties;
using ZetaLongPaths;

namespace Contracts.DocManagement
{
	public static class ExcelDocManagerHelper
	{
		/// <summary>
		/// Returns true with the file untouched when the dictionary is null or empty. It returns
		/// false, with the exception message, if anything throws part way; cells replaced before
		/// that point stay changed.
		/// </summary>
		public static bool SubstitutePlainTextPlaceholders(ExcelFile file, Dictionary<string, string> place_holders, out string error_message, bool use_new_replace)
		{
            error_message = "";

            if (place_holders == null || place_holders.Count == 0)
            {
                return true;  // Success!
            }

			try
			{
				foreach (var worksheet in file.Worksheets)
				{
					foreach (var row in worksheet.Rows)
					{
						foreach (var cell in row.AllocatedCells)
						{
							// ReplaceTextInCell reports whether the cell held any placeholder.
							// Only changed cells are resized.
							if (HelperMethods.ReplaceTextInCell(cell.Value, place_holders, out var replaced_text, use_new_replace))
							{
								cell.Value = replaced_text;

                                // The current size is saved before AutoFit, then restored as a
                                // floor, so a cell can grow to fit its new text but never shrinks.
                                // For example, a row 300 high whose AutoFit gives 250 keeps 300.
                                int current_row_height = cell.Row.Height;
                                int current_col_width = cell.Column.Width;
                                cell.Row.AutoFit();
                                cell.Column.AutoFit();
                                cell.Row.Height = Math.Max(cell.Row.Height, current_row_height);
                                cell.Column.Width = Math.Max(cell.Column.Width, current_col_width);
							}
						}
					}

					// Header and footer text is handled once per worksheet, after all its cells.
					HelperMethods.ReplaceHeaderFooterCellValue(worksheet, place_holders);
				}
            
                return true;  // Success!
			}		
			catch (Exception e)
			{
                error_message = e.Message;
                return false;
			}
		}


        /// <summary>
        /// Matches only cells whose whole formatted text is the bracketed tag. The first worksheet
        /// that fails stops the run and returns its error; earlier worksheets keep their changes.
        /// </summary>
        public static bool SubstitutePlaceholderAsTables(ExcelFile file, string tag, List<DocTable> table_data, out string err_message, SubstitutionData substitution_data)
        {
            var replace_tag = "[" + tag + "]";

            foreach (var wrk in file.Worksheets)
            {
                if (!ReplaceTag(wrk, replace_tag, table_data, out err_message, substitution_data))
                {
                    return false;
                }
            }

            err_message = string.Empty;
            return true;
        }


		/// <summary>
		/// Rows and cells are walked in reverse. The rows this method inserts then fall below the
		/// current tag and never shift a tag cell still waiting above or to the left. A null table
		/// list counts as empty.
		/// </summary>
		private static bool ReplaceTag(ExcelWorksheet sheet, string tag, List<DocTable> tables, out string error, SubstitutionData substitution_data)
        {
            if (tables == null)
            {
                tables = new List<DocTable>();
            }

            foreach (var exc_row in sheet.Rows.Reverse())
            {
                foreach (var cell in exc_row.AllocatedCells.Reverse())
                {
                    var cell_content_string = cell.GetFormattedValue();
                    // The comparison ignores case, and the tag must fill the whole cell; a tag
                    // embedded in longer text is not matched.
                    if (cell_content_string.Equals(tag, StringComparison.OrdinalIgnoreCase))
                    {
                        // No tables, or a single table without rows, just clears the tag instead
                        // of inserting anything.
                        if (tables.Count == 0
                            || (tables.Count == 1
                            && (tables.First().Rows == null || !tables.First().Rows.Any())))
                        {
                            cell.SetValue(string.Empty);
                            continue;
                        }

                        // row_number is the write cursor. It starts on the tag's row and moves
                        // down as rows are written, so several tables stack vertically under the
                        // tag position.
                        var row_number = cell.Row.Index;
                        var formatting_col_number = cell.Column.Index;

                        //ensure there aren't too many columns for the document layout
                        var num_header_cols = tables.First().Rows.FirstOrDefault()?.Cells.Count ?? -1;
                        if (num_header_cols > 1)
                        {
                            for (var i = formatting_col_number + 1; i < formatting_col_number + num_header_cols; i++)
                            {
                                var cell_to_overwrite = sheet.Cells[row_number, i];
                                if (!string.IsNullOrEmpty(cell_to_overwrite.Value?.ToString()))
                                {
                                    error = string.Format(
@"Can't replace tag {0} because it would overwrite existing data in cell {1} - {2}",
                                    tag, cell_to_overwrite, cell_to_overwrite.Value); return false;
                                }
                            }
                        }

                        //insert rows at the placeholder location
                        var first_row_written = true;

                        // The first data row reuses the tag's own row, overwriting the tag. Every
                        // later row is inserted as a new empty row at the cursor, pushing existing
                        // content below it down.
                        foreach (var table in tables)
                        {
                            foreach (var row in table.Rows)
                            {
                                if (first_row_written)
                                {
                                    first_row_written = false;
                                }
                                else
                                {
                                    sheet.Rows.InsertEmpty(row_number);
                                }

                                var col_number = formatting_col_number;
                                // Cells with no items are skipped without advancing the column, so
                                // the cells after them move left.
                                foreach (var row_data in row.Cells.Where(i => i.CellItems.Any()))
                                {
                                    // row_number is passed by reference because a cell holding
                                    // several items stacks them downward and moves the cursor. The
                                    // next cells in the same row then start on that lower row.
                                    InsertCellData(sheet, ref row_number, ref col_number, row_data.CellItems, false, substitution_config: substitution_data);
                                    col_number++;
                                }
                                row_number++;
                            }
                            // Tables are separated by one inserted blank row. The cursor still
                            // moves down after every table, including the last.
                            if (table != tables.Last())
                            {
                                //add an empty row between tables
                                sheet.Rows.InsertEmpty(row_number);
                            }
                            row_number++;
                        }
                    }
                }
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes the items of one logical cell starting at (row_number, current_col_number) and
        /// leaves row_number on the last row it used, so callers continue below it. Items after the
        /// first each get a newly inserted row. Nested tables recurse back into this method.
        /// </summary>
        private static void InsertCellData(ExcelWorksheet sheet, ref int row_number, ref int current_col_number, IEnumerable<DocTableCellItem> replace_datas, bool insert_new_row = false, SubstitutionData substitution_config = null)
        {
            var col = sheet.Columns[current_col_number];
            var current_row = sheet.Rows[row_number];
            // The original column width and row height are saved so the AutoFit calls below can
            // only enlarge the cell; the floor is restored after each item.
            var current_col_width = col.Width;
            var current_row_height = current_row.Height;

            foreach (var replace_data in replace_datas)
            {
                // Plain text is written as the cell value and the row and column are then
                // auto-fitted.
                if (replace_data.Type.Equals("text/plain", StringComparison.OrdinalIgnoreCase))
                {
                    sheet.Cells[row_number, current_col_number].Value = replace_data.Content;
                    current_row.AutoFit();
                    col.AutoFit();

                    // insert_new_row is false on every call in this class, so these row insertions
                    // are skipped; stacking is driven by the item loop's end instead.
                    if (insert_new_row)
                    {
                        row_number++;
                        sheet.Rows.InsertEmpty(row_number);
                    }
                }
                if (replace_data.Type.Equals("application/x-msdownload", StringComparison.OrdinalIgnoreCase))
                {
                    // Download items become external hyperlinks: the cell shows the file name and
                    // links to the item's content as the location.
                    sheet.Cells[row_number, current_col_number].Style = sheet.Parent.Styles[BuiltInCellStyleName.Hyperlink];
                    sheet.Cells[row_number, current_col_number].Value = replace_data.FileName;
                    sheet.Cells[row_number, current_col_number].Hyperlink.Location = replace_data.Content;
                    sheet.Cells[row_number, current_col_number].Hyperlink.IsExternal = true;
                    current_row.AutoFit();
                    col.AutoFit();

                    if (insert_new_row)
                    {
                        row_number++;
                        sheet.Rows.InsertEmpty(row_number);
                    }
                }
                else if (replace_data.Type.EqualsIgnoreCase("oblazoSynergy/List<DocTable>"))
                {
                    // The item content is XML holding a list of DocTable, and each of its rows is
                    // written starting at the current cell.
                    var tables = XMLSerialisationHelper.DeserialiseMany<DocTable>(replace_data.Content);
                    foreach (var table in tables)
                    {
                        foreach (var row in table.Rows)
                        {
                            var initial_col_number = current_col_number;

                            //move cells to the right to make room for the table
                            var num_cols = sheet.Rows[row_number].AllocatedCells.Count();
                            // Moves the row's existing values further right, by the nested row's
                            // width less the reused current cell, to make room for the nested row.
                            var shift = row.Cells.Count - 1;
                            // Columns are walked from the right so no value is overwritten before
                            // it has been moved. With a 3-cell nested row, shift is 2, and each
                            // value right of the current column moves two columns further right.
                            for (var col_number = num_cols - 1; shift > 0 && col_number > current_col_number; col_number--)
                            {
                                sheet.Cells[row_number, col_number + shift].Value = sheet.Rows[row_number].AllocatedCells[col_number].Value;
                                sheet.Cells[row_number, col_number].Value = null;

                            }

                            // initial_col_number is a separate cursor, so current_col_number still
                            // points at the first nested column when the next nested row is
                            // written.
                            foreach (var cell in row.Cells)
                            {
                                InsertCellData(sheet, ref row_number, ref initial_col_number, cell.CellItems, substitution_config: substitution_config);
                                initial_col_number++;
                            }

                            // Every nested row except the last gets a new row beneath it.
                            // current_row is re-read so the size floor and later writes apply to
                            // the row in use.
                            if (row != table.Rows.Last())
                            {
                                row_number++;
                                sheet.Rows.InsertEmpty(row_number);
                            }

                            current_row = sheet.Rows[row_number];

                        }
                    }
                }
                else if (replace_data.Type.StartsWithIgnoreCase("image/"))
                {
                    if (!string.IsNullOrWhiteSpace(replace_data.Content))
                    {
                        var image_path = replace_data.Content;

                        if (!string.IsNullOrWhiteSpace(image_path))
                        {
                            // The image is opened from the content path only to read its pixel
                            // size. GemBox then loads the picture again from the same path.
                            using (var image_data = System.Drawing.Image.FromFile(image_path))
                            {
                                var size = GetImageInsertSize(substitution_config, image_data);
                                var image_width_in_px = size.Item1;
                                var image_height_in_px = size.Item2;

                                // The original cell size is restored first and then replaced by
                                // the image size. The row and column end up exactly as large as
                                // the picture, even if that is smaller than before.
                                current_row.Height = Math.Max(current_row.Height, current_row_height);
                                col.Width = Math.Max(col.Width, current_col_width);
                                sheet.Cells[row_number, current_col_number].Value = string.Empty;
                                // The picture is anchored to the target cell's column and row, and
                                // the cell's text, which held the tag, is cleared.
                                sheet.Pictures.Add(image_path, new AnchorCell(col, current_row, true), image_width_in_px, image_height_in_px, LengthUnit.Pixel);
                                current_row.SetHeight(image_height_in_px, LengthUnit.Pixel);
                                col.SetWidth(image_width_in_px, LengthUnit.Pixel);
                            }

                            if (insert_new_row)
                            {
                                row_number++;
                                sheet.Rows.InsertEmpty(row_number);
                            }
                        }
                    }
                }

                current_row.Height = Math.Max(current_row.Height, current_row_height);
                col.Width = Math.Max(col.Width, current_col_width);

                // Each item except the last gets a fresh row below, and current_row follows it.
                // Items in one cell therefore fill consecutive rows.
                if (replace_data != replace_datas.Last())
                {
                    row_number++;
                    sheet.Rows.InsertEmpty(row_number);
                    current_row = sheet.Rows[row_number];
                }
            }
        }

        /// <summary>
        /// Returns the picture size in pixels. It scales the image down to fit the configured
        /// maximum width and height while keeping its aspect ratio, and never scales it up. The
        /// native size is returned when there is no configuration or the unit is not recognised.
        /// </summary>
        private static (double, double) GetImageInsertSize(SubstitutionData substitution_config, System.Drawing.Image image)
        {
            var max_pixel_image_width = image.Size.Width;
            var max_pixel_image_height = image.Size.Height;

            var calculated_width = max_pixel_image_width;
            var calculated_height = max_pixel_image_height;

            if (substitution_config == null)
            {
                return (image.Size.Width, image.Size.Height);
            }

            double ppu_conversion;  /* use pixels per unit for conversions to distinguish from dpi */

            switch (substitution_config.GetMaxSizeUnit())
            {
                case "cm":
                    //37.8 is the magic number for converting pixels to a cms.
                    ppu_conversion = 37.8;
                    break;
                case "mm":
                    ppu_conversion = 3.78;
                    break;
                case "px":
                    ppu_conversion = 1;
                    break;
                case "%":
                    // Percentages are rejected with an exception. Through
                    // SubstitutePlaceholdersAsFiles this turns into a false result carrying this
                    // message.
                    throw new Exception("Max Size cannot be a Percentage in Excel outputs");
                default:
                    return (image.Size.Width, image.Size.Height);
            }

            // An empty maximum leaves that limit at the image's own size, so that dimension never
            // forces scaling.
            if (!string.IsNullOrWhiteSpace(substitution_config.MaxImageWidth))
            {
                calculated_width = (int)(substitution_config.GetMaxWidthNumber() * ppu_conversion);
            }

            if (!string.IsNullOrWhiteSpace(substitution_config.MaxImageHeight))
            {
                calculated_height = (int)(substitution_config.GetMaxHeightNumber() * ppu_conversion);
            }

            // ratio is height over width. For a 400x200 image the ratio is 0.5.
            var ratio = (double)image.Size.Height / image.Size.Width;
            // A 189 px width limit on that 400x200 image gives 189x94. The int cast truncates
            // 94.5.
            if (calculated_width < max_pixel_image_width)
            {
                // image.Width is larger, so pin to image.Width
                max_pixel_image_width = calculated_width;
                max_pixel_image_height = (int)(calculated_width * ratio);
            }
                
            // The height check runs on the already width-limited size. A 50 px height limit then
            // turns 189x94 into 100x50, so both limits are met.
            if (calculated_height < max_pixel_image_height)
            {
                // image.Height is larger, so pin to image.Height
                max_pixel_image_height = calculated_height;
                max_pixel_image_width = (int)(calculated_height / ratio);
            }
                
            return (max_pixel_image_width, max_pixel_image_height);
        }


        /// <summary>
        /// Writes the items in place of every cell across all worksheets whose whole text matches
        /// the tag, bottom-right first. Null or empty data leaves the file unchanged. Failures come
        /// only as exceptions, and those are caught by the caller.
        /// </summary>
        private static bool ReplaceTagsWithImageOrText(ExcelFile file, string tag, IEnumerable<DocTableCellItem> replace_data, out string error, SubstitutionData substitution_config)
        {
            if (replace_data == null || !replace_data.Any())
            {
                error = string.Empty;
                return true;
            }

            foreach (var wrk in file.Worksheets)
            {
                foreach (var exc_row in wrk.Rows.Reverse())
                {
                    foreach (var cell in exc_row.AllocatedCells.Reverse())
                    {
                        var cell_content_string = cell.GetFormattedValue();
                        if (cell_content_string.Equals(tag, StringComparison.OrdinalIgnoreCase))
                        {
                            var row_number = cell.Row.Index;
                            var col_number = cell.Column.Index;

                            InsertCellData(wrk, ref row_number, ref col_number, replace_data, substitution_config: substitution_config);
                        }
                    }
                }
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Exceptions from any step, including an empty value list or a bad image path, are
        /// returned as err_message with false. Changes made before the failure remain in the file.
        /// </summary>
        public static bool SubstitutePlaceholdersAsFiles(ExcelFile file, Dictionary<string, List<DocTableCellItem>> placeholders, out string err_message, SubstitutionData substitution_config)
        {
            err_message = "";

            try
            {
                // The expression engine sees only each placeholder's first item content, so
                // conditions are tested against that value even for images or tables.
                var plain_text_placeholders = placeholders.ToDictionary(x => x.Key, x => (object)x.Value.First().Content);

                // The engine uses square-bracket tags and leaves unknown tags unchanged, so the
                // later passes can still find them. It is limited to if-conditions, which means
                // this pass does not replace plain tags.
                var expression_engine = new SimpleExpressionEngine("[", "]")
                {
                    ParserParams =
                    {
                        return_unmodified_tag_if_no_match = true,
                        allow_variables_inside_if_statements = true,
                        only_process_if_conditions = true
                    }
                };

                foreach (var worksheet in file.Worksheets)
                {
                    foreach (var row in worksheet.Rows)
                    {
                        foreach (var cell in row.AllocatedCells)
                        {
                            // A cell that starts with "[if" but has no "[endif]" opens a
                            // multi-cell block. Single-cell conditionals, in string cells without
                            // a formula, are evaluated in place.
                            if (cell != null && cell.Value != null && cell.Value.ToString().StartsWith("[if", StringComparison.OrdinalIgnoreCase) && !cell.Value.ToString().ContainsIgnoreCase("[endif]"))
                            {
                                ProcessMultiCellConditional(cell, worksheet, expression_engine, plain_text_placeholders);
                            }
                            else if (cell != null && cell.Value is string && string.IsNullOrEmpty(cell.Formula))
                            {
                                cell.Value = expression_engine.ProcessInputForVariables(cell.Value.ToString(), plain_text_placeholders, true);
                            }
                        }
                    }
                }

                // Conditionals are processed first so that blocks judged false are already blanked
                // and their tags are not filled. Only placeholders with exactly one text/plain
                // item go through the fast text replacement. That lookup ignores case.
                var plain_text_placeholders_for_table = placeholders.Where(p => p.Value != null && p.Value.Count == 1 && p.Value.First().Type.Equals("text/plain")).ToDictionary(p => p.Key, p => p.Value.First().Content, StringComparer.OrdinalIgnoreCase);

                if (!SubstitutePlainTextPlaceholders(file, plain_text_placeholders_for_table, out err_message, false))
                {
                    return false;
                }

                // Everything else goes to ReplaceTagsWithImageOrText: images, downloads, tables,
                // or several items for one tag.
                var file_placeholders = placeholders.Where(p => !plain_text_placeholders_for_table.Keys.Contains(p.Key));

                foreach (var placeholder in file_placeholders)
                {
                    if (!ReplaceTagsWithImageOrText(file, "[" + placeholder.Key + "]", placeholder.Value, out err_message, substitution_config))
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                err_message = e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the opening cell's condition with the closing cell's text into one expression and
        /// clears both marker cells. If the condition is false, it blanks every cell in the
        /// rectangle between them. For example, "[if x]" in A1 with "[endif]" in E1 clears A1:E1.
        /// </summary>
        private static void ProcessMultiCellConditional(ExcelCell start_cell, ExcelWorksheet worksheet, SimpleExpressionEngine expression_engine, Dictionary<string, object> placeholders)
        {
            var end_cell = FindEndIfCell(start_cell, worksheet);

            // "[if.down" only picks the search direction; it is rewritten to "[if" so the engine
            // sees the usual syntax.
            var input_expression = System.Text.RegularExpressions.Regex.Replace(start_cell.Value.ToString().Trim(), @"\[if\.down", "[if", System.Text.RegularExpressions.RegexOptions.IgnoreCase) + end_cell.Value.ToString().Trim();

            start_cell.Value = "";
            end_cell.Value = "";

            var result = expression_engine.IsExpressionTrue(input_expression, placeholders);

            if (!result)  // Remove the values
            {
                var cell_range = worksheet.Cells.GetSubrange(start_cell.Name, end_cell.Name);
                foreach (var c in cell_range)
                {
                    c.Value = "";
                }
            }
        }

        /// <summary>
        /// Steps one cell down for "[if.down" blocks and one cell right otherwise, until a cell
        /// whose trimmed text is "[endif]" ignoring case. The step is (1,0) or (0,1) because
        /// is_down and is_across always add up to 1.
        /// </summary>
        private static ExcelCell FindEndIfCell(ExcelCell current_cell, ExcelWorksheet ws)
        {
            var is_down = (current_cell?.Value?.ToString().StartsWith("[if.down", StringComparison.OrdinalIgnoreCase) ?? false) ? 1 : 0;
            var is_across = 1 - is_down;

            var loop_counter = 0;
            while (current_cell != null && !(current_cell.Value?.ToString().Trim().EqualsIgnoreCase("[endif]") ?? false))
            {
                current_cell = ws.Cells[current_cell.Row.Index + is_down, current_cell.Column.Index + is_across];

                // The counter is tested after each move, so the exception comes on the 152nd step
                // without a match.
                if (loop_counter > 150)
                {
                    throw new Exception("Multi-Cell If Statement could not find [endif] after 150 cells");
                }

                loop_counter++;
            }

            return current_cell;
        }

        /// <summary>
        /// Every cell matching the tag receives all the listed workbooks, and the first failure
        /// stops the run. Used cells are walked from the bottom-right, so the rows inserted below a
        /// match leave unvisited matches in place.
        /// </summary>
        public static bool InsertDocumentIntoDocument(ExcelFile file, string replace_tag, List<string> paths_to_docs_to_insert, out string err_message)
        {
            try
            {
                foreach (var wrk in file.Worksheets)
                {
                    foreach (var cell in wrk.GetUsedCellRange(true).Reverse())
                    {
                        var cell_content_string = cell.GetFormattedValue();
                        if (cell_content_string.Equals(replace_tag, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!InsertDocsIntoDoc(cell, paths_to_docs_to_insert, out err_message))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                err_message = "InsertDocumentIntoDocument failed with error :- " + e.Message;
                return false;
            }

            err_message = string.Empty;
            return true;
        }

        /// <summary>
        /// Loads every workbook before writing. Only each workbook's first worksheet is used, and
        /// each is copied below the previous one, starting at the tag cell. error is null on
        /// success, unlike the empty string the other methods return.
        /// </summary>
        private static bool InsertDocsIntoDoc(ExcelCell insertion_spot, IEnumerable<string> docs_to_insert, out string error)
        {
            var loaded_docs = new List<ExcelFile>();
            foreach (var doc_to_insert in docs_to_insert)
            {
                var doc_data = ExcelFile.Load(doc_to_insert, LoadOptions.XlsxDefault);
                loaded_docs.Add(doc_data);
            }

            var current_row = insertion_spot.Row.Index;
            var current_col = insertion_spot.Column.Index;
            var first_useful_row = true;

            foreach (var doc_data in loaded_docs)
            {
                var used_doc_area = doc_data.Worksheets.First().GetUsedCellRange(true);

                if (used_doc_area.Any())
                {
                    // Done only for the first non-empty workbook. From the full width minus one,
                    // it subtracts each empty cell to the right of the tag, counting until the
                    // first filled cell. It then inserts that many cells, shifting existing data
                    // right. For a 4-wide source with two empty cells before a filled one, one
                    // cell is inserted and the filled cell moves one column right.
                    if (used_doc_area.Width > 1 && first_useful_row)
                    {
                        //handle case where the insert location has empty data to the right
                        var empty_right_cells_count = used_doc_area.Width - 1;
                        var right_target = insertion_spot.Worksheet.Cells.GetSubrangeRelative(current_row, current_col + 1, used_doc_area.Width - 1, 1);
                        foreach (var cell in right_target)
                        {
                            if (!string.IsNullOrEmpty(cell.Value?.ToString()))
                            {
                                break;
                            }
                            empty_right_cells_count--;
                        }

                        for (var i = 0; i < empty_right_cells_count; i++)
                        {
                            right_target[0].Insert(InsertShiftDirection.Right);
                        }
                    }

                    // The first workbook reuses the tag's row, so it inserts one row fewer than
                    // its height. For a tag on row 10, a 3-row workbook inserts 2 rows and fills
                    // rows 10 to 12. A following 2-row workbook then inserts 2 rows at row 13.
                    var num_rows_to_add = used_doc_area.Height;

                    if (first_useful_row)
                    {
                        num_rows_to_add--;
                        first_useful_row = false;
                    }

                    insertion_spot.Worksheet.Rows.InsertEmpty(current_row, num_rows_to_add);
                    // The copy overwrites the tag cell itself. The insertion point then moves to
                    // the first row below the copied block.
                    used_doc_area.CopyTo(insertion_spot.Worksheet, current_row, current_col);
                    current_row += used_doc_area.Height;
                    insertion_spot = insertion_spot.Worksheet.Cells[current_row, current_col];
                }
            }

            error = null;
            return true;
        }
	}
}
