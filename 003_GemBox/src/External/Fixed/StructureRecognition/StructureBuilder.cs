/*
 * Converts fixed-layout pages into a tree of visuals and packs the pages into sections. For each
 * page, its drawings become text, rectangle and image visuals under a vertical flip. Text is
 * grouped into lines by baseline, and thin rectangles are merged into border lines. Tables and
 * paragraphs are then recognized from these. A page joins the current section while that section
 * accepts it; otherwise the section is finalized and a new one begins. Build also stores each
 * page's result in page.ContentVisual as a side effect.
 */
using System;
using System.Collections.Generic;

using Rectangle = External.Fixed.Content.Rectangle;

namespace External.Fixed.StructureRecognition
{
	internal static class StructureBuilder
	{
		public static VisualCollection<SectionVisual> Build(FixedPageCollection fixedPageCollection)
		{
			VisualCollection<SectionVisual> result = new VisualCollection<SectionVisual>();
			SectionVisual section = new SectionVisual();

			foreach (FixedPage page in fixedPageCollection)
			{
				page.ContentVisual = BuildPage(page);

				// A refused page closes the current section and then becomes the first page of a
				// new one; the result of that second TryAdd is not checked.
				if (!section.TryAdd(page.ContentVisual))
				{
					FinalizeSection(result, section);

					section = new SectionVisual();
					section.TryAdd(page.ContentVisual);
				}
			}

			// Finalizes the last open section; an empty one, as with no pages at all, is skipped
			// inside FinalizeSection.
			FinalizeSection(result, section);
			return result;
		}

		private static PageVisual BuildPage(FixedPage fixedPage)
		{
			PageVisual pageVisual = new PageVisual(new Rectangle(0, 0, fixedPage.Width, fixedPage.Height));

			List<TextVisual> textVisuals = new List<TextVisual>();
			List<RectangleVisual> rectangleVisuals = new List<RectangleVisual>();
			List<ImageVisual> imageVisuals = new List<ImageVisual>();
			BuildDrawings(fixedPage.Content.GetContentDrawings(), fixedPage.Height, textVisuals, rectangleVisuals, imageVisuals);

			List<LineVisual> lineVisuals = new List<LineVisual>(EnumerateLines(textVisuals));
			// Each line's Bounds is set from ChildrenBounds once its text visuals are collected.
			lineVisuals.ForEach(lineVisual => lineVisual.Bounds = lineVisual.ChildrenBounds);

			List<BorderLineVisual> borderLineVisuals = new List<BorderLineVisual>(EnumerateBorderLines(rectangleVisuals));

			foreach (Visual child in EnumerateLeaves(lineVisuals, pageVisual, borderLineVisuals))
			{
				pageVisual.Children.Add(child);
			}

			return pageVisual;
		}

		private static void BuildDrawings(IEnumerable<External.Fixed.Content.ContentDrawing> contentDrawings, double height, List<TextVisual> textVisuals, List<RectangleVisual> rectangleVisuals, List<ImageVisual> imageVisuals)
		{
			// The matrix maps y to height − y, so with height 792 a point at y = 100 lands at 692.
			External.Fixed.Content.Matrix transform = new External.Fixed.Content.Matrix(1.0D, 0, 0, -1.0D, 0, height);

			foreach (External.Fixed.Content.ContentDrawing contentDrawing in contentDrawings)
			{
				switch (contentDrawing.DrawingType)
				{
					case External.Fixed.Content.DrawingType.Text:
						textVisuals.AddRange(((External.Fixed.Content.TextDrawing)contentDrawing).ToVisuals(transform));
						break;
					case External.Fixed.Content.DrawingType.Path:
						rectangleVisuals.AddRange(((External.Fixed.Content.PathDrawing)contentDrawing).ToVisuals(transform));
						break;
					case External.Fixed.Content.DrawingType.Image:
						imageVisuals.Add(((External.Fixed.Content.ImageDrawing)contentDrawing).ToVisual(transform));
						break;
				}
			}

			// EnumerateLines only merges adjacent items, so this sort order decides which text
			// runs can share a line.
			textVisuals.Sort();
			rectangleVisuals.Sort();
			imageVisuals.Sort();
		}

		private static IEnumerable<LineVisual> EnumerateLines(IEnumerable<TextVisual> textVisuals)
		{
			LineVisual lineVisual = new LineVisual();
			double baseline = 0;

			// Consecutive visuals whose baselines DoubleComparer deems equal share a line. A
			// different baseline yields the current line and starts another, so two runs on the
			// same baseline split by a different one become separate lines.
			foreach (TextVisual textVisual in textVisuals)
			{
				if (lineVisual.Children.Count == 0)
				{
					lineVisual.Children.Add(textVisual);
					baseline = textVisual.Baseline;
				}
				else if (DoubleComparer.Equals(textVisual.Baseline, baseline))
				{
					lineVisual.Children.Add(textVisual);
				}
				else
				{
					yield return lineVisual;

					lineVisual = new LineVisual();
					lineVisual.Children.Add(textVisual);
					baseline = textVisual.Baseline;
				}
			}

			// With no text, nothing is yielded.
			if (lineVisual.Children.Count > 0)
			{
				yield return lineVisual;
			}
		}

		private static IEnumerable<Visual> EnumerateLeaves(List<LineVisual> lineVisuals, PageVisual pageVisual, IEnumerable<BorderLineVisual> borderLineVisuals)
		{
			List<SegmentLineVisual> paragraphLines = new List<SegmentLineVisual>();
			// RecognizeTables also fills paragraphLines, and a table line's Index points into that
			// list.
			List<TableVisual> tableVisuals = new List<TableVisual>(TableBuilder.RecognizeTables(lineVisuals, pageVisual, borderLineVisuals, paragraphLines));
			int paragraphStart = 0;

			foreach (TableVisual tableVisual in tableVisuals)
			{
				VisualCollection<SegmentLineVisual> tableLines = tableVisual.Lines;

				int tableStart = tableLines[0].Index;
				if (tableStart > paragraphStart)
				{
					foreach (ParagraphVisual paragraph in ParagraphBuilder.ConvertSegmentLinesToParagraphs(paragraphLines, paragraphStart, tableStart - 1))
					{
						yield return paragraph;
					}
				}

				// The next paragraph run starts just after this table's last line.
				paragraphStart = tableLines[tableLines.Count - 1].Index + 1;

				Visual table = TableBuilder.BuildTable(tableVisual, pageVisual, borderLineVisuals, paragraphLines);
				yield return table;
			}

			// Covers lines after the last table, or every line when there are no tables.
			if (paragraphLines.Count > paragraphStart)
			{
				foreach (ParagraphVisual paragraph in ParagraphBuilder.ConvertSegmentLinesToParagraphs(paragraphLines, paragraphStart, paragraphLines.Count - 1))
				{
					yield return paragraph;
				}
			}
		}

		private static IEnumerable<BorderLineVisual> EnumerateBorderLines(IEnumerable<RectangleVisual> rectangleVisuals)
		{
			List<BorderLineVisual> borderLineVisuals = new List<BorderLineVisual>();
			foreach (RectangleVisual rectangleVisual in rectangleVisuals)
			{
				// Only select horizontal and vertical lines
				if (!(Math.Min(rectangleVisual.Bounds.Width, rectangleVisual.Bounds.Height) / Math.Max(rectangleVisual.Bounds.Width, rectangleVisual.Bounds.Height) > 0.5))
				{
					// A 100×2 rectangle gives a ratio of 0.02 and is kept, while 10×8 gives 0.8
					// and is skipped. A 0×0 rectangle gives NaN, which fails the comparison and is
					// kept. A kept rectangle joins the first border line whose TryAdd accepts it,
					// or else starts its own.
					bool addNewBorderLine = false;
					foreach (BorderLineVisual borderLineVisual in borderLineVisuals)
					{
						if (borderLineVisual.TryAdd(rectangleVisual))
						{
							addNewBorderLine = true;
							break;
						}
					}

					if (!addNewBorderLine)
					{
						borderLineVisuals.Add(new BorderLineVisual(rectangleVisual));
					}
				}
			}

			// All rectangles are merged before anything is yielded, since a later rectangle can
			// still extend an earlier border line.
			foreach (BorderLineVisual borderLineVisual in borderLineVisuals)
			{
				yield return borderLineVisual;
			}
		}

		private static void FinalizeSection(VisualCollection<SectionVisual> visualCollection, SectionVisual sectionVisual)
		{
			if (sectionVisual.Children.Count > 0)
			{
				visualCollection.Add(sectionVisual);

				// All four values are 72, and the returned content area drives every page's
				// indent.
				Rectangle contentArea = sectionVisual.SetContentBounds(new Rectangle(72, 72, 72, 72));

				for (int i = 0; i < sectionVisual.Children.Count; i++)
				{
					PageVisual pageVisual = sectionVisual.Children[i];
					pageVisual.SetBlockSpaceIndent(contentArea);

					pageVisual.AppendWhitespace();

					if (i > 0)
					{
						ParagraphVisual? paragraphVisual1 = sectionVisual.Children[i - 1].Children.Last as ParagraphVisual;
						ParagraphVisual? paragraphVisual2 = pageVisual.Children.First as ParagraphVisual;

						// At a page break, the previous page's last paragraph loses its space
						// after if that space is less than the next page's first paragraph's
						// minimum height.
						if (paragraphVisual1 is not null && paragraphVisual2 is not null && paragraphVisual1.SpaceAfter < paragraphVisual2.MinimumHeight)
						{
							paragraphVisual1.ClearSpaceAfter();
						}
					}
				}

				// Count > 0 above guarantees a last page; its final paragraph, if any, never keeps
				// space after.
				ParagraphVisual? lastParagraphVisual = sectionVisual.Children.Last.Children.Last as ParagraphVisual;
				if (lastParagraphVisual is not null)
				{
					lastParagraphVisual.ClearSpaceAfter();
				}
			}
		}
	}
}
