internal static partial class DocumentWriter5 {
	/// <summary>
	/// Writes the document's outermost element and everything inside it. afyb starts it with one
	/// resource-string name, and 25 chained afyc calls each attach a pair of resource strings to
	/// it. The value returned by the last afyc is kept, and its afxz is called only after all inner
	/// content, so the font table and both body writers emit between that opening and this final
	/// call. The order inside is fixed: the helper's WriteFontTable, then its WriteDocumentBody,
	/// then this class's WriteBody, which wraps WriteBodyContent in its own element. Reordering
	/// these calls reorders the output.
	/// </summary>
	public static void WriteDocument(MarkupWriter writer, ExportContext context) {
		var fileFormat_xmlns_wml4 = writer.afyb(ResourceStrings.GetString(-1864973032))
			.afyc(ResourceStrings.GetString(-1864975296), ResourceStrings.GetString(-1864975169))
			.afyc(ResourceStrings.GetString(-1864975115), ResourceStrings.GetString(-1864975133))
			.afyc(ResourceStrings.GetString(-1864977603), ResourceStrings.GetString(-1864977622))
			.afyc(ResourceStrings.GetString(-1864977565), ResourceStrings.GetString(-1864977580))
			.afyc(ResourceStrings.GetString(-1864977493), ResourceStrings.GetString(-1865215965))
			.afyc(ResourceStrings.GetString(-1864977508), ResourceStrings.GetString(-1864977525))
			.afyc(ResourceStrings.GetString(-1864977466), ResourceStrings.GetString(-1864977867))
			.afyc(ResourceStrings.GetString(-1864977907), ResourceStrings.GetString(-1864977794))
			.afyc(ResourceStrings.GetString(-1864977732), ResourceStrings.GetString(-1864977749))
			.afyc(ResourceStrings.GetString(-1864977690), ResourceStrings.GetString(-1864977708))
			.afyc(ResourceStrings.GetString(-1864978118), ResourceStrings.GetString(-1864978135))
			.afyc(ResourceStrings.GetString(-1864978064), ResourceStrings.GetString(-1864978065))
			.afyc(ResourceStrings.GetString(-1864977990), ResourceStrings.GetString(-1864978025))
			.afyc(ResourceStrings.GetString(-1864977939), ResourceStrings.GetString(-1864977958))
			.afyc(ResourceStrings.GetString(-1864978413), ResourceStrings.GetString(-1864978422))
			.afyc(ResourceStrings.GetString(-1864978355), ResourceStrings.GetString(-1864978246))
			.afyc(ResourceStrings.GetString(-1864978189), ResourceStrings.GetString(-1864978206))
			.afyc(ResourceStrings.GetString(-1864976606), ResourceStrings.GetString(-1864976624))
			.afyc(ResourceStrings.GetString(-1864976534), ResourceStrings.GetString(-1864976550))
			.afyc(ResourceStrings.GetString(-1864976485), ResourceStrings.GetString(-1864976503))
			.afyc(ResourceStrings.GetString(-1864976445), ResourceStrings.GetString(-1864976846))
			.afyc(ResourceStrings.GetString(-1864976883), ResourceStrings.GetString(-1864976774))
			.afyc(ResourceStrings.GetString(-1864976826), ResourceStrings.GetString(-1864976716))
			.afyc(ResourceStrings.GetString(-1865294039), ResourceStrings.GetString(-1865291894))
			.afyc(ResourceStrings.GetString(-1864976751), ResourceStrings.GetString(-1864976756));

		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteFontTable(writer, context);
		dje_zDCPR9TZZFC9B9REF979TVJJ63GFD6RQW3CZV77Q9_ejd.WriteDocumentBody(writer, context);
		WriteBody(writer, context);

		fileFormat_xmlns_wml4.afxz();
	}
}
