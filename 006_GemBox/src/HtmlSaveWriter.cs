/// <summary>
/// Passes the document, HTML save options, output and path straight to dxz and adds nothing else.
/// </summary>
internal sealed class HtmlSaveWriter : dxz {
	public HtmlSaveWriter(GemBox.Document.DocumentModel document, GemBox.Document.HtmlSaveOptions options, ajm output, global::System.String path) : base(document, options, output, path) {
	}
}
