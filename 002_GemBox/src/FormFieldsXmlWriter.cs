/// <summary>
/// Writes the form's field tree as XML to the stream given at construction. Import wraps an
/// XmlWriter, writes the pseudo-attributes, then a root element with one attribute and a fields
/// element. Inside, field nodes are walked recursively: each kept node becomes an element with its
/// key, holding either value elements for its field or elements for its kids.
/// </summary>
internal sealed class FormFieldsXmlWriter : FormDataExporter {
    internal FormFieldsXmlWriter(GemBox.Pdf.Forms.PdfInteractiveForm form, System.IO.Stream stream) : base(form, stream) {
    }
    public override void Import() {
        System.IO.Stream output = stream;
        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
        // Leaves the caller's stream open when the writer is disposed at the end of the using
        // block.
        settings.CloseOutput = false;
        using (XmlWriterHelper writer = XmlWriterHelper.Create(System.Xml.XmlWriter.Create(output, settings))) {
            writer.WritePseudoAttributes(ResourceStrings.ResolveString(1898146482), ResourceStrings.ResolveString(1898146468), default(bool?));
            WriteDocument(writer);
        }
    }
    private void WriteDocument(XmlWriterHelper writer) {
        WriteRoot(writer);
    }
    private void WriteRoot(XmlWriterHelper writer) {
        using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898146520), ResourceStrings.ResolveString(1898146515))) {
            writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898341720), ResourceStrings.ResolveString(1898417744), (string)null, ResourceStrings.ResolveString(1898146547));
            WriteFields(writer);
        }
    }
    private void WriteFields(XmlWriterHelper writer) {
        using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898146530), (string)null)) {
            WriteFieldList(writer, form.GetFieldTree());
        }
    }
    private static void WriteFieldList(XmlWriterHelper writer, FormFieldCollection fields) {
        foreach (IOperationState field in fields) {
            WriteField(writer, field);
        }
    }
    private static void WriteField(XmlWriterHelper writer, IOperationState node) {
        GemBox.Pdf.Forms.PdfField field;
        // Nodes for which TryGetRootField returns true are skipped and get no element at all.
        if (FormDataExporter.TryGetRootField(node, out field)) {
            return;
        }
        using (XmlWriterHelper.ElementScope scope = writer.WriteStartElement(ResourceStrings.ResolveString(1898146330), (string)null)) {
            writer.WriteAttribute<string>(ResourceStrings.ResolveString(1898439842), node.GetKey());
            // A node with a field gets value elements and no children. Otherwise it is cast to
            // PdfFormField and its kids are written inside this element, recursing through
            // WriteFieldList.
            if (field != null) {
                WriteFieldValue(writer, field);
                return;
            }
            WriteFieldList(writer, ((PdfFormField)node).GetKids());
        }
    }
    private static void WriteFieldValue(XmlWriterHelper writer, GemBox.Pdf.Forms.PdfField field) {
        switch (field.FieldType) {
        // Field types not listed below produce no value element, leaving the field's element empty
        // apart from its key.
        default:
            return;
        case GemBox.Pdf.Forms.PdfFieldType.CheckBox:
        case GemBox.Pdf.Forms.PdfFieldType.RadioButton:
            // A toggle button without a value is written with a fixed resource string instead, so
            // it still gets one value element.
            WriteValue(writer, ((GemBox.Pdf.Forms.PdfToggleButtonField)field).Value ?? ResourceStrings.ResolveString(1898146448));
            return;
        case GemBox.Pdf.Forms.PdfFieldType.Text:
            WriteValue(writer, ((GemBox.Pdf.Forms.PdfTextField)field).Value);
            return;
        case GemBox.Pdf.Forms.PdfFieldType.ListBox:
            string single;
            string[] multiple;
            // The value may be a single string or a string array. Each array item gets its own
            // value element, and a value of any other type writes nothing.
            object value = ((GemBox.Pdf.Forms.PdfListBoxField)field).Value;
            single = value as string;
            if (single == null) {
                multiple = value as string[];
                if (multiple == null) {
                    return;
                }
            } else {
                WriteValue(writer, single);
                return;
            }
            foreach (string item in multiple) {
                WriteValue(writer, item);
            }
            return;
        case GemBox.Pdf.Forms.PdfFieldType.Dropdown:
            WriteValue(writer, ((GemBox.Pdf.Forms.PdfDropdownField)field).Value);
            return;
        }
    }
    private static void WriteValue(XmlWriterHelper writer, string value) {
        writer.WriteElement<string>(ResourceStrings.ResolveString(1898425893), value);
    }
}
