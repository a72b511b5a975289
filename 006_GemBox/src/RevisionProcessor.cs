/*
 * Accepts or rejects a tracked revision in a GemBox.Document tree, changing the document in place
 * and keeping no state of its own. AcceptRevision and RejectRevision each run a guard and then
 * switch on the revision's runtime type. Format revisions go to overloads that clear or restore
 * stored formatting on the element from cnkc() and on a style from cnkd(). Any other revision goes
 * to a generic handler that keeps or drops table cells, rows, inlines and paragraphs according to
 * RevisionType. Move revisions also pass through setMoveSeparatorForElement, which uses
 * getMoveSeparatorForElement to find the separators on either side of the moved element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class RevisionProcessor
{
	public static void AcceptRevision(GemBox.Document.Tracking.Revision first)
	{
		// The revision is skipped when cnkc() gives nothing with a Parent and cnkd() gives null,
		// so it must reach either a placed element or a style.
		if (first.cnkc()?.Parent == null && first.cnkd() == null)
			return;
		// A pattern switch takes the first case that matches. Any revision that is not one of the
		// listed format kinds falls to the generic accept.
		switch (first)
		{
			case GemBox.Document.Tracking.CharacterFormatRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.ParagraphFormatRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.SectionPropertiesRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.TableCellFormatRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.TableRowFormatRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.TableFormatRevision rev:
				accept(rev);
				break;
			case GemBox.Document.Tracking.TableColumnCollectionRevision rev:
				accept(rev);
				break;
			default:
				accept(first);
				break;
		}
	}
	/// <summary>
	/// The element checks are separate ifs rather than else-ifs, so an element that matches more
	/// than one type is handled by each matching method, in this order.
	/// </summary>
	static void accept(GemBox.Document.Tracking.Revision first)
	{
		if (first.cnkc() is GemBox.Document.Tables.TableCell tableCell)
			acceptTableCell(first, tableCell);
		if (first.cnkc() is GemBox.Document.Tables.TableRow tableRow)
			acceptTableRow(first, tableRow);
		if (first.cnkc() is GemBox.Document.Inline inline)
			acceptInline(first, inline);
		if (first.cnkc() is GemBox.Document.Paragraph paragraph)
			acceptParagraph(first, paragraph);
	}
	static void acceptTableCell(GemBox.Document.Tracking.Revision first, GemBox.Document.Tables.TableCell tableCell)
	{
		// Accepting an insert only clears the cell's Revision, so the cell stays. Accepting a
		// delete passes the cell to ckrr on its parent collection and then clears the mark. Other
		// revision types leave the cell untouched.
		if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Insert)
			tableCell.Revision = null;
		else if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Delete)
		{
			dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(tableCell).ckrr(tableCell);
			tableCell.Revision = null;
		}
	}
	static void acceptTableRow(GemBox.Document.Tracking.Revision first, GemBox.Document.Tables.TableRow tableRow)
	{
		if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Insert)
			tableRow.Revision = null;
		else if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Delete)
		{
			// The table is captured before ckrr so that it can still be checked for zero rows
			// afterwards. When the last row goes, the empty table is passed to ckrr on its own
			// parent collection.
			GemBox.Document.Tables.Table table = tableRow.Parent;
			dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(tableRow).ckrr(tableRow);
			tableRow.Revision = null;
			if (table.Rows.Count == 0)
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(table).ckrr(table);
		}
	}
	static void acceptInline(GemBox.Document.Tracking.Revision first, GemBox.Document.Inline inline)
	{
		switch (first.RevisionType)
		{
			case GemBox.Document.Tracking.RevisionType.Insert:
				inline.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.Delete:
				// When the inline is the only item in its parent collection, its parent element is
				// passed to ckrr first, then the inline itself. An example is a paragraph holding
				// a single deleted run. The null checks skip this step when the inline has no
				// parent or the parent lies in no collection.
				if (dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).Count == 1 && inline.Parent != null && dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline.Parent) != null)
					dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline.Parent).ckrr(inline.Parent);
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).ckrr(inline);
				inline.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.MoveFrom:
				// The move-from separators are handled before the inline goes through ckrr. This
				// order matters because the separator search starts from the inline's index in its
				// parent collection.
				setMoveSeparatorForElement(inline, true);
				inline.Revision = null;
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).ckrr(inline);
				break;
			case GemBox.Document.Tracking.RevisionType.MoveTo:
				// A move destination stays in place. Only the move-to separator pair around it is
				// handled, and then its mark is cleared.
				setMoveSeparatorForElement(inline, false);
				inline.Revision = null;
				break;
		}
	}
	static void acceptParagraph(GemBox.Document.Tracking.Revision first, GemBox.Document.Paragraph paragraph)
	{
		switch (first.RevisionType)
		{
			case GemBox.Document.Tracking.RevisionType.Insert:
				paragraph.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.Delete:
				// Accepting a deleted paragraph merges it into the next sibling. This happens only
				// if the paragraph is not last and the next item is a Paragraph. If the paragraph
				// is last, or the next item is something else such as a table, nothing changes.
				int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).IndexOf(paragraph);
				if (index != dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).Count - 1)
				{
					GemBox.Document.Paragraph? following = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph)[index + 1] as GemBox.Document.Paragraph;
					if (following != null)
					{
						// The inlines are moved in reverse from a ToList snapshot, and each is
						// inserted at index 0, so their order is kept. For A,B,C the inserts are
						// C, then B, then A, giving A,B,C ahead of the next paragraph's own
						// inlines. The snapshot lets Remove run during the loop.
						foreach (GemBox.Document.Inline inline in ((IEnumerable<GemBox.Document.Inline>)paragraph.Inlines).Reverse().ToList())
						{
							paragraph.Inlines.Remove(inline);
							following.Inlines.Insert(0, inline);
						}
						// The emptied paragraph's mark is cleared before it goes to ckrr. The
						// return skips the break, which is reached only when no merge happened.
						paragraph.Revision = null;
						dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).ckrr(paragraph);
						return;
					}
				}
				break;
			case GemBox.Document.Tracking.RevisionType.MoveFrom:
				// Accepting a move drops the source paragraph after its from-separators are
				// handled. A destination paragraph is kept.
				setMoveSeparatorForElement(paragraph, true);
				paragraph.Revision = null;
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).ckrr(paragraph);
				break;
			case GemBox.Document.Tracking.RevisionType.MoveTo:
				setMoveSeparatorForElement(paragraph, false);
				paragraph.Revision = null;
				break;
		}
	}
	/// <summary>
	/// The current columns stay, and ColumnsRevision, which reject uses to restore the earlier
	/// columns, is cleared.
	/// </summary>
	static void accept(GemBox.Document.Tracking.TableColumnCollectionRevision tableColumnCollectionRevision)
	{
		if (tableColumnCollectionRevision.cnkc() is GemBox.Document.Tables.Table table)
			table.ColumnsRevision = null;
	}
	static void accept(GemBox.Document.Tracking.TableFormatRevision tableFormatRevision)
	{
		// The table and table-style checks are independent, so a revision that reaches both is
		// cleared on both. The style side passes null to cmxg on its TableFormat.
		if (tableFormatRevision.cnkc() is GemBox.Document.Tables.Table table)
			table.TableFormatRevision = null;
		if (tableFormatRevision.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.TableFormat.cmxg(null);
	}
	static void accept(GemBox.Document.Tracking.TableRowFormatRevision tableRowFormatRevision)
	{
		if (tableRowFormatRevision.cnkc() is GemBox.Document.Tables.TableRow tableRow)
			tableRow.RowFormatRevision = null;
		if (tableRowFormatRevision.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.RowFormat.cnbd(null);
	}
	static void accept(GemBox.Document.Tracking.TableCellFormatRevision tableCellFormatRevision)
	{
		if (tableCellFormatRevision.cnkc() is GemBox.Document.Tables.TableCell tableCell)
			tableCell.CellFormatRevision = null;
		if (tableCellFormatRevision.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.CellFormat.cmus(null);
	}
	static void accept(GemBox.Document.Tracking.SectionPropertiesRevision sectionPropertiesRevision)
	{
		if (sectionPropertiesRevision.cnkc() is GemBox.Document.Section section)
			section.SectionPropertiesRevision = null;
	}
	static void accept(GemBox.Document.Tracking.ParagraphFormatRevision paragraphFormatRevision)
	{
		// Paragraph format acceptance clears the paragraph's stored revision. It also passes null
		// to cmck on the ParagraphFormat of a paragraph style or a table style.
		if (paragraphFormatRevision.cnkc() is GemBox.Document.Paragraph paragraph)
			paragraph.ParagraphFormatRevision = null;
		if (paragraphFormatRevision.cnkd() is GemBox.Document.ParagraphStyle paragraphStyle)
			paragraphStyle.ParagraphFormat.cmck(null);
		if (paragraphFormatRevision.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.ParagraphFormat.cmck(null);
	}
	static void accept(GemBox.Document.Tracking.CharacterFormatRevision characterFormatRevision)
	{
		// Only one element kind is matched through else-if. The three style checks below it all
		// run independently.
		if (characterFormatRevision.cnkc() is GemBox.Document.Run run)
			run.CharacterFormatRevision = null;
		else if (characterFormatRevision.cnkc() is GemBox.Document.SpecialCharacter specialCharacter)
			specialCharacter.CharacterFormatRevision = null;
		else if (characterFormatRevision.cnkc() is GemBox.Document.Paragraph paragraph)
			paragraph.CharacterFormatForParagraphMarkRevision = null;
		if (characterFormatRevision.cnkd() is GemBox.Document.CharacterStyle characterStyle)
			characterStyle.CharacterFormat.czdh = null;
		if (characterFormatRevision.cnkd() is GemBox.Document.ParagraphStyle paragraphStyle)
			paragraphStyle.CharacterFormat.czdh = null;
		if (characterFormatRevision.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.CharacterFormat.czdh = null;
	}
	public static void RejectRevision(GemBox.Document.Tracking.Revision first)
	{
		// Rejection goes ahead only when cnke() gives a non-null value.
		if (first.cnke() == null)
			return;
		switch (first)
		{
			case GemBox.Document.Tracking.CharacterFormatRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.ParagraphFormatRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.SectionPropertiesRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.TableCellFormatRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.TableRowFormatRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.TableFormatRevision rev:
				reject(rev);
				break;
			case GemBox.Document.Tracking.TableColumnCollectionRevision rev:
				reject(rev);
				break;
			default:
				reject(first);
				break;
		}
	}
	/// <summary>
	/// This mirrors the accept dispatch: separate ifs, each matching handler runs.
	/// </summary>
	static void reject(GemBox.Document.Tracking.Revision first)
	{
		if (first.cnkc() is GemBox.Document.Tables.TableCell tableCell)
			rejectTableCell(first, tableCell);
		if (first.cnkc() is GemBox.Document.Tables.TableRow tableRow)
			rejectTableRow(first, tableRow);
		if (first.cnkc() is GemBox.Document.Inline inline)
			rejectInline(first, inline);
		if (first.cnkc() is GemBox.Document.Paragraph paragraph)
			rejectParagraph(first, paragraph);
	}
	static void rejectParagraph(GemBox.Document.Tracking.Revision first, GemBox.Document.Paragraph paragraph)
	{
		switch (first.RevisionType)
		{
			case GemBox.Document.Tracking.RevisionType.Insert:
				// Rejecting an inserted paragraph deletes the ContentRange from this paragraph's
				// content end to the next paragraph's content start, which spans the break between
				// them. When the paragraph is last or followed by a non-paragraph, nothing
				// changes.
				int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).IndexOf(paragraph);
				if (index != dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).Count - 1)
				{
					GemBox.Document.Paragraph? next = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph)[index + 1] as GemBox.Document.Paragraph;
					if (next != null)
					{
						new GemBox.Document.ContentRange(paragraph.Content.End, next.Content.Start).Delete();
						paragraph.Revision = null;
						return;
					}
				}
				break;
			case GemBox.Document.Tracking.RevisionType.Delete:
				// Rejecting a delete keeps the paragraph and only clears its mark.
				paragraph.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.MoveFrom:
				// Rejecting a move is the reverse of accepting it: the source paragraph stays, and
				// the destination paragraph goes through ckrr.
				setMoveSeparatorForElement(paragraph, true);
				paragraph.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.MoveTo:
				setMoveSeparatorForElement(paragraph, false);
				paragraph.Revision = null;
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(paragraph).ckrr(paragraph);
				break;
		}
	}
	static void rejectInline(GemBox.Document.Tracking.Revision first, GemBox.Document.Inline inline)
	{
		switch (first.RevisionType)
		{
			case GemBox.Document.Tracking.RevisionType.Insert:
				// Rejecting an inserted inline follows the same steps as accepting a deleted one.
				// A parent left with only this inline is passed to ckrr first.
				if (dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).Count == 1 && inline.Parent != null && dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline.Parent) != null)
					dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline.Parent).ckrr(inline.Parent);
				inline.Revision = null;
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).ckrr(inline);
				break;
			case GemBox.Document.Tracking.RevisionType.Delete:
				inline.Revision = null;
				break;
			case GemBox.Document.Tracking.RevisionType.MoveFrom:
				setMoveSeparatorForElement(inline, true);
				inline.Revision = null;
				break;
			// Rejecting a move keeps the source inline and sends the destination inline through
			// ckrr after its move-to separators are handled.
			case GemBox.Document.Tracking.RevisionType.MoveTo:
				setMoveSeparatorForElement(inline, false);
				inline.Revision = null;
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(inline).ckrr(inline);
				break;
		}
	}
	static void rejectTableCell(GemBox.Document.Tracking.Revision first, GemBox.Document.Tables.TableCell tableCell)
	{
		if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Insert)
		{
			// An inserted cell is removed from its row's Cells. The row is kept even if that
			// leaves it empty, unlike the row case below, which also drops an emptied table.
			tableCell.Parent.Cells.Remove(tableCell);
			tableCell.Revision = null;
		}
		else if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Delete)
			tableCell.Revision = null;
	}
	static void rejectTableRow(GemBox.Document.Tracking.Revision first, GemBox.Document.Tables.TableRow tableRow)
	{
		if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Insert)
		{
			GemBox.Document.Tables.Table table = tableRow.Parent;
			// The table is read before Remove, so that a table left with zero rows can be passed
			// to ckrr afterwards.
			table.Rows.Remove(tableRow);
			tableRow.Revision = null;
			if (table.Rows.Count == 0)
				dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(table).ckrr(table);
		}
		else if (first.RevisionType == GemBox.Document.Tracking.RevisionType.Delete)
			tableRow.Revision = null;
	}
	static void reject(GemBox.Document.Tracking.TableColumnCollectionRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Tables.Table table)
		{
			// The columns are replaced in place by those held in ColumnsRevision, which the !
			// asserts is set. The revision is cleared only after the loop, because the loop reads
			// its Columns.
			table.Columns.Clear();
			foreach (GemBox.Document.Tables.TableColumn column in table.ColumnsRevision!.Columns)
				table.Columns.Add(column);
			table.ColumnsRevision = null;
		}
	}
	static void reject(GemBox.Document.Tracking.TableFormatRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Tables.Table table)
		{
			// For a table, the old format comes from the table's own TableFormatRevision. For a
			// table style, it comes from rev itself.
			table.TableFormat = table.TableFormatRevision!.TableFormat.Clone();
			table.TableFormatRevision = null;
		}
		if (rev.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.TableFormat = rev.TableFormat.Clone();
	}
	static void reject(GemBox.Document.Tracking.TableRowFormatRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Tables.TableRow tableRow)
		{
			// The row's Revision is saved and reassigned around the format change. This keeps the
			// row's own insert or delete mark the same after RowFormat and RowFormatRevision are
			// set.
			GemBox.Document.Tracking.Revision? revision = tableRow.Revision;
			tableRow.RowFormat = rev.RowFormat.Clone();
			tableRow.RowFormatRevision = null;
			tableRow.Revision = revision;
		}
		if (rev.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.RowFormat = rev.RowFormat.Clone();
	}
	static void reject(GemBox.Document.Tracking.TableCellFormatRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Tables.TableCell tableCell)
		{
			// The cell's Revision is saved and put back in the same way, so the cell's insert or
			// delete mark outlives the format restore.
			GemBox.Document.Tracking.Revision? revision = tableCell.Revision;
			tableCell.CellFormat = rev.CellFormat.Clone();
			tableCell.CellFormatRevision = null;
			tableCell.Revision = revision;
		}
		if (rev.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.CellFormat = rev.CellFormat.Clone();
	}
	static void reject(GemBox.Document.Tracking.SectionPropertiesRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Section section)
		{
			// Page setup and note settings are restored from the revision. The section's
			// SectionPropertiesRevision property is then cleared.
			section.PageSetup = rev.PageSetup.Clone();
			section.cmmy(rev.FootnoteSettings.clvc(null));
			section.cmmz(rev.EndnoteSettings.clvc(null));
			section.SectionPropertiesRevision = null;
		}
	}
	static void reject(GemBox.Document.Tracking.ParagraphFormatRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Paragraph paragraph)
		{
			// ListFormat is restored along with ParagraphFormat for paragraphs and paragraph
			// styles. A table style gets only its ParagraphFormat back.
			paragraph.ParagraphFormat = rev.ParagraphFormat.Clone();
			paragraph.ListFormat = rev.ListFormat.Clone(false);
			paragraph.ParagraphFormatRevision = null;
		}
		if (rev.cnkd() is GemBox.Document.ParagraphStyle paragraphStyle)
		{
			paragraphStyle.ParagraphFormat = rev.ParagraphFormat.Clone();
			paragraphStyle.ListFormat = rev.ListFormat.Clone(false);
		}
		if (rev.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.ParagraphFormat = rev.ParagraphFormat.Clone();
	}
	static void reject(GemBox.Document.Tracking.CharacterFormatRevision rev)
	{
		if (rev.cnkc() is GemBox.Document.Run run)
		{
			// For a run, a special character or a paragraph mark, the old format is read from the
			// element's own stored revision. For styles, it is read from rev.
			run.CharacterFormat = run.CharacterFormatRevision!.CharacterFormat.Clone();
			run.CharacterFormatRevision = null;
		}
		else if (rev.cnkc() is GemBox.Document.SpecialCharacter specialCharacter)
		{
			specialCharacter.CharacterFormat = specialCharacter.CharacterFormatRevision!.CharacterFormat.Clone();
			specialCharacter.CharacterFormatRevision = null;
		}
		else if (rev.cnkc() is GemBox.Document.Paragraph paragraph)
		{
			// The paragraph's Revision is saved and reassigned so that restoring the
			// paragraph-mark format leaves it as it was.
			GemBox.Document.Tracking.Revision? revision = paragraph.Revision;
			paragraph.CharacterFormatForParagraphMark = paragraph.CharacterFormatForParagraphMarkRevision!.CharacterFormat.Clone();
			paragraph.CharacterFormatForParagraphMarkRevision = null;
			paragraph.Revision = revision;
		}
		if (rev.cnkd() is GemBox.Document.CharacterStyle characterStyle)
			characterStyle.CharacterFormat = rev.CharacterFormat.Clone();
		if (rev.cnkd() is GemBox.Document.ParagraphStyle paragraphStyle)
			paragraphStyle.CharacterFormat = rev.CharacterFormat.Clone();
		if (rev.cnkd() is GemBox.Document.Tables.TableStyle tableStyle)
			tableStyle.CharacterFormat = rev.CharacterFormat.Clone();
	}
	/// <summary>
	/// Removes the move separators enclosing an element only under these conditions: the nearest
	/// separator on the left is a start, the nearest on the right is not a start, and both match
	/// the requested direction. The direction is IsFrom when fromSeparator is true and not IsFrom
	/// otherwise. For example, [from-start] run [from-end] with fromSeparator true loses both
	/// separators, while any other combination leaves the document unchanged.
	/// </summary>
	static void setMoveSeparatorForElement(GemBox.Document.Element element, bool fromSeparator)
	{
		// Visit MoveRangeSeparators from moved element to the left and right.
		GemBox.Document.Tracking.MoveRangeSeparator? separatorOne = getMoveSeparatorForElement(element, true);
		GemBox.Document.Tracking.MoveRangeSeparator? separatorTwo = getMoveSeparatorForElement(element, false);
		if (separatorOne is null || separatorTwo is null)
			return;
		if ((!separatorOne.IsStart) || separatorTwo.IsStart)
			return;
		// Only separators of the same move direction are handled.
		if ((fromSeparator && !separatorOne.IsFrom) || (!fromSeparator && separatorOne.IsFrom))
			return;
		if ((fromSeparator && !separatorTwo.IsFrom) || (!fromSeparator && separatorTwo.IsFrom))
			return;
		// Removes the enclosing couple.
		dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(separatorOne).ckrr(separatorOne);
		dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(separatorTwo).ckrr(separatorTwo);
	}
	/// <summary>
	/// Visit <see cref="GemBox.Document.Tracking.MoveRangeSeparator"/> to the left or right, returns visited from inside recursion or null if didn't find any.
	/// </summary>
	static GemBox.Document.Tracking.MoveRangeSeparator? getMoveSeparatorForElement(GemBox.Document.Element? element, bool visitLeft)
	{
		// A null element, or one that lies in no parent collection, yields null. This is also
		// where the upward recursion ends once Parent runs out.
		if ((element != null ? dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(element) : null) == null)
			return null;
		int index = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(element!).IndexOf(element!);
		int newIndex = visitLeft ? index - 1 : index + 1;
		// Siblings are walked outward from the element: leftward from index-1 down to 0, or
		// rightward up to Count-1.
		while (visitLeft ? newIndex >= 0 : newIndex < dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(element!).Count)
		{
			GemBox.Document.Element child = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(element!)[newIndex];
			if (child is GemBox.Document.Tracking.MoveRangeSeparator mres)
				return mres;
			// A sibling that is not a separator is queried through GetChildElements for
			// MoveRangeSeparator elements. The last one found is returned, whichever way the walk
			// goes.
			GemBox.Document.Element? childElement = child.GetChildElements(true, GemBox.Document.ElementType.MoveRangeSeparator).LastOrDefault();
			if (childElement != null)
				return (GemBox.Document.Tracking.MoveRangeSeparator)childElement;
			newIndex += visitLeft ? -1 : 1;
		}
		// When no sibling yields a separator, the same search repeats from the parent element, for
		// example from a run up to its paragraph and then across that paragraph's siblings.
		return getMoveSeparatorForElement(element!.Parent, visitLeft);
	}
}
