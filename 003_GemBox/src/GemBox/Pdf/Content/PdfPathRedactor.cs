/*
 * Cuts redaction regions out of vector paths on a page. Each intersecting path is converted to a
 * drawing path, the regions are mapped into the path's own coordinate space and subtracted, and
 * the new geometry is written back only after the walk over the page content has finished. Paths
 * inside forms are rewritten between BeginEdit and EndEdit on the form content; paths directly on
 * the page are not.
 */
namespace GemBox.Pdf.Content
{
	using System.Collections.Generic;
	using System.Linq;

	using GemBox.Drawing;

	internal static class PdfPathRedactor
	{
		public static void Redact(PdfPage page, IList<PdfQuad> regions)
		{
			var result = new List<KeyValuePair<PdfPathContent, Path>>();

			foreach (var pathContentElementToRedact in PdfContentUtilities.GetContents<PdfPathContent>(page, PdfContentElementType.Path, regions))
			{
				if (pathContentElementToRedact.IntersectingRegions.Count > 0)
				{
					var pathContentElement = pathContentElementToRedact.Element;
					var path = pathContentElement.ToDrawingPath();

					// Inverting the combined path and placement transform takes page-space regions
					// into the path's own coordinates before subtraction.
					var transform = (pathContentElement.Transform * pathContentElementToRedact.Transform).ToDrawing();
					transform.Invert();

					var regionsPathContext = new Path().Open();

					foreach (var intersectingRegion in pathContentElementToRedact.IntersectingRegions)
						intersectingRegion.AddToDrawingPathContext(regionsPathContext, true, false, transform);

					var regionsPath = regionsPathContext.Close();
					var newPath = Path.Combine(path, regionsPath, Path.CombineMode.Exclude, Matrix.Identity, 0.25);

					result.Add(new KeyValuePair<PdfPathContent, Path>(pathContentElement, newPath));
				}
			}

			var grouped = result.GroupBy(x => x.Key.Collection?.parent);

			foreach (var group in grouped)
			{
				var content = group.Key as PdfContent;
				if (content == page.Content)
					content = null;

				content?.BeginEdit();

				foreach (var elementAndPath in group)
				{
					var element = elementAndPath.Key;
					element.Subpaths.Clear();
					element.FromDrawingPath(elementAndPath.Value);
				}

				content?.EndEdit(false);
			}
		}
	}
}
