/*
 * Builds a GemBox DocumentModel from laid-out section models. BuildDocument creates one Section
 * per model and walks its pages and items, turning paragraph models into Paragraphs of Runs and
 * table models into Tables; FillCell recurses for tables nested in cells. Every paragraph is
 * created through AddParagraph, which counts down a budget. When the budget runs out,
 * ComponentInfo.cjql picks the outcome: stop and return the partial document, continue in trial
 * mode (FlushRun then overwrites text at random), or throw. The Apply methods write a format
 * property only when its value differs from the current one.
 */
using System;
using System.Text;
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed partial class DocumentExporter2
{
	/// <summary>
	/// Paragraphs AddParagraph may still create before the limit check fires; it is set at the
	/// start of each BuildDocument call.
	/// </summary>
	private int paragraphBudget;

	/// <summary>
	/// Stays null until the limit is reached with ContinueAsTrial; while it is set, FlushRun may
	/// alter run text.
	/// </summary>
	private Random trialRandom;

	public DocumentModel BuildDocument(NodeCollection<SectionLayoutEngine> fmtTextDocument)
	{
		DocumentModel document = new DocumentModel();
		// The budget is cjyg minus cjyh minus 130; a negative result means no limit and becomes
		// int.MaxValue. For example, 500 and 200 give a budget of 170.
		if ((paragraphBudget = document.cjyg - document.cjyh - 130) < 0)
		{
			paragraphBudget = int.MaxValue;
		}
		fmtTextDocument.ForEachItem(sectionModel => sectionModel.cuhe(true));
		// Document-wide defaults are computed from every paragraph and text model across all
		// sections before any block is created.
		ApplyParagraphFormat(document.DefaultParagraphFormat, qmm(fmtTextDocument.Descendants<ItemSpan>()));
		ApplyCharacterFormat(document.DefaultCharacterFormat, qmn(fmtTextDocument.Descendants<TextRun5>()));
		Section section = default(Section);
		ITableItem previousItem = default(ITableItem);
		Paragraph paragraph = default(Paragraph);
		ItemSpan paragraphModel = default(ItemSpan);
		GemBox.Document.Tables.Table table = default(GemBox.Document.Tables.Table);
		Bounds bounds = default(Bounds);
		Layout2 tableModel = default(Layout2);
		foreach (SectionLayoutEngine item in fmtTextDocument)
		{
			section = new Section(document);
			document.Sections.Add(section);
			ApplyPageSetup(section.PageSetup, item);
			// Clearing previousItem here keeps the page-gap check from comparing items in
			// different sections.
			previousItem = null;
			foreach (PageSection item2 in item.crsb())
			{
				foreach (ITableItem item3 in item2.crsb())
				{
					// previousItem is non-null only for the first item on a page. The section's
					// bail value, minus the margin's bail value, minus the bail value of the
					// previous page's last item is compared with this item's value. For example,
					// 800 − 50 − 600 = 150, which exceeds 100 and inserts an explicit page break.
					if (previousItem != null)
					{
						bounds = item.__n6bd29240b28e685670d75ea6();
						double num = bounds.bail();
						bounds = item.GetGapBetween();
						double num2 = num - bounds.bail();
						bounds = previousItem.__n6bd29240b28e685670d75ea6();
						if (num2 - bounds.bail() > item3.__n0c24f2f17130cee3a50b8cd3())
						{
							// AddPageBreak fails only when the paragraph limit says Stop, so
							// export ends with what has been built so far.
							if (!AddPageBreak(section))
							{
								return document;
							}
							previousItem = null;
						}
					}
					switch (item3.__na733bd5dcbab43e2a3792dbd())
					{
					case MarkerKind.Paragraph:
						paragraphModel = (ItemSpan)item3;
						paragraph = null;
						// A paragraph continued from the previous page is appended to the
						// section's last block instead of starting a new one. Only SpaceAfter is
						// taken from the new part.
						if (previousItem != null && previousItem.__na733bd5dcbab43e2a3792dbd() == MarkerKind.Paragraph && paragraphModel.pdr((ItemSpan)previousItem))
						{
							paragraph = (Paragraph)section.Blocks[section.Blocks.Count - 1];
							if (paragraph.ParagraphFormat.SpaceAfter != paragraphModel.pdk())
							{
								paragraph.ParagraphFormat.SpaceAfter = paragraphModel.pdk();
							}
						}
						else
						{
							paragraph = AddParagraph(section.Blocks);
							if (paragraph == null)
							{
								return document;
							}
							ApplyParagraphFormat(paragraph.ParagraphFormat, paragraphModel);
						}
						FillParagraph(paragraph, paragraphModel);
						break;
					case MarkerKind.Table:
						tableModel = (Layout2)item3;
						table = null;
						// An empty paragraph keeps two tables from being adjacent blocks.
						if (section.Blocks.Count > 0 && section.Blocks[section.Blocks.Count - 1] is GemBox.Document.Tables.Table)
						{
							section.Blocks.Add(new Paragraph(document));
						}
						section.Blocks.Add(table = new GemBox.Document.Tables.Table(document, false));
						ApplyTableFormat(table.TableFormat, tableModel);
						FillTable(table, tableModel);
						break;
					}
					// Resetting after every item limits the gap check to the first item of each
					// page.
					previousItem = null;
				}
				// Remembers the page's last item for the gap check against the next page's first
				// item.
				previousItem = item2.crsb().GetLast();
			}
		}
		return document;
	}

	/// <summary>
	/// Post-decrement tests the old value, so the limit action runs once, when the budget hits
	/// exactly zero. The counter then goes negative and never equals zero again, so later calls
	/// simply add paragraphs. Returns null only for Stop.
	/// </summary>
	private Paragraph AddParagraph(BlockCollection fmtParent)
	{
		if (paragraphBudget-- == 0)
		{
			switch (ComponentInfo.cjql(fmtParent.ckrn().Document))
			{
			case FreeLimitReachedAction.Stop:
				return null;
			case FreeLimitReachedAction.ContinueAsTrial:
				trialRandom = new Random();
				break;
			default:
				throw new FreeLimitReachedException(ResourceStrings.GetString(-1865338726));
			}
		}
		Paragraph paragraph = new Paragraph(fmtParent.ckrn().Document);
		fmtParent.Add(paragraph);
		return paragraph;
	}

	/// <summary>
	/// Appends a page-break character to the section's last paragraph, first creating one if the
	/// section is empty or ends in a table. SpaceAfter is zeroed. Returns false only when
	/// AddParagraph returns null.
	/// </summary>
	private bool AddPageBreak(Section fmtSection)
	{
		Paragraph paragraph = ((fmtSection.Blocks.Count > 0) ? (fmtSection.Blocks[fmtSection.Blocks.Count - 1] as Paragraph) : null);
		if (paragraph == null)
		{
			paragraph = AddParagraph(fmtSection.Blocks);
		}
		if (paragraph == null)
		{
			return false;
		}
		if (paragraph.ParagraphFormat.SpaceAfter != 0.0)
		{
			paragraph.ParagraphFormat.SpaceAfter = 0.0;
		}
		paragraph.Inlines.Add(new SpecialCharacter(paragraph.Document, SpecialCharacterType.PageBreak));
		return true;
	}

	/// <summary>
	/// Consecutive text items with equal character format collect in one StringBuilder, which
	/// FlushRun writes into a single Run. A pending run must be flushed before a different-format
	/// run, a non-text item and the end, or its text is lost.
	/// </summary>
	private void FillParagraph(Paragraph fmtParagraph, ItemSpan fmtParagraphModel)
	{
		Run run = null;
		CharacterFormat characterFormat = null;
		StringBuilder stringBuilder = new StringBuilder();
		// When a paragraph continues across a page, a resource string is appended to its last run.
		// That run's text is then reloaded into the builder, so same-format text keeps extending
		// it.
		if (fmtParagraph.Inlines.Count > 0 && fmtParagraph.Inlines[fmtParagraph.Inlines.Count - 1].ElementType == ElementType.Run)
		{
			run = (Run)fmtParagraph.Inlines[fmtParagraph.Inlines.Count - 1];
			run.Text += ResourceStrings.GetString(-1865220374);
			characterFormat = run.CharacterFormat;
			stringBuilder.Append(run.Text);
		}
		foreach (ConfidenceBandSeries item in fmtParagraphModel.crsb())
		{
			// Before each line of a non-empty paragraph, when pdm is true, a line break is added.
			// The run object already precedes the break, so flushing afterwards still puts the
			// text before it.
			if (fmtParagraph.Inlines.Count > 0 && fmtParagraphModel.pdm())
			{
				fmtParagraph.Inlines.Add(new SpecialCharacter(fmtParagraph.Document, SpecialCharacterType.LineBreak));
				if (run != null)
				{
					FlushRun(run, stringBuilder);
					run = null;
				}
			}
			foreach (OrderedItem item2 in item.crsb())
			{
				if (item2.__na733bd5dcbab43e2a3792dbd() != MarkerKind.Text && run != null)
				{
					FlushRun(run, stringBuilder);
					run = null;
				}
				switch (item2.__na733bd5dcbab43e2a3792dbd())
				{
				case MarkerKind.Text:
				{
					TextRun5 fmtTextModel = (TextRun5)item2;
					if (run != null && HasSameFormat(characterFormat, fmtTextModel))
					{
						stringBuilder.Append(fmtTextModel.GetText());
					}
					else
					{
						if (run != null)
						{
							FlushRun(run, stringBuilder);
						}
						run = new Run(fmtParagraph.Document);
						characterFormat = run.CharacterFormat;
						fmtParagraph.Inlines.Add(run);
						ApplyCharacterFormat(characterFormat, fmtTextModel);
						stringBuilder.Append(fmtTextModel.GetText());
					}
					break;
				}
				// Image items produce no output.
				case MarkerKind.Image:
					break;
				}
			}
		}
		if (run != null)
		{
			FlushRun(run, stringBuilder);
		}
	}

	/// <summary>
	/// Columns come from cdum's widths. Each row model becomes a TableRow with an exact height and
	/// one cell per cell model.
	/// </summary>
	private void FillTable(GemBox.Document.Tables.Table fmtTable, Layout2 fmtTableModel)
	{
		foreach (Segment4 item in fmtTableModel.cdum())
		{
			fmtTable.Columns.Add(new GemBox.Document.Tables.TableColumn(item.bedo()));
		}
		GemBox.Document.Tables.TableRow tableRow = null;
		foreach (Row item2 in fmtTableModel.crsb())
		{
			tableRow = new GemBox.Document.Tables.TableRow(fmtTable.Document);
			fmtTable.Rows.Add(tableRow);
			ApplyRowFormat(tableRow.RowFormat, item2);
			FillRow(tableRow, item2);
		}
	}

	private void FillRow(GemBox.Document.Tables.TableRow fmtRow, Row fmtRowModel)
	{
		GemBox.Document.Tables.TableCell tableCell = null;
		foreach (TableCellElement item in fmtRowModel.crsb())
		{
			GemBox.Document.Tables.TableCell tableCell2 = new GemBox.Document.Tables.TableCell(fmtRow.Document);
			fmtRow.Cells.Add(tableCell2);
			tableCell = tableCell2;
			ApplyCellFormat(tableCell.CellFormat, item);
			FillCell(tableCell, item);
		}
	}

	private void FillCell(GemBox.Document.Tables.TableCell fmtCell, TableCellElement fmtCellModel)
	{
		if (fmtCellModel.GetRowSpan() != fmtCell.ColumnSpan)
		{
			fmtCell.ColumnSpan = fmtCellModel.GetRowSpan();
		}
		if (fmtCellModel.GetColumnSpan() != fmtCell.RowSpan)
		{
			fmtCell.RowSpan = fmtCellModel.GetColumnSpan();
		}
		// Cell paragraphs always start new paragraphs and nested tables recurse through FillTable.
		// A null from AddParagraph ends only this cell.
		foreach (ITableItem item in fmtCellModel.crsb())
		{
			switch (item.__na733bd5dcbab43e2a3792dbd())
			{
			case MarkerKind.Paragraph:
			{
				ItemSpan fmtParagraphModel = (ItemSpan)item;
				Paragraph paragraph = AddParagraph(fmtCell.Blocks);
				if (paragraph == null)
				{
					return;
				}
				ApplyParagraphFormat(paragraph.ParagraphFormat, fmtParagraphModel);
				FillParagraph(paragraph, fmtParagraphModel);
				break;
			}
			case MarkerKind.Table:
			{
				Layout2 tableModel = (Layout2)item;
				GemBox.Document.Tables.Table table = null;
				fmtCell.Blocks.Add(table = new GemBox.Document.Tables.Table(fmtCell.Document, false));
				ApplyTableFormat(table.TableFormat, tableModel);
				FillTable(table, tableModel);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Colour comes from aykk on ayjs, thickness from ayjt, and style is mapped by ToBorderStyle.
	/// </summary>
	private static SingleBorder CreateBorder(AnchorItem borderModel)
	{
		Color color = new Color(borderModel.ayjs().aykk());
		double thickness = borderModel.ayjt();
		return new SingleBorder(ToBorderStyle(borderModel.ayjr()), color, thickness);
	}

	/// <summary>
	/// Moves the builder's text into the run and clears the builder; an empty builder leaves the
	/// run unchanged. In trial mode, runs of five or more characters are altered one time in three
	/// (Next(0,3) gives 0, 1 or 2): five characters from a random start are replaced by a resource
	/// string's first five. For length 12 the start is 0–6, so index 10 is the last one touched.
	/// </summary>
	private void FlushRun(Run fmtRun, StringBuilder stringBuilder)
	{
		int length = stringBuilder.Length;
		if (length > 0)
		{
			if (trialRandom != null && length >= 5 && trialRandom.Next(0, 3) == 0)
			{
				int num = trialRandom.Next(0, length - 5);
				for (int i = 0; i < 5; i++)
				{
					stringBuilder[i + num] = ResourceStrings.GetString(-1865337013)[i];
				}
			}
			fmtRun.Text = stringBuilder.ToString();
			stringBuilder.Length = 0;
		}
	}

	/// <summary>
	/// eqr.axmh maps width and height to a paper type and an angle. When yxy(angle, 0.0) holds,
	/// that type is used; otherwise the exact size is set.
	/// </summary>
	private static void ApplyPageSetup(PageSetup fmtPageSetup, SectionLayoutEngine fmtSectionModel)
	{
		Bounds bounds = fmtSectionModel.__n6bd29240b28e685670d75ea6();
		double width = bounds.bahy();
		bounds = fmtSectionModel.__n6bd29240b28e685670d75ea6();
		double height = bounds.baia();
		double orientationAngle;
		PaperType paperType = (PaperType)eqr.axmh(width, height, out orientationAngle);
		if (FloatCompare.yxy(orientationAngle, 0.0))
		{
			fmtPageSetup.PaperType = paperType;
		}
		else
		{
			fmtPageSetup.PageWidth = width;
			fmtPageSetup.PageHeight = height;
		}
		// Landscape only when width strictly exceeds height; a square page is Portrait.
		fmtPageSetup.Orientation = (width > height) ? Orientation.Landscape : Orientation.Portrait;
		Bounds margins = fmtSectionModel.GetGapBetween();
		// Negative margins are clamped to zero.
		fmtPageSetup.PageMargins = new PageMargins
		{
			Left = Math.Max(margins.baii(), 0.0),
			Right = Math.Max(margins.baik(), 0.0),
			Top = Math.Max(margins.baij(), 0.0),
			Bottom = Math.Max(margins.bail(), 0.0)
		};
	}

	private static void ApplyParagraphFormat(ParagraphFormat fmtParent, ItemSpan fmtParagraphModel)
	{
		LineSpacingRule lineSpacingRule = ToLineSpacingRule(fmtParagraphModel.pcx());
		if (lineSpacingRule != fmtParent.LineSpacingRule)
		{
			fmtParent.LineSpacingRule = lineSpacingRule;
		}
		if (fmtParagraphModel.pcz() != fmtParent.LineSpacing)
		{
			fmtParent.LineSpacing = fmtParagraphModel.pcz();
		}
		HorizontalAlignment horizontalAlignment = ToHorizontalAlignment(fmtParagraphModel.__n3bb4657df5ce0b11fa707bbe());
		if (horizontalAlignment != fmtParent.Alignment)
		{
			fmtParent.Alignment = horizontalAlignment;
		}
		// pdc is negated, so a model value of 18 becomes a SpecialIndentation of −18.
		if (-fmtParagraphModel.pdc() != fmtParent.SpecialIndentation)
		{
			fmtParent.SpecialIndentation = -fmtParagraphModel.pdc();
		}
		if (fmtParagraphModel.pde() != fmtParent.LeftIndentation)
		{
			fmtParent.LeftIndentation = fmtParagraphModel.pde();
		}
		if (fmtParagraphModel.pdg() != fmtParent.RightIndentation)
		{
			fmtParent.RightIndentation = fmtParagraphModel.pdg();
		}
		if (fmtParagraphModel.pdi() != fmtParent.SpaceBefore)
		{
			fmtParent.SpaceBefore = fmtParagraphModel.pdi();
		}
		if (fmtParagraphModel.pdk() != fmtParent.SpaceAfter)
		{
			fmtParent.SpaceAfter = fmtParagraphModel.pdk();
		}
	}

	private static void ApplyTableFormat(GemBox.Document.Tables.TableFormat fmtTableFormat, Layout2 fmtTableModel)
	{
		// The width is always set in points, replacing any value held in another unit even when
		// the numbers match.
		if (fmtTableFormat.PreferredWidth.Unit != TableWidthUnit.Point || fmtTableModel.cdut() != fmtTableFormat.PreferredWidth.Value)
		{
			fmtTableFormat.PreferredWidth = new GemBox.Document.Tables.TableWidth(fmtTableModel.cdut(), TableWidthUnit.Point);
		}
		HorizontalAlignment horizontalAlignment = ToHorizontalAlignment(fmtTableModel.__n3bb4657df5ce0b11fa707bbe());
		if (horizontalAlignment != fmtTableFormat.Alignment)
		{
			fmtTableFormat.Alignment = horizontalAlignment;
		}
		if (fmtTableModel.cdur() != fmtTableFormat.IndentFromLeft)
		{
			fmtTableFormat.IndentFromLeft = fmtTableModel.cdur();
		}
		ApplyBorders(fmtTableFormat.Borders, fmtTableModel.cduu());
	}

	private static void ApplyRowFormat(GemBox.Document.Tables.TableRowFormat fmtRowFormat, Row fmtRowModel)
	{
		// Row height is always forced to the Exact rule.
		if (fmtRowFormat.Height.Rule != GemBox.Document.Tables.TableRowHeightRule.Exact || fmtRowModel.btgr() != fmtRowFormat.Height.Value)
		{
			fmtRowFormat.Height = new GemBox.Document.Tables.TableRowHeight(fmtRowModel.btgr(), GemBox.Document.Tables.TableRowHeightRule.Exact);
		}
	}

	private static void ApplyCellFormat(GemBox.Document.Tables.TableCellFormat fmtCellFormat, TableCellElement fmtCellModel)
	{
		if (fmtCellFormat.PreferredWidth.Unit != TableWidthUnit.Point || fmtCellModel.GetRoundedWidth() != fmtCellFormat.PreferredWidth.Value)
		{
			fmtCellFormat.PreferredWidth = new GemBox.Document.Tables.TableWidth(fmtCellModel.GetRoundedWidth(), TableWidthUnit.Point);
		}
		VerticalAlignment verticalAlignment = ToVerticalAlignment(fmtCellModel.GetAlignment());
		if (verticalAlignment != fmtCellFormat.VerticalAlignment)
		{
			fmtCellFormat.VerticalAlignment = verticalAlignment;
		}
		ApplyBorders(fmtCellFormat.Borders, fmtCellModel.GetBorders());
	}

	/// <summary>
	/// Only edges whose model is non-null with positive thickness are written; other edges keep
	/// their current borders.
	/// </summary>
	private static void ApplyBorders(MultipleBorders fmtMultipleBorders, dje_zEZ4UZ67KUSNDX4T54BMJ7SXWX9SXP37GT3ABNA2KYVMV72Z_ejd fmtMultipleBordersModel)
	{
		AnchorItem border = null;
		foreach (BorderEdge item in fmtMultipleBordersModel.crlp())
		{
			AnchorItem current = fmtMultipleBordersModel[item];
			border = current;
			if (current != null && border.ayjt() > 0.0)
			{
				fmtMultipleBorders.clsn(ToBorderType(item), CreateBorder(border));
			}
		}
	}

	private static void ApplyCharacterFormat(CharacterFormat fmtParent, TextRun5 fmtTextModel)
	{
		if (fmtTextModel.GetWidth() != fmtParent.Size)
		{
			fmtParent.Size = fmtTextModel.GetWidth();
		}
		if (fmtTextModel.IsBoldSimulated() != fmtParent.Bold)
		{
			fmtParent.Bold = fmtTextModel.IsBoldSimulated();
		}
		if (fmtTextModel.IsItalicSimulated() != fmtParent.Italic)
		{
			fmtParent.Italic = fmtTextModel.IsItalicSimulated();
		}
		if (fmtTextModel.GetFontName() != fmtParent.FontName)
		{
			fmtParent.FontName = fmtTextModel.GetFontName();
		}
		Color color = new Color(fmtTextModel.GetFont().aykk());
		if (color != fmtParent.FontColor)
		{
			fmtParent.FontColor = color;
		}
	}

	/// <summary>
	/// Checks the same five properties ApplyCharacterFormat writes, so merging text into a run
	/// never drops a format difference.
	/// </summary>
	private static bool HasSameFormat(CharacterFormat fmtCharacterFormat, TextRun5 fmtTextModel)
	{
		if (fmtTextModel.GetWidth() == fmtCharacterFormat.Size && fmtTextModel.IsBoldSimulated() == fmtCharacterFormat.Bold && fmtTextModel.IsItalicSimulated() == fmtCharacterFormat.Italic && fmtTextModel.GetFontName() == fmtCharacterFormat.FontName)
		{
			return new Color(fmtTextModel.GetFont().aykk()) == fmtCharacterFormat.FontColor;
		}
		return false;
	}

	/// <summary>
	/// Any rule other than Exactly or AtLeast maps to Multiple.
	/// </summary>
	private static LineSpacingRule ToLineSpacingRule(ffy rule)
	{
		switch (rule)
		{
		case ffy.Exactly:
			return LineSpacingRule.Exactly;
		case ffy.AtLeast:
			return LineSpacingRule.AtLeast;
		default:
			return LineSpacingRule.Multiple;
		}
	}

	private static HorizontalAlignment ToHorizontalAlignment(ParagraphAlignment2 alignment)
	{
		switch (alignment)
		{
		case ParagraphAlignment2.End:
			return HorizontalAlignment.Right;
		case ParagraphAlignment2.Center:
			return HorizontalAlignment.Center;
		case ParagraphAlignment2.Justify:
			return HorizontalAlignment.Justify;
		default:
			return HorizontalAlignment.Left;
		}
	}

	private static VerticalAlignment ToVerticalAlignment(ParagraphAlignment2 alignment)
	{
		switch (alignment)
		{
		case ParagraphAlignment2.Center:
			return VerticalAlignment.Center;
		case ParagraphAlignment2.End:
			return VerticalAlignment.Bottom;
		default:
			return VerticalAlignment.Top;
		}
	}

	/// <summary>
	/// Unlisted edges fall back to Top.
	/// </summary>
	private static SingleBorderType ToBorderType(BorderEdge edge)
	{
		switch (edge)
		{
		case BorderEdge.Top:
			return SingleBorderType.Top;
		case BorderEdge.Left:
			return SingleBorderType.Left;
		case BorderEdge.Bottom:
			return SingleBorderType.Bottom;
		case BorderEdge.Right:
			return SingleBorderType.Right;
		case BorderEdge.InsideHorizontal:
			return SingleBorderType.InsideHorizontal;
		case BorderEdge.InsideVertical:
			return SingleBorderType.InsideVertical;
		case BorderEdge.DiagonalDown:
			return SingleBorderType.DiagonalDown;
		case BorderEdge.DiagonalUp:
			return SingleBorderType.DiagonalUp;
		default:
			return SingleBorderType.Top;
		}
	}

	/// <summary>
	/// Unlisted styles map to None.
	/// </summary>
	private static BorderStyle ToBorderStyle(hxg style)
	{
		switch (style)
		{
		case hxg.Single:
			return BorderStyle.Single;
		case hxg.Double:
			return BorderStyle.Double;
		case hxg.Triple:
			return BorderStyle.Triple;
		default:
			return BorderStyle.None;
		}
	}
}
