/*
 * Treats a marked span's replacement text as one glyph whose bounds are the union of the visual
 * elements from the start mark through the end mark, following Next links.
 */
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Content
{
	internal sealed class PdfReplacementText : IPdfGlyph
	{
		public PdfReplacementText(PdfContentMark startMark, PdfContentMark endMark, string actualText)
		{
			StartMark = startMark;
			EndMark = endMark;
			TextValue = actualText;
		}

		internal string TextValue { get; }

		internal PdfContentMark StartMark { get; }

		internal PdfContentMark EndMark { get; }

		public PdfQuad Bounds => PdfQuad.Union(Elements.OfType<PdfVisualContentElement>().Select(x => x.Bounds));

		private IEnumerable<PdfContentElement> Elements
		{
			get
			{
				yield return StartMark;

				var element = StartMark.Next;

				while (element != EndMark)
				{
					// A null Next stops the walk early when the end mark is never reached; the end
					// mark is still yielded.
					if (element is null)
						break;

					yield return element;

					element = element.Next;
				}

				yield return EndMark;
			}
		}

		public override string ToString() => TextValue;
	}
}
