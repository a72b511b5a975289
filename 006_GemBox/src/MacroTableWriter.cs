/// <summary>
/// Writes the macro entries of an External.Office.Doc.WordDocument command table as XML. Two nested
/// wrapper elements are opened, then one element is written per MacroData in list order. Each
/// element gets an attribute from MacroNames indexed by ibst and another from
/// CommandStringTable.Strings indexed by ibstName, each only when that table is present.
/// </summary>
internal sealed class MacroTableWriter : AutoTextWriterBase {
    public MacroTableWriter(DocxWriterContext context) : base(context, (KeyedBase)context.GetStyles().GetOwner().GetPackage().GetPart()) {
        Context = context;
    }
    public override void WriteMacros(External.Office.Doc.WordDocument document) {
        // Opens a storage stream named by a resource string; it is closed after the XML is
        // written.
        BinaryStreamReader reader = new BinaryStreamReader(document.Storage.OpenStream(ResourceStrings.GetString(-1865403731)));
        XmlOutput.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865403765), ResourceStrings.GetString(-1865399585));
        XmlOutput.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865403655), ResourceStrings.GetString(-1865399585));
        for (int i = 0; i < document.CommandTable.MacroDatas.Count; i++) {
            XmlOutput.WriteStartElement(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865403666), ResourceStrings.GetString(-1865399585));
            External.Office.Doc.MacroData macro = document.CommandTable.MacroDatas[i];
            // A null table simply omits that attribute rather than failing.
            if (document.CommandTable.MacroNames != null) {
                XmlOutput.WriteAttributeString(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865399829), ResourceStrings.GetString(-1865399585), document.CommandTable.MacroNames[(int)macro.ibst]);
            }
            if (document.CommandTable.CommandStringTable != null) {
                XmlOutput.WriteAttributeString(ResourceStrings.GetString(-1865399581), ResourceStrings.GetString(-1865257806), ResourceStrings.GetString(-1865399585), document.CommandTable.CommandStringTable.Strings[(int)macro.ibstName]);
            }
            XmlOutput.WriteEndElement();
        }
        // Closes the two wrappers in reverse of their opening order.
        XmlOutput.WriteEndElement();
        XmlOutput.WriteEndElement();
        reader.Close();
        // Flushes so that everything written reaches the output before returning.
        XmlOutput.Flush();
    }
}
