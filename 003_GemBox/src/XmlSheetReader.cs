internal sealed partial class XmlSheetReader : jgl {
    internal XmlSheetReader(DocumentSession session, System.IO.Stream stream) : base(session, stream) {
    }
    /// <summary>
    /// Parses bztc with null reader settings and a null parser context, and passes each cursor it
    /// produces to ReadRoot.
    /// </summary>
    public override void ProcessDocument() {
        XmlNodeCursor.Read(bztc, new System.Action<XmlNodeCursor>(ReadRoot), (System.Xml.XmlReaderSettings)null, (System.Xml.XmlParserContext)null);
    }
    private void ReadRoot(XmlNodeCursor cursor) {
        ReadBody(cursor);
    }
    /// <summary>
    /// Descends only into children whose GetAttributes().bolu() equals the first label; other
    /// children are skipped unread.
    /// </summary>
    private void ReadBody(XmlNodeCursor cursor) {
        using (NodeEnumerator2 nodes = cursor.CreateEnumerator()) {
            while (nodes.MoveNext()) {
                XmlNodeCursor node = nodes.Current;
                if (node.GetAttributes().bolu() == StringTable.GetLabel(-535436830)) {
                    ReadItems(node);
                }
            }
        }
    }
    private void ReadItems(XmlNodeCursor cursor) {
        using (NodeEnumerator2 nodes = cursor.CreateEnumerator()) {
            while (nodes.MoveNext()) {
                XmlNodeCursor node = nodes.Current;
                // Matching children go to awkr with a null second argument, and non-matching ones
                // are ignored.
                if (node.GetAttributes().bolu() == StringTable.GetLabel(-535437824)) {
                    awkr(node, null);
                }
            }
        }
    }
    /// <summary>
    /// Applies parsed values to a form field according to its type, and types not listed return
    /// unchanged. Single-value types take the first value, or null when the list is empty.
    /// </summary>
    private static void ApplyFieldValues(FieldSnapshot field, System.Collections.Generic.List<string> values) {
        switch (field.GetFieldType()) {
        default:
            return;
        case FormFieldType.CheckBox:
        case FormFieldType.RadioButton:
            // A value equal to the fixed label is stored as null, and so is an empty list.
            string value = values.Count > 0 ? values[0] : null;
            ((dje_zSLE4KUKRZUH54APFTJSLFLZY6BYN8B6UTK59YWA3_ejd)field).deul = value != StringTable.GetLabel(-535436922) ? value : null;
            return;
        case FormFieldType.Text:
            ((TextFormField)field).SetText(values.Count > 0 ? values[0] : null);
            return;
        case FormFieldType.ListBox:
            // No values sets null, one value passes the string itself, and two or more pass a
            // copied array.
            switch (values.Count) {
            case 0:
                ((gpv)field).bjfs(null);
                return;
            case 1:
                ((gpv)field).bjfs(values[0]);
                return;
            default:
                ((gpv)field).bjfs(values.ToArray());
                return;
            }
        case FormFieldType.Dropdown:
            ((eeu)field).augz(values.Count > 0 ? values[0] : null);
            return;
        }
    }
}
