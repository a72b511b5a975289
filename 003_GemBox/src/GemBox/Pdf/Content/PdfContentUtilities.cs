/*
 * Walks a page's content tree to find elements of one type, descending into form XObjects and
 * carrying the accumulated transform so each element can be placed in the coordinates of the
 * content the walk started from. GetContents recurses through nested forms, wrapping each form's
 * content in BeginEdit and EndEdit while its elements are yielded. Every match is paired with its
 * transform and a callback that removes it through the enumerator that found it. The page overload
 * starts from the identity matrix and keeps only elements whose transformed render bounds overlap
 * at least one region, as decided by Intersects.
 */
namespace GemBox.Pdf.Content
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using GemBox.Drawing;

	internal static class PdfContentUtilities
	{
		/// <summary>
		/// Lazily yields every element of the requested type under content; transform maps this
		/// content's space into the caller's. RemoveAction calls RemoveCurrent on this enumerator,
		/// so it acts on whatever element is current at the moment it runs.
		/// </summary>
		public static IEnumerable<PdfContentElementContainer<TContentElement>> GetContents<TContentElement>(PdfContent content, PdfContentElementType contentElementType, PdfMatrix transform)
			where TContentElement : PdfVisualContentElement
		{
			var contentEnumerator = content.Elements.All(false).GetEnumerator();

			while (contentEnumerator.MoveNext())
			{
				if (contentEnumerator.Current.ElementType == PdfContentElementType.Form)
				{
					var formContentItem = (PdfFormContent)(Object)contentEnumerator.Current;
					var formContent = formContentItem.Form.Content;

					// Form content is opened for editing before its elements are yielded, so
					// removals made by the consumer inside the form fall within this edit;
					// EndEdit(false) runs only once all nested elements have been consumed.
					formContent.BeginEdit();

					// The transform for nested elements composes the form matrix, the form item's
					// own transform, its placement and the outer transform, in that order, which
					// puts inner elements in the same space as outer ones.
					foreach (var innerContentItem in GetContents<TContentElement>(formContent, contentElementType, formContentItem.Form.Transform * formContentItem.transform * contentEnumerator.Transform * transform))
						yield return innerContentItem;

					formContent.EndEdit(false);
				}

				// Form elements are tested here too, so asking for Form yields the form itself
				// after its nested matches.
				if (contentEnumerator.Current.ElementType == contentElementType)
					yield return new PdfContentElementContainer<TContentElement>((TContentElement)(Object)contentEnumerator.Current, contentEnumerator.Transform * transform, new Action(contentEnumerator.RemoveCurrent));
			}
		}

		public static IEnumerable<PdfIntersectingContentElementContainer<TContentElement>> GetContents<TContentElement>(PdfPage page, PdfContentElementType contentElementType, IList<PdfQuad> regions)
			where TContentElement : PdfVisualContentElement
		{
			foreach (var contentElementContainer in GetContents<TContentElement>(page.Content, contentElementType, PdfMatrix.Identity))
			{
				if (Intersects(contentElementContainer, regions, out var intersectingContentElementContainer))
					yield return intersectingContentElementContainer;
			}
		}

		/// <summary>
		/// Maps the element's render bounds into the outer space with the container transform, then
		/// keeps each region whose corner points intersect those bounds. When nothing overlaps,
		/// result is default and false is returned; otherwise result carries the element, transform
		/// and remove action plus only the overlapping regions.
		/// </summary>
		public static Boolean Intersects<TContentElement>(PdfContentElementContainer<TContentElement> contentElementContainer, IList<PdfQuad> regions, out PdfIntersectingContentElementContainer<TContentElement> result)
			where TContentElement : PdfVisualContentElement
		{
			var contentRenderBounds = contentElementContainer.Element.RenderBounds;
			contentElementContainer.Transform.Transform(ref contentRenderBounds);

			var contentRenderBoundPoints = contentRenderBounds.GetDrawingPoints().ToArray();

			var intersectingRegions = regions.Where(region => Point.Intersects(region.GetDrawingPoints().ToArray(), contentRenderBoundPoints)).ToList();

			if (!intersectingRegions.Any())
			{
				result = default;
				return false;
			}

			result = new PdfIntersectingContentElementContainer<TContentElement>(contentElementContainer.Element, contentElementContainer.Transform, contentElementContainer.RemoveAction, intersectingRegions);
			return true;
		}

		/// <summary>
		/// Element found by GetContents; Transform is the accumulated matrix that maps it into the
		/// space of the content the walk started from, which is page content for the page overload.
		/// </summary>
		public readonly struct PdfContentElementContainer<TContentElement>
			where TContentElement : PdfVisualContentElement
		{
			public PdfContentElementContainer(TContentElement element, PdfMatrix transform, Action removeAction)
			{
				this.Element = element;
				this.Transform = transform;
				this.RemoveAction = removeAction;
			}

			public TContentElement Element { get; }

			public PdfMatrix Transform { get; }

			public Action RemoveAction { get; }
		}

		/// <summary>
		/// Same data as PdfContentElementContainer plus the regions that overlap the element, as
		/// chosen by Intersects.
		/// </summary>
		public struct PdfIntersectingContentElementContainer<TContentElement>
			where TContentElement : PdfVisualContentElement
		{
			public PdfIntersectingContentElementContainer(TContentElement element, PdfMatrix transform, Action removeAction, IList<PdfQuad> intersectingRegions)
			{
				this.Element = element;
				this.Transform = transform;
				this.RemoveAction = removeAction;
				this.IntersectingRegions = intersectingRegions;
			}

			public TContentElement Element { get; }

			public PdfMatrix Transform { get; }

			public Action RemoveAction { get; }

			public IList<PdfQuad> IntersectingRegions { get; }
		}
	}
}
