/*
 * Writes table, row, width and cell formatting through a MarkupWriter, and each property block
 * starts with afyb and ends with afxz. The public TryEmit methods first check a per-kind
 * dictionary in ExportContext, keyed by the format, column or cell object. On first sight they
 * store bqgd(styleName) under that key and emit the element through WriteElementWithActions, whose
 * lambda writes the properties. On repeats they return false and write nothing. The
 * Emit...Defaults methods write fixed property sets with no lookup.
 */
using System;

using GemBox.Document;
using GemBox.Document.Tables;

using Tables = GemBox.Document.Tables;

internal static class TableFormatWriter {

	/// <summary>
	/// width reaches EmitTableFormat through the closure. The public overload passes 0, which
	/// suppresses the extra width written for percentage tables.
	/// </summary>
	static void EmitTableStyle(MarkupWriter write, ExportContext context, String styleName, String baseStyleName, TableFormat format, TableFormat baseFormat, Double width, Action writeExtra) {
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(write, context, styleName, baseStyleName, ResourceStrings.GetString(-1865410443), () => EmitTableFormat(write, format, baseFormat, width), writeExtra);
	}

	static void EmitTableFormat(MarkupWriter write, TableFormat format, TableFormat baseFormat, Double width) {
		write.afyb(ResourceStrings.GetString(-1864990356));

		// Builds the scanner from format.cmwr and, when a base format exists, from its cmwr as
		// well, otherwise null. Each otz call below supplies a getter, a value formatter and a
		// property name.
		var scanner = new ReferenceScanner<TableProperties>(write, format.cmwr, baseFormat?.cmwr);

		switch (format.PreferredWidth.Unit) {
			case Tables.TableWidthUnit.Point:
				scanner.otz<Tables.TableWidth>(i => i.awlk(), i => DocumentConverters.FormatTableWidth(i.Value, i.Unit), ResourceStrings.GetString(-1864990067), null, null);
				break;

			// A nonzero width is written in points under the same name the Point case uses, and
			// the percentage then goes under its own name. So a percentage table with width 300
			// gets both the 300-point value and its percentage.
			case Tables.TableWidthUnit.Percentage:
				if (width != 0)
					write.afyc(ResourceStrings.GetString(-1864990067), DocumentConverters.FormatInches(width, LengthUnit.Point));
				scanner.otz<Tables.TableWidth>(i => i.awlk(), i => DocumentConverters.FormatTableWidth(i.Value, i.Unit), ResourceStrings.GetString(-1864989957), null, null);
				break;

			// Auto, and any unit without a case, writes no width.
			case Tables.TableWidthUnit.Auto:
				break;
		}

		// The null-conditional yields null when awlq() returns null.
		scanner.otz<Color>(i => i.awlq()?.ResolveColor(), DocumentConverters.FormatColor, ResourceStrings.GetString(-1864975711), null, null);
		scanner.otz<HorizontalAlignment>(i => i.awlm(), i => DocumentConverters.FormatHorizontalAlignment(i), ResourceStrings.GetString(-1864989995), null, null);
		scanner.otz<Double>(i => i.awlo(), i => DocumentConverters.FormatInches(i, LengthUnit.Point), ResourceStrings.GetString(-1864976015), null, null);
		// Maps the boolean to one of two resource strings.
		scanner.otz<Boolean>(i => i.awmg(), i => i ? ResourceStrings.GetString(-1864960845) : ResourceStrings.GetString(-1864960945), ResourceStrings.GetString(-1864974424), null, null);

		write.afxz();
	}

	/// <summary>
	/// Without a base style, both the base name and the base format are null, and width is 0.
	/// </summary>
	public static void EmitTableStyle(MarkupWriter write, ExportContext context, Tables.TableStyle style) {
		EmitTableStyle(write, context, style.Name, style.BaseStyle?.Name, style.TableFormat, style.BaseStyle?.TableFormat, 0, null);
	}

	public static void EmitTableFormatDefaults(MarkupWriter write, ExportContext context) {
		write.afyb(ResourceStrings.GetString(-1864990356))
			.afyc(ResourceStrings.GetString(-1864976015), ResourceStrings.GetString(-1864980439))
			.afyc(ResourceStrings.GetString(-1864990385), ResourceStrings.GetString(-1864990298))
			.afyc(ResourceStrings.GetString(-1864974424), ResourceStrings.GetString(-1864960945))
			.afyc(ResourceStrings.GetString(-1864989995), ResourceStrings.GetString(-1865406415))
			.afxz();
	}

	static void EmitRowFormat(MarkupWriter write, ExportContext context, String styleName, String baseStyleName, TableRowFormat format, TableRowFormat baseFormat) {
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(write, context, styleName, baseStyleName, ResourceStrings.GetString(-1864977018), () => WriteRowFormat(write, format, baseFormat), null);
	}

	static void WriteRowFormat(MarkupWriter write, TableRowFormat format, TableRowFormat baseFormat) {
		write.afyb(ResourceStrings.GetString(-1864990451));

		// Only a false value is written; true leaves the property out.
		if (format.AllowBreakAcrossPages == false)
			write.afyc(ResourceStrings.GetString(-1864975648), ResourceStrings.GetString(-1865341043));

		// Height is written only when it differs from the base. TryEmitRowFormat passes no base,
		// so the comparison is against null.
		if (format.Height != baseFormat?.Height) {

			String rule;
			switch (format.Height.Rule) {
				case TableRowHeightRule.AtLeast:
					rule = ResourceStrings.GetString(-1864990017);
					break;
				case TableRowHeightRule.Exact:
					rule = ResourceStrings.GetString(-1864990060);
					break;
				// Rules other than AtLeast and Exact leave rule null, so no height is written.
				default:
					rule = null;
					break;
			}

			if (rule != null)
				write.afyc(rule, DocumentConverters.FormatInches(format.Height.Value, LengthUnit.Point));
		}

		write.afxz();
	}

	public static Boolean TryEmitRowFormat(MarkupWriter write, ExportContext context, String styleName, TableRowFormat format) {
		if (context.bqgc().ContainsKey(format))
			return false;

		// The key is recorded before emitting. Row formats are always written here without a base
		// style or base format.
		context.bqgc()[format] = context.bqgd(styleName);

		EmitRowFormat(write, context, styleName, null, format, null);
		return true;
	}

	public static void EmitRowFormatDefaults(MarkupWriter write, ExportContext context) {
		write.afyb(ResourceStrings.GetString(-1864990451))
			.afyc(ResourceStrings.GetString(-1864990017), ResourceStrings.GetString(-1864980439))
			.afyc(ResourceStrings.GetString(-1864990315), ResourceStrings.GetString(-1865187463))
			.afyc(ResourceStrings.GetString(-1864975648), ResourceStrings.GetString(-1865215395))
			.afxz();
	}

	static void EmitWidth(MarkupWriter write, ExportContext context, String styleName, Tables.TableWidth preferredWidth, Tables.Table table) {
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(write, context, styleName, null, ResourceStrings.GetString(-1864976985), () => WriteWidth(write, preferredWidth, table), null);
	}

	static void WriteWidth(MarkupWriter write, Tables.TableWidth preferredWidth, Tables.Table table) {
		write.afyb(ResourceStrings.GetString(-1864990431));

		switch (preferredWidth.Unit) {

			// Auto cells and columns derive a point width from the table. It is either the table's
			// own point width divided by cmsl(), or the section's page width less its left and
			// right margins, divided by cmsl() and scaled by any percentage.
			case Tables.TableWidthUnit.Auto: {
				Double width;

				Tables.TableWidth tableWidth = table.TableFormat.PreferredWidth;
				if (tableWidth.Unit == Tables.TableWidthUnit.Point) {
					// Example: a 400-point table with cmsl() of 4 gives 100.
					width = tableWidth.Value / table.cmsl();
					write.afyc(ResourceStrings.GetString(-1864990120), DocumentConverters.FormatInches(width, LengthUnit.Point));
				} else {
					if (table.Parent is Section section) {
						PageSetup pageSetup = section.PageSetup;
						// Example: a page width of 612 with margins of 72 and 72 gives 468. With
						// cmsl() of 4 that becomes 117, and a 50 percent table width gives 58.5.
						width = pageSetup.PageWidth - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right;
						width /= table.cmsl();

						if (tableWidth.Unit == Tables.TableWidthUnit.Percentage)
							width *= tableWidth.Value / 100;

						write.afyc(ResourceStrings.GetString(-1864990120), DocumentConverters.FormatInches(width, LengthUnit.Point));
					} else {
						// Outside a section there is no page setup, so a fixed resource value is
						// written under the same name the Percentage case uses.
						write.afyc(ResourceStrings.GetString(-1864990222), ResourceStrings.GetString(-1864986248));
					}
				}

				break;
			}

			case Tables.TableWidthUnit.Point:
				write.afyc(ResourceStrings.GetString(-1864990120), DocumentConverters.FormatInches(preferredWidth.Value, LengthUnit.Point));
				break;

			case Tables.TableWidthUnit.Percentage:
				write.afyc(ResourceStrings.GetString(-1864990222), DocumentConverters.FormatPercent(preferredWidth.Value, LengthUnit.Point));
				break;
		}

		write.afxz();
	}

	public static Boolean TryEmitColumnWidth(MarkupWriter write, ExportContext context, String styleName, Tables.TableColumn column, Tables.Table table) {
		if (context.bqfz().ContainsKey(column))
			return false;

		context.bqfz()[column] = context.bqgd(styleName);
		// The column width is wrapped as a point width, so WriteWidth always takes its Point
		// branch here.
		EmitWidth(write, context, styleName, new Tables.TableWidth(column.PreferredWidth, Tables.TableWidthUnit.Point), table);
		return true;
	}

	public static Boolean TryEmitCellWidth(MarkupWriter write, ExportContext context, String styleName, Tables.TableCell cell) {
		if (context.bqga().ContainsKey(cell))
			return false;

		context.bqga()[cell] = context.bqgd(styleName);

		Tables.TableWidth preferredWidth = cell.CellFormat.PreferredWidth;
		// cell.Parent.Parent supplies the table used when the cell width is Auto.
		EmitWidth(write, context, styleName, preferredWidth, cell.Parent.Parent);
		return true;
	}

	public static void EmitTableWidthDefaults(MarkupWriter write, ExportContext context) {
		write.afyb(ResourceStrings.GetString(-1864990431))
			.afyc(ResourceStrings.GetString(-1864990251), ResourceStrings.GetString(-1865187463))
			.afxz();
	}

	static void EmitCellFormat(MarkupWriter write, ExportContext context, String styleName, String baseStyleName, TableCellFormat format, TableFormat baseTableFormat, BorderSides baseCellBorders) {
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteElementWithActions(write, context, styleName, baseStyleName, ResourceStrings.GetString(-1864976901), () => WriteCellFormat(write, context, format, baseTableFormat, baseCellBorders), null);
	}

	/// <summary>
	/// baseTableFormat is dereferenced for borders and padding, so it must not be null.
	/// </summary>
	static void WriteCellFormat(MarkupWriter write, ExportContext context, TableCellFormat format, TableFormat baseTableFormat, BorderSides baseCellBorders) {
		write.afyb(ResourceStrings.GetString(-1864990013));

		// Background, vertical alignment and wrap are always written, whatever the base holds.
		write.afyc(ResourceStrings.GetString(-1864975711), DocumentConverters.FormatColor(format.BackgroundColor));

		write.afyc(ResourceStrings.GetString(-1864990095), DocumentConverters.FormatVerticalAlignment(format.VerticalAlignment));

		write.afyc(ResourceStrings.GetString(-1864986004), format.WrapText ? ResourceStrings.GetString(-1865404590) : ResourceStrings.GetString(-1864990122));

		// One TextDirection value splits into two strings written under separate names.
		DocumentConverters.SplitTableCellTextDirection(format.TextDirection, out String textDirection, out String layout);
		write.afyc(ResourceStrings.GetString(-1864974424), textDirection);
		write.afyc(ResourceStrings.GetString(-1864990168), layout);

		// Borders get the table's borders and baseCellBorders as bases; padding gets the table's
		// DefaultCellPadding as its base.
		ParagraphWriter.WriteBordersInherited(write, context, format.Borders, baseTableFormat.Borders, baseCellBorders);
		ParagraphWriter.WritePadding(write, context, (Padding?) format.Padding, (Padding?) baseTableFormat.DefaultCellPadding);
		write.afxz();
	}

	/// <summary>
	/// Keyed by the cell format object, so shared formats are emitted once, and the base table
	/// format and borders of that first call are the ones used.
	/// </summary>
	public static Boolean TryEmitCellFormat(MarkupWriter write, ExportContext context, String styleName, TableCellFormat format, TableFormat baseTableFormat, BorderSides baseCellBorders) {
		if (context.bqfy().ContainsKey(format))
			return false;

		context.bqfy()[format] = context.bqgd(styleName);
		EmitCellFormat(write, context, styleName, null, format, baseTableFormat, baseCellBorders);
		return true;
	}

	public static void EmitCellFormatDefaults(MarkupWriter write, ExportContext context) {
		write.afyb(ResourceStrings.GetString(-1864990013))
			.afyc(ResourceStrings.GetString(-1864975711), ResourceStrings.GetString(-1865289893))
			.afyc(ResourceStrings.GetString(-1864990168), ResourceStrings.GetString(-1865215395))
			.afyc(ResourceStrings.GetString(-1864990095), ResourceStrings.GetString(-1865406271))
			.afyc(ResourceStrings.GetString(-1864986004), ResourceStrings.GetString(-1865404590))
			.afxz();
	}
}
