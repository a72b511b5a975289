/*
 * Adjusts content copied from a range of another document into cbfq so that it stands on its own.
 * Import adds each import's mapping pairs to importedToOriginal, and the later passes look
 * originals up there: to copy page colors, to evaluate header and footer fields, to restore list
 * numbers and to detect paragraphs cut at their start. Range ends that fall inside table cells are
 * widened to whole outermost rows by GetBoundaryPosition and its helpers, and cell content is
 * cloned between those bounds. FixImportedContent runs its passes in a fixed order, so header and
 * footer fields become plain text before the remaining fields are locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document.Tables;

namespace GemBox.Document
{
	internal sealed partial class ImportedRangeFixer
	{
		/// <summary>
		/// Maps imported element to source element, filled only by Import; Dictionary.Add throws if
		/// the same imported element is recorded twice.
		/// </summary>
		private readonly IDictionary<Element, Element> importedToOriginal = new Dictionary<Element, Element>();

		private readonly MultiContentRange range;
		private readonly HeaderFooter firstHeader;
		private readonly HeaderFooter firstFooter;
		/// <summary>
		/// Used as sourceSectionIndex + 1 when field results are produced in
		/// ReplaceFieldsWithResults.
		/// </summary>
		private readonly int sourceSectionIndex;
		private readonly DrawContext2 drawContext;

		/// <summary>
		/// firstHeader and firstFooter may be null; AddHeaderFooter then adds nothing for that
		/// slot.
		/// </summary>
		public ImportedRangeFixer(MultiContentRange mcr, HeaderFooter firstHeader, HeaderFooter firstFooter, DrawContext2 context, int sourceSectionIndex)
		{
			this.range = mcr;
			this.firstHeader = firstHeader;
			this.firstFooter = firstFooter;
			this.drawContext = context;
			this.sourceSectionIndex = sourceSectionIndex;
		}

		/// <summary>
		/// mcrUnwrapped holds the range's start positions and mcrXUnwrapped its end positions; each
		/// side is passed to cbgg or cbgh only when all its positions lie in a cell below parent,
		/// with the last call also told whether both boundary positions share one parent.
		/// </summary>
		private void FixFirstAndLastBlocks(BlockCollection bcol, IList<ContentPosition> mcrUnwrapped, IList<ContentPosition> mcrXUnwrapped, Element parent)
		{
			var firstPosition = GetBoundaryPosition(mcrUnwrapped, true, parent);
			var lastPosition = GetBoundaryPosition(mcrXUnwrapped, false, parent);

			// Check whether position belongs to table.
			if (IsInTableCell(mcrUnwrapped, parent))
			{
				cbgg(bcol, mcrUnwrapped, mcrXUnwrapped, GetBoundaryRow(firstPosition, true));
			}

			// Check whether position belongs to table.
			if (IsInTableCell(mcrXUnwrapped, parent))
			{
				cbgh(bcol, mcrUnwrapped, mcrXUnwrapped, GetBoundaryRow(lastPosition, false), ReferenceEquals(firstPosition.Parent, lastPosition.Parent));
			}
		}

		/// <summary>
		/// A Table parent yields its first or last row, a TableRow parent yields itself, and
		/// otherwise the first TableRow from GetParentElements is taken, which throws if there is
		/// none.
		/// </summary>
		private static TableRow GetBoundaryRow(ContentPosition contentPosition, bool first)
		{
			if (contentPosition.Parent is Table table)
			{
				if (first)
				{
					// The first position of a range starts at a table's first row, and the last
					// position ends at its last row, so the rows adjoin the cut edge.
					return table.Rows[0];
				}

				return table.Rows[table.Rows.Count - 1];
			}
			else if (contentPosition.Parent is TableRow tableRow)
			{
				return tableRow;
			}
			else
			{
				return (TableRow)contentPosition.Parent.GetParentElements(ElementType.TableRow).First();
			}
		}

		/// <summary>
		/// True only when every position's parent has a cell ancestor below parent; All returns
		/// true for an empty list.
		/// </summary>
		private static bool IsInTableCell(IList<ContentPosition> mcr, Element parent)
		{
			return mcr.All(pos => IsInTableCell(pos.Parent, parent));
		}

		/// <summary>
		/// The walk starts at element itself and stops before parent, so if parent is the cell, a
		/// paragraph inside it gives false, while a paragraph in a cell nested inside parent gives
		/// true.
		/// </summary>
		private static bool IsInTableCell(Element element, Element parent)
		{
			while (!ReferenceEquals(element, parent) && element != null)
			{
				if (element is TableCell)
					return true;

				element = element.Parent;
			}

			return false;
		}

		/// <summary>
		/// Outside tables the first position is returned whatever first says; inside a cell the
		/// boundary moves to the start or end of the outermost row below parent.
		/// </summary>
		private static ContentPosition GetBoundaryPosition(IList<ContentPosition> mcr, bool first, Element parent)
		{
			if (!IsInTableCell(mcr, parent))
			{
				return mcr[0];
			}

			return new ContentPosition((Element)GetOutermostRow(GetContainingRow(mcr), parent), first);
		}

		/// <summary>
		/// One position gives its nearest TableRow ancestor; several give their common parent if
		/// that is a row, or else the row of the common table at the largest cmth among the cells
		/// holding the positions.
		/// </summary>
		private static TableRow GetContainingRow(IList<ContentPosition> mcr)
		{
			if (mcr.Count == 1)
			{
				return mcr[0].Parent.GetParentElements(ElementType.TableRow).Cast<TableRow>().First();
			}
			else
			{
				var parent = FindCommonParent(mcr.Select(pos => pos.Parent));
				if (parent is TableRow row)
				{
					return row;
				}

				// Get a list of table cells from the parent.
				var cells = new HashSet<TableCell>();
				foreach (var pos in mcr)
				{
					var element = pos.Parent;
					// Climbs until reaching the cell whose row belongs directly to the common
					// parent table.
					while (!(element is TableCell && ReferenceEquals(element.Parent.Parent, parent)))
					{
						element = element.Parent;
					}

					cells.Add((TableCell)element);
				}

				int index = cells.Max(cell => cell.cmth());
				return cells.First().Parent.Parent.Rows[index];
			}
		}

		/// <summary>
		/// Each TableRow met on the way up replaces row, so the highest one below parent wins: a
		/// row of a table nested in outer row R returns R.
		/// </summary>
		private static TableRow GetOutermostRow(TableRow row, Element parent)
		{
			var p = row.Parent;
			while (p != null && !ReferenceEquals(p, parent))
			{
				if (p is TableRow r)
				{
					row = r;
				}

				p = p.Parent;
			}
			return row;
		}

		/// <summary>
		/// Returns null when the paths share no element at any index.
		/// </summary>
		private static Element FindCommonParent(IEnumerable<Element> sourceElements)
		{
			// Lets assume that A and B are source elements for which we are trying to find common parent element.
			// Their parents for example would be: A.Parent, A.Parent.Parent, A.Parent.Parent.Parent; B.Parent, B.Parent.Parent;
			// What we actually want to find are their "parents paths" (root to leaf): Root, ..., A.Parent.Parent.Parent, A.Parent, A and Root, ..., B.Parent.Parent, B.Parent, B.
			// Then we compare them parent by parent by going from root to leaf.
			var parentsPathElements = sourceElements
				.Select(e => e.GetParentElements().Reverse().ToList())
				.ToList();

			// Starts at the shortest path's last index and walks toward the root, so the deepest
			// shared element is found first. Example: paths [Root, S, T, R1] and [Root, S, T, R2,
			// C] give i = 3, where R1 and R2 differ, then i = 2, where T matches and is returned.
			int maxPathDepth = parentsPathElements.Min(pe => pe.Count) - 1;
			for (int i = maxPathDepth; i >= 0; i--)
			{
				var parentElement = parentsPathElements[0][i];
				if (parentsPathElements.All(x => ReferenceEquals(x[i], parentElement)))
				{
					return parentElement;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the cell's part of the range as detached blocks, or an empty list when cbfy
		/// yields null.
		/// </summary>
		private List<Element> CloneCellContent(IList<ContentPosition> mcr, IList<ContentPosition> mcrX, TableCell cell)
		{
			var firstPosition = GetBoundaryPosition(mcr, true, cell);
			var lastPosition = GetBoundaryPosition(mcrX, false, cell);
			var cloneRange = new ContentRange(firstPosition, lastPosition);
			var cloned = (TableCell)cbfy(cloneRange, cell);
			if (cloned == null)
			{
				return new List<Element>();
			}

			// Fix first and last paragraph for the cloned cell.
			FixFirstAndLastBlocks(cloned.Blocks, mcr, mcrX, cell);

			// The list is copied before the blocks are removed so the result survives the emptying
			// of the clone.
			var oldContent = cloned.Blocks.Cast<Element>().ToList();
			while (cloned.Blocks.Count > 0)
			{
				cloned.Blocks.RemoveAt(cloned.Blocks.Count - 1);
			}

			return oldContent;
		}

		/// <summary>
		/// Keys are only cells whose row belongs directly to containingTable; positions outside
		/// that table are dropped, and each cell keeps its positions in input order.
		/// </summary>
		private static Dictionary<TableCell, IList<ContentPosition>> GroupPositionsByCell(IList<ContentPosition> mcr, Table containingTable)
		{
			var positionsGroupedByContainingCell = new Dictionary<TableCell, IList<ContentPosition>>();
			foreach (var position in mcr)
			{
				var containingCell = ReferenceEquals(position.Parent.Parent?.Parent, containingTable) ? position.Parent as TableCell : position.Parent.ckqt(element => ReferenceEquals(element.Parent?.Parent, containingTable)).FirstOrDefault() as TableCell;
				if (containingCell != null)
				{
					if (!positionsGroupedByContainingCell.TryGetValue(containingCell, out var cellPositions))
					{
						positionsGroupedByContainingCell.Add(containingCell, cellPositions = new List<ContentPosition>());
					}
					cellPositions.Add(position);
				}
			}
			return positionsGroupedByContainingCell;
		}

		/// <summary>
		/// Creates a cell with cbgl next to row and places srcCell's share of the range at the
		/// start of its content.
		/// </summary>
		private TableCell CloneCell(TableCell srcCell, IList<ContentPosition> mcr, IList<ContentPosition> mcrX, TableRow row, bool after)
		{
			var cloned = cbgl(srcCell, row, after);
			var content = CloneCellContent(mcr, mcrX, srcCell);
			cloned.Content.Start.cjrl(content, null, null);
			return cloned;
		}

		/// <summary>
		/// ReplaceFieldsWithResults must run before LockFields inside FixFields, and every pass
		/// except RemoveUnpairedComments and RemovePageBreaks reads importedToOriginal, so Import
		/// must have run first.
		/// </summary>
		private void FixImportedContent()
		{
			CopyPageColors();
			RemoveUnpairedComments();
			RemovePageBreaks();
			FixFields();
			FixListNumbering();
			ResetSpaceBeforeOfTruncated();
			cbhb();
		}

		/// <summary>
		/// Sections without a recorded original keep their own page color.
		/// </summary>
		private void CopyPageColors()
		{
			foreach (Section section in this.cbfq.Sections)
			{
				if (this.importedToOriginal.TryGetValue(section, out var origSection))
				{
					section.PageSetup.PageColor = ((Section)origSection).PageSetup.PageColor;
				}
			}
		}

		/// <summary>
		/// A comment survives only if both its start and end markers were imported; otherwise
		/// whichever marker is present is removed.
		/// </summary>
		private void RemoveUnpairedComments()
		{
			var commentStarts = this.cbfq.GetChildElements(true, ElementType.CommentStart).Cast<CommentStart>();
			var commentEnds = this.cbfq.GetChildElements(true, ElementType.CommentEnd).Cast<CommentEnd>();

			// Delete CommentStart and CommentEnd elements that are not complete (don't contain both Start and End marker).
			var startComments = new HashSet<Comment>(commentStarts.Select(csp => csp.Comment));
			var endComments = new HashSet<Comment>(commentEnds.Select(cep => cep.Comment));

			var unmatchedStarts = commentStarts.Where(a => !endComments.Contains(a.Comment));
			var unmatchedEnds = commentEnds.Where(a => !startComments.Contains(a.Comment));

			// Both lists are built before any removal, because the queries above are lazy and
			// would rescan a tree being changed.
			var toRemove = new List<Element>();
			toRemove.AddRange(unmatchedStarts.Cast<Element>());
			toRemove.AddRange(unmatchedEnds.Cast<Element>());

			RemoveElements(toRemove);
		}

		private void RemovePageBreaks()
		{
			var specialCharacters = this.cbfq.GetChildElements(true, ElementType.SpecialCharacter).Cast<SpecialCharacter>();
			RemoveElements(specialCharacters.Where(sc => sc.CharacterType == SpecialCharacterType.PageBreak).Cast<Element>());
		}

		private static void RemoveElements(IEnumerable<Element> elements)
		{
			// Materialized first so removal doesn't disturb a lazy query over the same tree;
			// elements without a ParentCollection are skipped.
			var elementsToRemove = elements.ToList();
			foreach (var element in elementsToRemove)
			{
				element.ParentCollection?.ckrr(element);
			}
		}

		private void FixFields()
		{
			ReplaceFieldsWithResults();
			LockFields();
		}

		/// <summary>
		/// Builds a Field-to-FieldResult lookup from the draw context, then replaces each header or
		/// footer field whose original has a result with runs of its text, in the field's character
		/// format, at the field's position.
		/// </summary>
		private void ReplaceFieldsWithResults()
		{
			var fieldExecutors = new Dictionary<Field, FieldResult>();
			foreach (var fieldExecutor in this.drawContext.brzf().Keys)
			{
				if (fieldExecutor.ajcj() is Field field)
					fieldExecutors[field] = fieldExecutor;
			}

			foreach (HeaderFooter header in this.cbfq.Sections.SelectMany(a => a.HeadersFooters))
			{
				// ToList is needed because fields are removed from the tree inside the loop; the
				// importedToOriginal indexer throws if a field has no recorded original.
				foreach (Field targetField in header.GetChildElements(true, ElementType.Field).Cast<Field>().ToList())
				{
					if (fieldExecutors.TryGetValue((Field)this.importedToOriginal[targetField], out var executor))
					{
						var parent = dje_z75WV94Z7VG572ACHW9SE5_ejd.GetParentCollection(targetField);
						if (parent != null)
						{
							var text = executor.asuk(true, this.drawContext.brzd().cdgx(this.sourceSectionIndex + 1), this.drawContext.brzd());

							var targetCharacterFormat = targetField.cksx();
							int index = parent.IndexOf(targetField);
							parent.RemoveAt(index);
							foreach (var inline in Run.cmly(this.cbfq, text, targetCharacterFormat, null))
							{
								// index is advanced so the runs keep the order cmly returns them
								// in.
								parent.ckro(index++, inline);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs after the replacement, so it locks the fields left over, including body fields and
		/// header fields without a result.
		/// </summary>
		private void LockFields()
		{
			foreach (Field target in cbfq.GetChildElements(true, ElementType.Field).Cast<Field>())
			{
				target.IsLocked = true;
			}
		}

		/// <summary>
		/// ckag(true) is called again after each style change, before numbers are read for the next
		/// paragraph; mapStyles is shared by all paragraphs so a style is adjusted once.
		/// </summary>
		private void FixListNumbering()
		{
			cbfq.ckag(true);
			var mapStyles = new Dictionary<ListStyle, ListStyle>();

			// For each header/footer paragraph that is a list item check whether it has the same list numbers as the original.
			var paragraphElements = cbfq.GetChildElements(true, ElementType.Paragraph).Cast<Paragraph>().Where(p => p.ListFormat.IsList);
			foreach (var paragraph in paragraphElements)
			{
				if (IsTruncatedAtStart(paragraph))
				{
					HideListNumber(paragraph);
					cbfq.ckag(true);
					continue;
				}

				// Compares numbers from level 0 through the paragraph's level with the original's
				// and renumbers only when they differ.
				if (importedToOriginal.TryGetValue(paragraph, out var originalElement))
				{
					var paragraphList = GetListNumbers(paragraph);
					if (!paragraphList.SequenceEqual(GetListNumbers((Paragraph)originalElement)))
					{
						ContinueListNumbering(paragraph, mapStyles);
					}
				}
			}
		}

		/// <summary>
		/// A style already in mapStyles is reused; otherwise the original's numbers are applied as
		/// StartAt values.
		/// </summary>
		private void ContinueListNumbering(Paragraph cloned, Dictionary<ListStyle, ListStyle> mapStyles)
		{
			if (mapStyles.TryGetValue(cloned.ListFormat.Style, out var mappedListStyle))
			{
				if (!ReferenceEquals(cloned.ListFormat.Style, mappedListStyle))
				{
					cloned.ListFormat.Style = mappedListStyle;
				}
			}
			else
			{
				// Get its current list values.
				var values = GetListNumbers((Paragraph)importedToOriginal[cloned]);

				// At level 0 the shared style is edited in place and mapped to itself. Deeper
				// levels get a cloned style, so an original numbered 2.3 at level 1 gives StartAt
				// 2 for level 0 and 3 for level 1.
				if (cloned.ListFormat.ListLevelNumber == 0)
				{
					// Just change the StartAt property, no need for new ListStyle.
					cloned.ListFormat.Style.ListLevelFormats[cloned.ListFormat.ListLevelNumber].StartAt = values[0];
					if (cloned.ListFormat.clhs().ausi[cloned.ListFormat.ListLevelNumber] != null)
						cloned.ListFormat.clhs().ausi[cloned.ListFormat.ListLevelNumber].bvva = values[0];
					mapStyles[cloned.ListFormat.Style] = cloned.ListFormat.Style;
				}
				else
				{
					// Original list contained more than one level therefore we need to create a new list style to fit all levels.
					var newListStyle = CloneListStyle(cloned.ListFormat.Style);
					for (int i = 0; i <= cloned.ListFormat.ListLevelNumber; i++)
					{
						newListStyle.ListLevelFormats[i].StartAt = values[i];
					}
					cloned.ListFormat.Style = newListStyle;
					cbfq.ckag(true);
				}
			}
		}

		/// <summary>
		/// Each non-null cllh entry is replaced by its Clone, so level edits made later act on
		/// those copies rather than the original's entries.
		/// </summary>
		private static ListStyle CloneListStyle(ListStyle original)
		{
			ListStyle clone = (ListStyle)original.__nf3362c37f82f57b47f042f79();
			for (int i = 0; i < original.cllh.Length; i++)
			{
				if (original.cllh[i] != null)
				{
					clone.cllh[i] = original.cllh[i].Clone();
				}
			}
			return clone;
		}

		/// <summary>
		/// Takes numbers for levels 0 through the paragraph's level, so level 2 yields three
		/// numbers.
		/// </summary>
		private static List<int> GetListNumbers(Paragraph paragraph)
		{
			return paragraph.Document.cjzf.vyi(paragraph).Numbers.Take(paragraph.ListFormat.ListLevelNumber + 1).ToList();
		}

		/// <summary>
		/// Only this paragraph receives the cloned style, whose level at the paragraph's depth
		/// shows no number, prefix or text.
		/// </summary>
		private static void HideListNumber(Paragraph paragraph)
		{
			var listStyle = CloneListStyle(paragraph.ListFormat.Style);
			if (listStyle.cllh[paragraph.ListFormat.ListLevelNumber] is ListLevelStyle level)
			{
				level.SetNumberStyle(NumberStyle.None);
				level.SetPrefix(null);
				level.SetText(null);
			}
			paragraph.ListFormat.Style = listStyle;
		}

		/// <summary>
		/// Elements with no recorded original count as not truncated. A run is truncated when the
		/// original text doesn't start with the copy's text: "Hello world" copied as "world" gives
		/// true, as "Hello" false.
		/// </summary>
		private bool IsTruncatedAtStart(Element element)
		{
			if (!this.importedToOriginal.TryGetValue(element, out var origComponent))
				return false;

			if (element is Run cloneRun)
				return !((Run)origComponent).Text.StartsWith(cloneRun.Text, StringComparison.Ordinal);

			if (element is IContentElement content)
			{
				// oldColl holds the copy's first content collection and newColl the original's.
				var oldColl = content.Content.First();
				var newColl = ((IContentElement)origComponent).Content.First();

				if (oldColl.Count == 0)
					return newColl.Count > 0;

				// A copy whose first child maps to something other than the original's first child
				// lost content at its start; otherwise the check recurses into that first child.
				if (this.importedToOriginal.TryGetValue(oldColl[0], out var value) && !ReferenceEquals(value, newColl[0]))
					return true;
				return IsTruncatedAtStart(oldColl[0]);
			}

			return false;
		}

		private void ResetSpaceBeforeOfTruncated()
		{
			// If paragraph doesn't start where the original paragraph starts set SpaceBefore to zero.
			var paragraphs = cbfq.GetChildElements(true, ElementType.Paragraph).Cast<Paragraph>();
			foreach (var p in paragraphs)
				if (IsTruncatedAtStart(p))
					p.ParagraphFormat.SpaceBefore = 0;
		}

		/// <summary>
		/// Drops every header and footer of the first section and keeps only defaults rebuilt from
		/// firstHeader and firstFooter.
		/// </summary>
		private void ReplaceHeadersFooters()
		{
			var section = cbfq.Sections[0];
			section.HeadersFooters.Clear();
			AddHeaderFooter(firstHeader, HeaderFooterType.HeaderDefault);
			AddHeaderFooter(firstFooter, HeaderFooterType.FooterDefault);
		}

		private void AddHeaderFooter(HeaderFooter origHeaderFooter, HeaderFooterType hft)
		{
			if (origHeaderFooter == null)
				return;

			var blocks = origHeaderFooter.Blocks.Select(cbhf);
			cbfq.Sections[0].HeadersFooters.Add(new HeaderFooter(cbfq, hft, blocks));
		}

		/// <summary>
		/// Each call uses a fresh ImportMapping from src's document to cbfq and adds its pairs to
		/// importedToOriginal.
		/// </summary>
		private T Import<T>(T src, bool copyFormatting) where T : Element
		{
			var importMapping = new ImportMapping(src.Document, cbfq, true);
			var cloned = cbfq.Import(src, copyFormatting, importMapping);

			foreach (var kvp in importMapping.clfs())
			{
				importedToOriginal.Add(kvp);
			}

			return cloned;
		}
	}
}
