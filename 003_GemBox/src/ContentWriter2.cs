/// <summary>
/// Fills a document record with fresh summary info, document summary, CompObj and OLE link objects,
/// and wires the encryptor and the flag holder back to the document first. The reader overload
/// builds the document summary from the reader and calls the version getters without using their
/// results. The other overload makes no use of its extra parameters.
/// </summary>
internal sealed class ContentWriter2 : IDecoderInstance {
	public ContentWriter2() {}

	public void ConfigureDocument(ObjectRecord2 document, IBinaryReader reader) {
		document.GetMajorVersion();
		document.GetMinorVersion();

		document.SetSummaryInfo(new PrinterDefaults());
		document.SetDocumentSummary(new KeyBlockRecord(reader));

		DocumentEncryptor encryptor = new ov();
		encryptor.SetDocument(document);
		document.SetCompObj(encryptor);

		FlagHolder flags = new DefaultContext();
		flags.SetFlags(document);
		document.SetOleLink(flags);
	}

	public void ConfigureDocument(ObjectRecord2 document, dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd? firstOption, dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd? secondOption, int firstValue, int secondValue, BoxFlags? boxFlags) {
		document.SetSummaryInfo(new PrinterDefaults());
		document.SetDocumentSummary(new KeyBlockRecord());

		DocumentEncryptor encryptor = new ov();
		encryptor.SetDocument(document);
		document.SetCompObj(encryptor);

		FlagHolder flags = new DefaultContext();
		flags.SetFlags(document);
		document.SetOleLink(flags);
	}
}
