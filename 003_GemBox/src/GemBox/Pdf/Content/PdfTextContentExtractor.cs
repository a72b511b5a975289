/*
 * Turns a tree of PDF content elements into a lazy sequence of text nodes, each holding glyphs and
 * the transform accumulated down to them. GetText starts from the identity matrix and visits the
 * top-level elements in order. Forms and groups recurse into their own element collections with a
 * combined transform, using a nested extractor over that collection's enumerator. Start and End
 * marks are tracked on a stack, so a marked section can read its inner elements from the same
 * enumerator. A reversed section emits those elements backwards, and a span with replacement text
 * skips them and emits one replacement node.
 */
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Marked;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Walks a single pass over the content elements and yields text runs with the transform in
	/// effect for each. Marked sections are consumed directly from the enumerator of the collection that contains them.
	/// </summary>
	internal struct PdfTextContentExtractor
	{
		private readonly IEnumerator<PdfContentElement> enumerator;
		private Stack<PdfContentMark>? markStack;

		private PdfTextContentExtractor(IEnumerator<PdfContentElement> enumerator)
		{
			this.markStack = null;
			this.enumerator = enumerator;
		}

		/// <summary>
		/// The stack is created on first use, so content with no marks allocates none.
		/// </summary>
		private Stack<PdfContentMark> MarkStack => this.markStack ?? (this.markStack = new Stack<PdfContentMark>());

		public static IEnumerable<TextContentNode> GetText(IEnumerable<PdfContentElement> contentElements)
		{
			var extractor = new PdfTextContentExtractor(contentElements.GetEnumerator());
			return extractor.GetText();
		}

		private IEnumerable<TextContentNode> GetText()
		{
			while (this.enumerator.MoveNext())
			{
				foreach (var node in this.VisitElement(this.enumerator.Current, PdfMatrix.Identity))
					yield return node;
			}
		}

		private IEnumerable<TextContentNode> VisitElements(PdfContentElementCollection elements, PdfMatrix transform)
		{
			using IEnumerator<PdfContentElement> enumerator = elements.GetEnumerator();
			// The nested extractor shares this enumerator, so a mark in this collection reads
			// ahead from it and this loop resumes after the section that mark consumed.
			var nested = new PdfTextContentExtractor(enumerator);
			while (enumerator.MoveNext())
			{
				var element = enumerator.Current;

				foreach (var node in nested.VisitElement(element, transform))
					yield return node;
			}
		}

		private IEnumerable<TextContentNode> VisitElement(PdfContentElement? element, PdfMatrix transform)
		{
			if (element is null)
				yield break;

			// Null elements and element types not listed here yield nothing.
			switch (element.ElementType)
			{
				case PdfContentElementType.Form:
					var form = (PdfFormContent)element;
					foreach (var node in this.VisitForm(form, transform))
						yield return node;
					yield break;

				case PdfContentElementType.Group:
					var group = (PdfContentGroup)element;
					foreach (var node in this.VisitGroup(group, transform))
						yield return node;
					yield break;

				case PdfContentElementType.Mark:
					var mark = (PdfContentMark)element;
					foreach (var node in this.VisitMark(mark, transform))
						yield return node;
					yield break;

				case PdfContentElementType.Text:
					var content = (PdfTextContent)element;
					yield return new TextContentNode(content.Glyphs.Cast<IPdfGlyph>().ToList(), transform);
					yield break;
			}
		}

		private IEnumerable<TextContentNode> GetMarkElements(PdfMatrix transform)
		{
			// Called right after a Start push, so this is that mark's index. For example, count 1
			// gives 0; a nested Start and End take the count to 2 and back to 1, and only the
			// matching End brings it to 0.
			var lastMarkIndex = this.MarkStack.Count - 1;

			while (true)
			{
				// Running out of elements also ends the section, even if it was never closed.
				if (!this.enumerator.MoveNext())
					yield break;

				foreach (var node in this.VisitElement(this.enumerator.Current, transform))
					yield return node;

				if (lastMarkIndex == this.MarkStack.Count)
					break;
			}
		}

		private IEnumerable<TextContentNode> VisitMark(PdfContentMark mark, PdfMatrix transform)
		{
			switch (mark.MarkType)
			{
				case PdfContentMarkType.End:
					if (this.MarkStack.Count > 0)
						this.MarkStack.Pop();
					break;

				case PdfContentMarkType.Start:
					this.MarkStack.Push(mark);

					switch (mark.Tag.Role)
					{
						case PdfContentMarkTagRole.ReversedChars:
						case PdfContentMarkTagRole.TagSuspect when mark.Properties.TagSuspectOrdering:
							// All inner nodes are buffered, emitted in reverse order, and have
							// their reversal flag flipped.
							foreach (var node in GetMarkElements(transform).Select(x => new TextContentNode(x.Glyphs, x.Transform, !x.IsReversed)).Reverse())
								yield return node;
							break;

						case PdfContentMarkTagRole.Span:
							if (mark.Properties.ReplacementText is not null)
							{
								// Ensure that elements are shifted past current mark.
								foreach (var node in GetMarkElements(transform)) ;

								yield return new TextContentNode(new PdfReplacementText[] { new PdfReplacementText(
									mark,
									(PdfContentMark)this.enumerator.Current!,
									mark.Properties.ReplacementText) }, transform);
							}
							break;
					}
					break;
			}
		}

		private IEnumerable<TextContentNode> VisitGroup(PdfContentGroup group, PdfMatrix transform)
		{
			// The group's own transform is combined into the inherited one before its children are
			// visited.
			transform.Prepend(ref group.transform);
			using var enumerator = this.VisitElements(group.Elements, transform).GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current;
		}

		private IEnumerable<TextContentNode> VisitForm(PdfFormContent form, PdfMatrix transform)
		{
			// Form content is handled like a group, using the form's own transform and element
			// collection.
			transform.Prepend(ref form.transform);
			using var enumerator = this.VisitElements(form.Content.Elements, transform).GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current;
		}

		internal struct TextContentNode
		{
			public readonly IList<IPdfGlyph> Glyphs;
			public readonly PdfMatrix Transform;
			/// <summary>
			/// Set for nodes emitted from a reversed section; a node nested in two such sections is
			/// flipped back.
			/// </summary>
			public bool IsReversed;

			public TextContentNode(IList<IPdfGlyph> glyphs, PdfMatrix transform, bool isReversed = false)
			{
				this.Glyphs = glyphs;
				this.Transform = transform;
				this.IsReversed = isReversed;
			}
		}
	}
}
