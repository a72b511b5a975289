/*
 * Builds plain text by walking content elements depth-first with an accumulated transform and
 * appending each text run to a pooled StringBuilder. Marked-content start and end marks drive
 * shared state: a reversed-chars nesting level, a replacement text that suppresses glyphs until
 * its span closes, and a suspect-ordering region reversed when it closes. Between runs, the x gap
 * is compared with space widths to insert spaces or rejoin hyphenated words. GetText releases the
 * builder, so each instance yields its text once.
 */
using GemBox.Pdf.Content.Marked;
using GemBox.Pdf.Objects.IO;
using System;
using System.Collections.Generic;
using System.Text;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfLogicalOrderTextExtractor
	{
		private readonly Stack<PdfContentMark> markStack = new();
		private readonly PdfContentElementCollection rootElements;
		private readonly StringBuilder sb;
		private int reversedCharsLevel;
		private string actualText;
		private int actualTextDepth;
		/// <summary>
		/// -1 means no suspect-ordering region is open; otherwise it is the sb index where the
		/// outermost one began.
		/// </summary>
		private int tagSuspectOrderingStartIndex = -1;
		private int tagSuspectOrderingDepth;
		private double previousTextEndX;
		/// <summary>
		/// MaxValue for the first run makes Math.Min pick the current run's space width.
		/// </summary>
		private double previousTextSpaceDisplacement = double.MaxValue;

		internal PdfLogicalOrderTextExtractor(PdfContentElementCollection elements)
		{
			rootElements = elements;
			sb = StringBuilderCache.Acquire(16);
		}

		internal string GetText()
		{
			VisitElements(rootElements, PdfMatrix.Identity);
			return StringBuilderCache.ReleaseAndToString(sb);
		}

		private void VisitElements(PdfContentElementCollection elements, PdfMatrix transform)
		{
			foreach (var item in elements)
			{
				switch (item.ElementType)
				{
					case PdfContentElementType.Text:
						VisitText((PdfTextContent)item, transform);
						break;
					case PdfContentElementType.Mark:
						VisitMark((PdfContentMark)item);
						break;
					case PdfContentElementType.Group:
						VisitGroup((PdfContentGroup)item, transform);
						break;
					case PdfContentElementType.Form:
						VisitForm((PdfFormContent)item, transform);
						break;
					default:
						VisitVisual((PdfVisualContentElement)item, transform);
						break;
				}
			}
		}

		private void VisitText(PdfTextContent text, PdfMatrix transform)
		{
			// Text rendering matrix (Trm) = Parameter_Rendering_Matrix × Current_Transformation_Matrix × Text_Matrix.
			transform.Prepend(ref text.transform);

			var startTransform = text.formatData.Text.Transform;
			var endTransform = text.textTransform;

			// Update the text rendering matrix to make the glyph displacement be the same as for the text.
			endTransform.TranslateHorizontal(text.Displacement);

			endTransform.Append(ref transform);
			endTransform.Prepend(ref startTransform);

			if (actualText == null)
			{
				// Like endTransform but without the displacement, so its offsetX is where this run
				// starts; the gap to previousTextEndX is measured from it.
				var spaceAdvancement_And_EndTransform = text.textTransform;
				spaceAdvancement_And_EndTransform.Append(ref transform);
				spaceAdvancement_And_EndTransform.Prepend(ref startTransform);

				var textStartIndex = sb.Length;

				text.AppendText(sb);

				// Handle reversed chars.
				if (reversedCharsLevel % 2 == 1)
					sb.Reverse(textStartIndex, sb.Length - textStartIndex);

				var spaceDisplacement = text.formatData.Text.GetSpaceDisplacement(ref spaceAdvancement_And_EndTransform);

				// If logical order detected space between words, add a space char.
				if (textStartIndex > 0
					&& sb.Length > textStartIndex
					&& !PdfCharInfo.IsWhiteSpace(sb[textStartIndex - 1])
					&& !PdfCharInfo.IsWhiteSpace(sb[textStartIndex])
					&& tagSuspectOrderingStartIndex < 0)
				{
					// Example: widths 3 and 5 give 3; a gap of 4 inserts a space, a backward jump
					// of 4 rejoins a hyphenated word or inserts a space, and gaps between -3 and 3
					// add nothing.
					var minDisplacement = Math.Min(previousTextSpaceDisplacement, spaceDisplacement);
					var xDifference = spaceAdvancement_And_EndTransform.offsetX - previousTextEndX;

					if (xDifference >= minDisplacement)
					{
						sb.Insert(textStartIndex, ' ');
					}
					else if (-xDifference >= minDisplacement)
					{
						// The hyphen or soft hyphen that ends the previous run is dropped so the
						// split word is rejoined.
						if (EndsWithHyphen(sb, textStartIndex))
							sb.Remove(textStartIndex - 1, 1);
						else
							sb.Insert(textStartIndex, ' ');
					}
				}

				previousTextEndX = endTransform.offsetX;
				previousTextSpaceDisplacement = spaceDisplacement;
			}
			else
			{
				// No glyphs are written while replacement text is active, but the end position
				// still advances so the gap after the span is measured from the rightmost skipped
				// glyph.
				if (endTransform.offsetX > previousTextEndX)
					previousTextEndX = endTransform.offsetX;
			}
		}

		private static bool EndsWithHyphen(StringBuilder sb, int textStartIndex)
		{
			if (textStartIndex > 0)
			{
				var currentChar = sb[textStartIndex - 1];

				if (currentChar is '-' or '\u00AD')
					return true;
			}

			return false;
		}

		internal static bool IsSpace(char c) => c == ' ' || c == '\xA0';

		private void VisitMark(PdfContentMark mark)
		{
			switch (mark.MarkType)
			{
				case PdfContentMarkType.Start:
					markStack.Push(mark);

					switch (mark.Tag.Role)
					{
						case PdfContentMarkTagRole.ReversedChars:
							reversedCharsLevel++;
							break;
						// Only the outermost span with replacement text is taken; its stack depth
						// is kept so only the matching end mark writes it.
						case PdfContentMarkTagRole.Span when actualText is null && mark.Properties.ReplacementText is { } replacementText:
							actualText = replacementText;
							actualTextDepth = markStack.Count;
							break;
						// The post-increment opens a region only at depth 0, so nested
						// suspect-ordering marks share the outermost start index.
						case PdfContentMarkTagRole.TagSuspect when mark.Properties.TagSuspectOrdering && tagSuspectOrderingDepth++ == 0:
							tagSuspectOrderingStartIndex = sb.Length;
							break;
					}

					break;
				case PdfContentMarkType.End:
					if (markStack.Count > 0)
					{
						mark = markStack.Pop();

						switch (mark.Tag.Role)
						{
							case PdfContentMarkTagRole.ReversedChars:
								reversedCharsLevel--;
								break;
							// Replacement text is written once, at the end of the span that set it,
							// in place of the skipped glyphs.
							case PdfContentMarkTagRole.Span when mark.Properties.ReplacementText is not null && markStack.Count + 1 == actualTextDepth:
								sb.Append(actualText);

								// Handle reversed chars.
								if (reversedCharsLevel % 2 == 1)
									sb.Reverse(sb.Length - actualText.Length, actualText.Length);

								actualText = null;
								break;
							// Reversed once, when the outermost suspect-ordering mark closes,
							// which also re-enables space insertion.
							case PdfContentMarkTagRole.TagSuspect when mark.Properties.TagSuspectOrdering && --tagSuspectOrderingDepth == 0:
								sb.Reverse(tagSuspectOrderingStartIndex, sb.Length - tagSuspectOrderingStartIndex);
								tagSuspectOrderingStartIndex = -1;
								break;
						}
					}

					break;
			}
		}

		private void VisitGroup(PdfContentGroup group, PdfMatrix transform)
		{
			transform.Prepend(ref group.transform);
			VisitElements(group.Elements, transform);
		}

		private void VisitForm(PdfFormContent form, PdfMatrix transform)
		{
			transform.Prepend(ref form.transform);
			// Form content is appended as its string form, with no spacing check and no update of
			// previousTextEndX.
			sb.Append(form.Content.ToString());
		}

		private void VisitVisual(PdfVisualContentElement visual, PdfMatrix transform)
		{
			transform.Prepend(ref visual.transform);

			// Inside a replacement span, non-text elements push previousTextEndX to their x origin
			// when it lies further right.
			if (actualText != null)
			{
				if (transform.offsetX > previousTextEndX)
					previousTextEndX = transform.offsetX;
			}
		}
	}
}
