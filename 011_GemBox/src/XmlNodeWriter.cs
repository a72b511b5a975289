/*
 * Abstract XML part that writes into its own memory buffer through an XmlWriter set for UTF-8,
 * indentation and an XML declaration. WriteContent recurses depth first: each child adds its part
 * to the archive before this node adds its own entry, named by __n846a872255b46bd0c602f81d(), with
 * the rewound buffer. It then calls __n40557a97f5849e25b3cd6db8. GetDocument climbs the awlr()
 * chain to its root.
 */
#nullable disable

internal abstract class XmlNodeWriter : DefinitionContext {
    protected int index;
    protected int level;
    protected System.IO.MemoryStream buffer;
    protected System.Xml.XmlWriter writer;

    abstract public string XmlElementName();

    abstract public string XmlNamespace();

    public XmlNodeWriter(
        DefinitionContext parent,
        int nodeLevel) {
        awlq = parent;
        level = nodeLevel;
        buffer = new System.IO.MemoryStream();
        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
        settings.OmitXmlDeclaration = false;
        // Leaving output open means the buffer stays usable after the writer is closed, so
        // GetStream can still hand it out.
        settings.CloseOutput = false;
        settings.Encoding = System.Text.Encoding.UTF8;
        settings.Indent = true;
        settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
        writer = System.Xml.XmlWriter.Create(buffer, settings);
    }

    override public string Description() {
        return
            StringTable.bvwc(-1060852062)
        ;
    }

    virtual internal bool HasChildContent() {
        return false;
    }

    public System.IO.Stream GetStream() {
        // Each call rewinds the shared buffer, so every reader starts at the beginning; anything
        // still held in the XmlWriter is not flushed here.
        buffer.Seek(0L, System.IO.SeekOrigin.Begin);
        return buffer;
    }

    public System.Xml.XmlWriter GetWriter() {
        return writer;
    }

    public int GetIndex() {
        return index;
    }

    public void SetIndex(int value) {
        index = value;
    }

    public string GetIdentifier() {
        // The identifier is a fixed prefix followed by the index, so it changes whenever SetIndex
        // is called.
        return
            StringTable.bvwc(-1060852043)
            + index.ToString()
        ;
    }

    protected int GetLevel() {
        return level;
    }

    public dou GetDocument() {
        DefinitionContext current = awlr();
        while (current.awlr() != null) {
            current = current.awlr();
        }

        // The root must be a dou; otherwise the as-cast yields null.
        return current as dou;
    }

    virtual internal void WriteContent(
        ZipXmlWriter archive) {
        // Children are written before this node's own entry, so the archive receives the deepest
        // parts first.
        foreach (XmlNodeWriter child in awlt()) {
            child.WriteContent(archive);
        }

        archive.AddEntry(
            __n846a872255b46bd0c602f81d(),
            GetStream()
        );

        __n40557a97f5849e25b3cd6db8(archive);
    }
}
