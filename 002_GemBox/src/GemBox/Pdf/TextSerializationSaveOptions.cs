/*
 * Save options that write a document's pages through a PageWriter inside an internal render
 * context that uses names for the font table. Save passes PageNumber and PageCount to pick the
 * page range, and IsCompact, ReferenceText and IgnoreHashCheck to the writer.
 */
namespace GemBox.Pdf {
    internal sealed class TextSerializationSaveOptions : SaveOptions {

		public bool IsCompact { get; set; } = true;
		/// <summary>
		/// With the int.MaxValue default, the page count puts no practical cap on the range.
		/// </summary>
		public int PageCount { get; set; } = int.MaxValue;

		public TextSerializationSaveOptions() {
		}

		public string ReferenceText { get; set; }
		public bool IgnoreHashCheck { get; set; }
		public int PageNumber { get; set; }

		internal override void Save(PdfDocument document, System.IO.Stream stream, string path) {
			using (new IRenderContext(document, this, RenderingMode.Internal, FontTableKind.Names, BoxKind.Screen, false, false)) {

				var pageState = new PageState(new BitmapCache(null, RenderingProfile.Internal), false, false, false);
				var contentsWriter = new PageWriter(pageState, this.IsCompact, this.ReferenceText, this.IgnoreHashCheck);

				var writer = LayoutHelpers.CreatePageRange(document, this.PageNumber, this.PageCount);
				LayoutHelpers.WritePages(contentsWriter, writer, stream, path, false);
			}
		}
	}
}
