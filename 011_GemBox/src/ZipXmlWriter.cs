/// <summary>
/// Writes XML parts straight into zip entries. Every XmlWriter call goes to the writer of the
/// current entry, so StartEntry must come first or those calls fail on null.
/// </summary>
internal sealed class ZipXmlWriter : System.Xml.XmlWriter {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected System.Xml.XmlWriter xmlWriter;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected System.Xml.XmlWriterSettings settings;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected System.IO.Compression.ZipArchive archive;
    public ZipXmlWriter() {
        // CloseOutput makes closing an entry's writer also close that entry's stream, so the next
        // entry can be created.
        settings = new System.Xml.XmlWriterSettings(){CloseOutput = true};
    }
    protected override void Dispose(bool disposing) {
        if (disposing) {
            Close();
        }
        base.Dispose(disposing);
    }
    public void OpenArchive(System.IO.Stream stream) {
        if (archive != null || xmlWriter != null) {
            Close();
        }
        // The last argument is leaveOpen = true, so disposing the archive leaves the caller's
        // stream open.
        archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true);
    }
    /// <summary>
    /// Closes the current entry first, so its data is written before the archive is disposed.
    /// </summary>
    public override void Close() {
        if (xmlWriter != null) {
            xmlWriter.Close();
            xmlWriter = null;
        }
        if (archive != null) {
            archive.Dispose();
            archive = null;
        }
    }
    private void OpenEntry(string entryName, System.IO.Stream content) {
        // A create-mode archive allows only one open entry at a time, so the previous writer is
        // closed before the next entry is created.
        if (xmlWriter != null) {
            xmlWriter.Close();
            xmlWriter = null;
        }
        entryName = entryName.Replace('\\', '/');
        if (content == null) {
            // Entries are stored without compression.
            xmlWriter = System.Xml.XmlWriter.Create(archive.CreateEntry(entryName, System.IO.Compression.CompressionLevel.NoCompression).Open(), settings);
            return;
        }
        // Copies the given stream into the entry, leaving no XML writer open afterwards.
        using (System.IO.Stream entryStream = archive.CreateEntry(entryName, System.IO.Compression.CompressionLevel.NoCompression).Open()) {
            content.CopyTo(entryStream);
        }
    }
    public void StartEntry(string entryName) {
        OpenEntry(entryName, null);
    }
    protected System.Xml.XmlWriter GetWriter() {
        return xmlWriter;
    }
    public void AddEntry(string entryName, System.IO.Stream content) {
        OpenEntry(entryName, content);
    }
    public override void WriteStartElement(string prefix, string localName, string ns) {
        GetWriter().WriteStartElement(prefix, localName, ns);
    }
    public override void WriteEndElement() {
        GetWriter().WriteEndElement();
    }
    public override void WriteStartAttribute(string prefix, string localName, string ns) {
        GetWriter().WriteStartAttribute(prefix, localName, ns);
    }
    public void WriteAttribute(string prefix, string localName, string ns, string value) {
        GetWriter().WriteAttributeString(prefix, localName, ns, value);
    }
    public override void WriteEndAttribute() {
        GetWriter().WriteEndAttribute();
    }
    public override void WriteString(string text) {
        GetWriter().WriteString(text);
    }
    public override void WriteFullEndElement() {
        GetWriter().WriteFullEndElement();
    }
    public override void WriteCData(string text) {
        GetWriter().WriteCData(text);
    }
    public override void WriteComment(string text) {
        GetWriter().WriteComment(text);
    }
    public override void WriteProcessingInstruction(string name, string text) {
        GetWriter().WriteProcessingInstruction(name, text);
    }
    public override void WriteEntityRef(string name) {
        GetWriter().WriteEntityRef(name);
    }
    public override void WriteCharEntity(char ch) {
        GetWriter().WriteCharEntity(ch);
    }
    public override void WriteWhitespace(string ws) {
        GetWriter().WriteWhitespace(ws);
    }
    public override void WriteSurrogateCharEntity(char lowChar, char highChar) {
        GetWriter().WriteSurrogateCharEntity(lowChar, highChar);
    }
    public override void WriteChars(char[] buffer, int index, int count) {
        GetWriter().WriteChars(buffer, index, count);
    }
    public override void WriteRaw(char[] buffer, int index, int count) {
        GetWriter().WriteRaw(buffer, index, count);
    }
    public override void WriteRaw(string data) {
        GetWriter().WriteRaw(data);
    }
    public override void WriteBase64(byte[] buffer, int index, int count) {
        GetWriter().WriteBase64(buffer, index, count);
    }
    /// <summary>
    /// Reports Closed when no entry is open, instead of throwing.
    /// </summary>
    public override System.Xml.WriteState WriteState {
        get {
            System.Xml.XmlWriter writer = GetWriter();
            return writer != null ? writer.WriteState : System.Xml.WriteState.Closed;
        }
    }
    public override void Flush() {
        GetWriter().Flush();
    }
    public override string LookupPrefix(string ns) {
        return GetWriter().LookupPrefix(ns);
    }
    public override void WriteDocType(string name, string pubid, string sysid, string subset) {
        throw new System.NotSupportedException();
    }
    public override void WriteEndDocument() {
        GetWriter().WriteEndDocument();
    }
    public override void WriteStartDocument(bool standalone) {
        GetWriter().WriteStartDocument(standalone);
    }
    public override void WriteStartDocument() {
        GetWriter().WriteStartDocument();
    }
}
