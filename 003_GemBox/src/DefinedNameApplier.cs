/// <summary>
/// Parses an XML part into a RichValueTable. The constructor creates the table and passes it to the
/// sheet context's azhy, so every later read fills that same instance. WriteToWorkbook builds one
/// applier and calls adcp. ProcessRoot walks the root's children and dispatches each by local name
/// to readers. These readers append structures, metadata and value lists to the table's
/// collections, or store element text on the table. CreateLookup returns null and Finish does
/// nothing.
/// </summary>
internal sealed class DefinedNameApplier : DocumentProcessor {
    private readonly GemBox.Spreadsheet.ExcelFile workbook;
    private readonly RichValueTable richValues;
    /// <summary>
    /// The table goes to the sheet context's azhy and into richValues before any element is read,
    /// so every reader below fills that same instance.
    /// </summary>
    private DefinedNameApplier(string partName, PackageLoadContext context, GemBox.Spreadsheet.ExcelFile workbook) : base(partName, context) {
        this.workbook = workbook;
        RichValueTable table;
        context.GetSheetContext().azhy(table = new RichValueTable());
        richValues = table;
    }
    /// <summary>
    /// Builds a one-off applier and calls adcp on it. Nothing is returned; what is read reaches the
    /// caller through the table registered in the constructor.
    /// </summary>
    public static void WriteToWorkbook(string partName, PackageLoadContext context, GemBox.Spreadsheet.ExcelFile workbook) {
        new DefinedNameApplier(partName, context, workbook).adcp();
    }
    protected override bool IsEnabled() {
        return true;
    }
    protected override UniqueItemSet CreateLookup() {
        return null;
    }
    protected override void ProcessRoot(XElementHandle root) {
        ReadElements(root);
    }
    protected override void Finish() {
    }
    /// <summary>
    /// Each child is matched by local name against seven labels, and a child whose name is null or
    /// matches none is skipped. Two labels go to ReadValueList with different lists from the table
    /// (zvs().ciiz() and zvr().ciiz()), and three store the element's text directly.
    /// </summary>
    private void ReadElements(XElementHandle root) {
        string name;
        XElementHandle node;
        NodeEnumerator nodes = root.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                node = nodes.Current;
                name = node.GetLocalName();
                if (name == null) {
                    continue;
                }
                if (name == StringTable.GetLabel(-535070880)) {
                    ReadMetadataEntries(node);
                } else if (name == StringTable.GetLabel(-535071084)) {
                    ReadValueList(node, richValues.zvs().ciiz());
                } else if (name == StringTable.GetLabel(-535071048)) {
                    richValues.zvu(node.TakeText());
                } else if (name == StringTable.GetLabel(-535071058)) {
                    richValues.zvw(node.TakeText());
                } else if (name == StringTable.GetLabel(-535071024)) {
                    ReadStructure(node);
                } else if (name == StringTable.GetLabel(-535071035)) {
                    ReadValueList(node, richValues.zvr().ciiz());
                } else if (name == StringTable.GetLabel(-535091187)) {
                    richValues.zvy(node.TakeText());
                }
            }
        } finally {
            nodes.Dispose();
        }
    }
    /// <summary>
    /// Sets aodz from one attribute, then sorts the children. Children named with the item label
    /// are parsed by ReadItem into aoea, and every other child adds its text to aoeb. The structure
    /// is added to zvq only after all its children are read.
    /// </summary>
    private void ReadStructure(XElementHandle element) {
        dhb structure = new dhb();
        structure.aodz(element[StringTable.GetLabel(-535606557)]);
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle child = nodes.Current;
                if (child.GetLocalName() == StringTable.GetLabel(-535071000)) {
                    structure.aoea().Add(ReadItem(child));
                } else {
                    structure.aoeb().Add(child.TakeText());
                }
            }
        } finally {
            nodes.Dispose();
        }
        richValues.zvq().Add(structure);
    }
    /// <summary>
    /// Reads only children whose local name matches the label also checked at the top level. Each
    /// of their children becomes one NameValuePair, named from an attribute and added to ciak.
    /// </summary>
    private static kqz ReadItem(XElementHandle element) {
        NameValuePair pair;
        kqz item = new kqz();
        ChildCollection children = element.TakeNodes();
        XElementHandle part;
        string text;
        using (NodeEnumerator groups = children.blqj()) {
            while (groups.MoveNext()) {
                XElementHandle group = groups.Current;
                if (group.GetLocalName() == StringTable.GetLabel(-535091187)) {
                    // Reassigning children does not affect the outer loop, whose enumerator was
                    // already obtained from the earlier collection.
                    children = group.TakeNodes();
                    using (NodeEnumerator entries = children.blqj()) {
                        while (entries.MoveNext()) {
                            XElementHandle entry = entries.Current;
                            pair = new NameValuePair();
                            pair.SetName(entry[StringTable.GetLabel(-535522299)]);
                            using (NodeEnumerator parts = entry.TakeNodes().blqj()) {
                                while (parts.MoveNext()) {
                                    part = parts.Current;
                                    // An array part or an index part replaces the pair's value,
                                    // and any other part appends its text to the current value.
                                    if (part.GetLocalName() == StringTable.GetLabel(-535071007)) {
                                        pair.SetValue(ReadArray(part));
                                    } else if (part.GetLocalName() == StringTable.GetLabel(-535071218)) {
                                        pair.SetValue(ReadIndex(part));
                                    } else {
                                        // The as-cast gives null when the value is absent or not a
                                        // string, so the text then starts fresh. Parts "a" then
                                        // "b" give "ab", but an array followed by the text "x"
                                        // gives "x".
                                        text = pair.GetValue() as string;
                                        pair.SetValue((text != null ? text : string.Empty) + part.TakeText());
                                    }
                                }
                            }
                            // A pair is added even when its entry has no child parts.
                            item.ciak().Add(pair);
                        }
                    }
                }
            }
        }
        return item;
    }
    /// <summary>
    /// Two boolean flags come from attributes via davu, with false passed as the second argument.
    /// Every child's text is appended to the labels in order, whatever the child's name.
    /// </summary>
    private static DynamicArrayInfo ReadArray(XElementHandle element) {
        DynamicArrayInfo array = new DynamicArrayInfo();
        array.SetHighlighted(element.davu(StringTable.GetLabel(-535071176), false));
        array.SetVisible(element.davu(StringTable.GetLabel(-535071191), false));
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle child = nodes.Current;
                array.GetLabels().Add(child.TakeText());
            }
        } finally {
            nodes.Dispose();
        }
        return array;
    }
    /// <summary>
    /// Holds a single value read from one attribute via davv.
    /// </summary>
    private static IndexHolder ReadIndex(XElementHandle element) {
        IndexHolder holder = new IndexHolder();
        holder.SetValue(element.davv(StringTable.GetLabel(-535599646)));
        return holder;
    }
    /// <summary>
    /// Each child becomes one Metadata whose values map receives every attribute by key. Because
    /// assignment is by key, a repeated key keeps the last value. Entries reach zvp in document
    /// order.
    /// </summary>
    private void ReadMetadataEntries(XElementHandle element) {
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle entry = nodes.Current;
                Metadata metadata = new Metadata();
                XmlReaderWrapper.AttributeEnumerator attributes = entry.Attributes2().cevb();
                try {
                    while (attributes.MoveNext()) {
                        System.Collections.Generic.KeyValuePair<string, string> attribute = attributes.Current;
                        metadata.GetValues()[attribute.Key] = attribute.Value;
                    }
                } finally {
                    attributes.Dispose();
                }
                richValues.zvp().Add(metadata);
            }
        } finally {
            nodes.Dispose();
        }
    }
    /// <summary>
    /// Only children named with the item label are parsed, and each one adds one axi to values.
    /// Other children are ignored.
    /// </summary>
    private void ReadValueList(XElementHandle element, System.Collections.Generic.IList<axi> values) {
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle child = nodes.Current;
                if (child.GetLocalName() == StringTable.GetLabel(-535071000)) {
                    values.Add(ReadValue(child));
                }
            }
        } finally {
            nodes.Dispose();
        }
    }
    /// <summary>
    /// Builds an axi whose xzl list gets one emy per matching child, each set from two attributes
    /// via awfy and awga. An element without matching children still yields an axi, with nothing
    /// added to its list.
    /// </summary>
    private static axi ReadValue(XElementHandle element) {
        axi value = new axi();
        NodeEnumerator nodes = element.TakeNodes().blqj();
        try {
            while (nodes.MoveNext()) {
                XElementHandle child = nodes.Current;
                if (child.GetLocalName() == StringTable.GetLabel(-535071144)) {
                    System.Collections.Generic.IList<emy> entries = value.xzl();
                    emy entry = new emy();
                    entry.awfy(child.davv(StringTable.GetLabel(-535599838)));
                    entry.awga(child.davv(StringTable.GetLabel(-535599790)));
                    entries.Add(entry);
                }
            }
        } finally {
            nodes.Dispose();
        }
        return value;
    }
}
