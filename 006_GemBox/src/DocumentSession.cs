internal sealed partial class DocumentSession : dqt {
	public DocumentSession(bxe reader, GemBox.Document.DocumentModel document, bool flag) : base(reader) {
		awcv = flag;
		// The cuv pairs the document with the same reader that was handed to the base.
		awcu = new cuv(document, reader);
	}
}
