/*
 * Splits ordered columns and rows into pages, each an int[] of item indices, and picks a print
 * scale. Fit-to-pages mode groups items into at most the requested page count with SplitIntoPages,
 * derives a shrink scale from the result, and re-breaks the other direction at that scale with
 * BreakIntoPages. Otherwise both directions are broken greedily at a fixed scale. SubsetCursor
 * carries each walk, replaying flagged items at the start of later pages and stopping before items
 * whose wug() is true when respectPageBreaks is set.
 */
using System.Collections.Generic;
internal static class SubsetSearch
{
		public static void ComputeSubsets(bool fitToPages, int pagesTall, int pagesWide, double requestedScale, ImageSize pageSize, ScalingContext[] columns, ZoomState[] rows, out IList<int[]> columnsPerPage, out IList<int[]> rowsPerPage, out double scale)
		{
			ContextBase[] items;
			if (fitToPages)
			{
				// Fit mode applies only when at least one count is positive. A zero count leaves
				// that direction to be broken at the scale fitted for the other.
				if (pagesTall > 0 || pagesWide > 0)
				{
					if (pagesWide == 0)
					{
						items = rows;
						rowsPerPage = FitToPages(items, pagesTall, pageSize.anzn(), out scale);
						items = columns;
						columnsPerPage = BreakIntoPages(items, pageSize.anzp(), scale, true);
						return;
					}
					if (pagesTall == 0)
					{
						items = columns;
						columnsPerPage = FitToPages(items, pagesWide, pageSize.anzp(), out scale);
						items = rows;
						rowsPerPage = BreakIntoPages(items, pageSize.anzn(), scale, true);
						return;
					}
					items = columns;
					columnsPerPage = FitToPages(items, pagesWide, pageSize.anzp(), out double columnScale);
					items = rows;
					rowsPerPage = FitToPages(items, pagesTall, pageSize.anzn(), out double rowScale);
					// With both counts set, the smaller scale wins. For example, columnScale 0.8
					// and rowScale 0.6 give 0.6, and the columns are re-broken at 0.6 ignoring
					// page breaks. The side whose own scale won keeps its fitted split.
					if (columnScale < rowScale)
					{
						scale = columnScale;
						items = rows;
						rowsPerPage = BreakIntoPages(items, pageSize.anzn(), scale, false);
						return;
					}
					scale = rowScale;
					// When rows win, the fitted column split is kept as is if columnScale equals
					// requestedScale and is not 1.0; otherwise columns are re-broken at the row
					// scale.
					if (columnScale == requestedScale && columnScale != 1.0)
					{
						return;
					}
					items = columns;
					columnsPerPage = BreakIntoPages(items, pageSize.anzp(), scale, false);
					return;
				}
			}
			// Fixed-scale mode: a non-positive requestedScale means 1.0, and both directions
			// respect page-break items.
			scale = ((requestedScale > 0.0) ? requestedScale : 1.0);
			items = columns;
			columnsPerPage = BreakIntoPages(items, pageSize.anzp(), scale, true);
			items = rows;
			rowsPerPage = BreakIntoPages(items, pageSize.anzn(), scale, true);
		}

		/// <summary>
		/// Greedy fill: a page opens with its first item, keeps adding scaled lengths while the
		/// total stays within available, and closes before the item that overflows. For example,
		/// lengths 30, 40 and 50 at scale 1 with 80 available give [0,1] and [2]. The first
		/// PeekNext result is dereferenced, so items must be non-empty.
		/// </summary>
		private static List<int[]> BreakIntoPages(ContextBase[] items, double available, double scale, bool respectPageBreaks)
		{
			SubsetCursor cursor = new SubsetCursor(items, respectPageBreaks);
			double currentLength = cursor.PeekNext().GetLength() * scale;
			cursor.Advance();
			while (true)
			{
				ContextBase item = cursor.PeekNext();
				if (item != null)
				{
					currentLength += item.GetLength() * scale;
					if (currentLength > available)
					{
						// Until the page holds an item beyond the last accepted page, items are
						// added despite the overflow, so every page consumes at least one new
						// item.
						while (!cursor.IsPastLastAccepted())
						{
							cursor.Advance();
						}
						if (TryStartNextPage(cursor, scale, ref currentLength))
						{
							continue;
						}
						break;
					}
					cursor.Advance();
					continue;
				}
				// No next item means the items ran out or a page break follows. The page is closed
				// and, if items remain, the next one is opened.
				if (!TryStartNextPage(cursor, scale, ref currentLength))
				{
					break;
				}
			}
			return cursor.GetResults();
		}

		private static bool TryStartNextPage(SubsetCursor cursor, double scale, ref double currentLength)
		{
			if (cursor.Accept())
			{
				// After Accept, the new page starts with any repeated items before the item that
				// broke off.
				currentLength = cursor.PeekNext().GetLength() * scale;
				cursor.Advance();
				return true;
			}
			return false;
		}

		private static IList<int[]> FitToPages(ContextBase[] items, int pagesCount, double available, out double scale)
		{
			IList<int[]> pages = SplitIntoPages(items, pagesCount, out double requiredLength);
			// The scale only shrinks: a required 1200 against 800 available gives 800/1200 ≈
			// 0.667, while anything that fits gives 1.0.
			scale = ((requiredLength > available) ? (available / requiredLength) : 1.0);
			return pages;
		}

		private static IList<int[]> SplitIntoPages(ContextBase[] items, int pagesCount, out double requiredLength)
		{
			IList<int[]> pages = new List<int[]>();
			int[] allItems = new int[items.Length];
			for (int i = 0; i < allItems.Length; i++)
			{
				allItems[i] = i;
			}
			pages.Add(allItems);
			double length = 0.0;
			foreach (ContextBase item in items)
			{
				length += item.GetLength();
			}
			// Each round retries with the previous round's newLength as the limit. A split is kept
			// only while TrySplit returns true, meaning it still fits in pagesCount pages; a false
			// result leaves the last such split in place.
			while (TrySplit(items, pagesCount, length, out IList<int[]> split, out double newLength))
			{
				pages = split;
				length = newLength;
			}
			requiredLength = length;
			return pages;
		}

		private static bool TrySplit(ContextBase[] items, int pagesCount, double maxLength, out IList<int[]> pages, out double newLength)
		{
			newLength = 0.0;
			SubsetCursor cursor = new SubsetCursor(items, false);
			double length = 0.0;
			while (true)
			{
				ContextBase item = cursor.PeekNext();
				if (item == null)
				{
					break;
				}
				// A page closes when the next item would bring it to maxLength or beyond, so a
				// page closed here stays below the limit. The item is not consumed and opens the
				// next page.
				if (length + item.GetLength() >= maxLength)
				{
					if (length > newLength)
					{
						newLength = length;
					}
					bool hasMore = cursor.Accept();
					// Running out of page slots while items remain means this limit needs too many
					// pages, so the attempt reports false.
					if (cursor.GetResults().Count >= pagesCount && hasMore)
					{
						pages = cursor.GetResults();
						return false;
					}
					if (!hasMore)
					{
						pages = cursor.GetResults();
						return true;
					}
					length = 0.0;
				}
				else
				{
					length += item.GetLength();
					cursor.Advance();
				}
			}
			// Items left after the last threshold crossing form a final page.
			if (cursor.IsPastLastAccepted())
			{
				cursor.Accept();
			}
			pages = cursor.GetResults();
			return true;
		}

		/// <summary>
		/// current holds the indices of the page being built, and repeated holds indices whose
		/// __n8fbfb7cebeeb0fe09a699ea6() was true when first consumed. lastIndex is the last
		/// consumed position in items, and lastAcceptedIndex is lastIndex at the latest Accept.
		/// </summary>
		private sealed class SubsetCursor
		{
			private readonly ContextBase[] items;

			private readonly bool respectPageBreaks;

			private List<int[]> results;

			private readonly List<int> current = new List<int>();

			private readonly List<int> repeated = new List<int>();

			private int lastIndex = -1;

			private int lastAcceptedIndex = -1;

			public SubsetCursor(ContextBase[] items, bool respectPageBreaks)
			{
				SetResults(new List<int[]>());
				this.items = items;
				this.respectPageBreaks = respectPageBreaks;
			}

			public List<int[]> GetResults()
			{
				return results;
			}

			private void SetResults(List<int[]> value)
			{
				results = value;
			}

			public bool IsPastLastAccepted()
			{
				return lastIndex > lastAcceptedIndex;
			}

			public ContextBase PeekNext()
			{
				if (current.Count < repeated.Count)
				{
					// Repeated items are replayed in order at the start of each page, before the
					// walk through items resumes.
					return items[repeated[current.Count]];
				}
				if (lastIndex + 1 < items.Length && !IsBreakBeforeNext())
				{
					return items[lastIndex + 1];
				}
				return null;
			}

			private bool IsBreakBeforeNext()
			{
				// A break is honoured only when the page already holds an item past the last
				// accepted one, so right after Accept the break item itself may open the new page.
				return respectPageBreaks && items[lastIndex + 1].wug() && IsPastLastAccepted();
			}

			public void Advance()
			{
				if (current.Count < repeated.Count)
				{
					current.Add(repeated[current.Count]);
					return;
				}
				if (lastIndex + 1 < items.Length && !IsBreakBeforeNext())
				{
					lastIndex++;
					current.Add(lastIndex);
					if (items[lastIndex].__n8fbfb7cebeeb0fe09a699ea6())
					{
						repeated.Add(lastIndex);
					}
				}
			}

			public bool Accept()
			{
				GetResults().Add(current.ToArray());
				current.Clear();
				lastAcceptedIndex = lastIndex;
				// Reports whether any items remain beyond this page.
				return lastIndex + 1 < items.Length;
			}
		}
}
