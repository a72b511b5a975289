internal static partial class DocumentWriter5 {
    /// <summary>
    /// Opens an element, writes the body content inside it, then closes it.
    /// </summary>
    private static void WriteBody(MarkupWriter writer, ExportContext context) {
		writer.afyb(ResourceStrings.GetString(-1864975347));
		WriteBodyContent(writer, context);
		writer.afxz();
	}
}
