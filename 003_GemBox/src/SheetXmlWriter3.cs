/// <summary>
/// Holds the shared state for writing XML fragments into a sheet: the output writer, a prefix,
/// styles, resources, a pixels-per-point factor, pending clip regions and the set of names already
/// used. NextId hands out sequential identifiers from a counter kept per instance. WriteFragment
/// copies a fragment straight through when nothing is pending or named, and otherwise hands the
/// work to fdh.
/// </summary>
internal sealed class SheetXmlWriter3 {
    private int counter;
    private readonly System.Xml.XmlWriter writer;
    private readonly string prefix;
    private readonly ImageSize styles;
    private readonly IFontWriter resources;
    private readonly double pixelsPerPoint;
    private readonly System.Collections.Generic.List<ClipRegion> pendingItems = new System.Collections.Generic.List<ClipRegion>();
    private readonly System.Collections.Generic.HashSet<string> usedNames = new System.Collections.Generic.HashSet<string>((System.Collections.Generic.IEqualityComparer<string>)System.StringComparer.Ordinal);

    /// <summary>
    /// The default of 1.3333333333333333 is 96/72, the number of pixels per point at 96 DPI.
    /// </summary>
    internal SheetXmlWriter3(System.Xml.XmlWriter writer, string prefix, ImageSize styles, IFontWriter resources, double pixelsPerPoint = 1.3333333333333333) {
        this.writer = writer;
        this.prefix = prefix;
        this.styles = styles;
        this.resources = resources;
        this.pixelsPerPoint = pixelsPerPoint;
    }

    internal System.Xml.XmlWriter Writer() => writer;
    internal string Prefix() => prefix;
    internal ImageSize Styles() => styles;
    internal IFontWriter Resources() => resources;
    internal double PixelsPerPoint() => pixelsPerPoint;
    internal System.Collections.Generic.List<ClipRegion> PendingItems() => pendingItems;
    internal System.Collections.Generic.HashSet<string> UsedNames() => usedNames;

    /// <summary>
    /// The counter is appended after a fixed label in the invariant culture and then incremented,
    /// so the first call ends in 0 and the next in 1.
    /// </summary>
    internal string NextId() => StringTable.GetLabel(-535360517) + counter++.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);

    internal void WriteFragment(System.Xml.XmlWriter output, string xml) {
        if (PendingItems().Count == 0 && UsedNames().Count == 0) {
            System.IO.TextReader textReader;
            textReader = new System.IO.StringReader(xml);
            System.Xml.XmlReaderSettings settings;
            settings = new System.Xml.XmlReaderSettings();
            settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
            using(System.Xml.XmlReader reader = System.Xml.XmlReader.Create(textReader, settings)) {
            // The first Read positions the reader on the first node. WriteNode then copies each
            // top-level node and moves past it until EOF.
            reader.Read();
            while(!reader.EOF)output.WriteNode(reader, false);
            }
            return;
        }
        new fdh(this).azoe(output, xml);
    }
}
