/*
 * Collects bytes written to a document entry. Up to 4096 bytes stay in a MemoryStream buffer; once
 * the buffer grows past that, everything moves into a new SectorChain, whose stream receives all
 * later writes. The write overrides take the data instead of the base MemoryStream. Close commits
 * the data: a still-buffered stream replaces the entry's content in one step, while a chain-backed
 * one closes the chain stream and stores the byte count and start sector in the entry's
 * DocumentProperty. After Close, every write throws IOException.
 */
using System.IO;
using External.NPOI.POIFS.FileSystem;

internal sealed class DocumentStream3 : MemoryStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int size;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool closed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private OleDocumentEntry documentEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DocumentProperty property;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private SectorChain chain;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stream chainStream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private MemoryStream buffer;

    public DocumentStream3(IIndexedEntry entry)
    {
        buffer = new MemoryStream(4096);

        // Only a DocumentEntryNode is accepted; the entry's existing property is reused, and the
        // entry is reset before writing.
        if (entry is not DocumentEntryNode node)
        {
            throw new IOException(StringTable.GetLabel(-535709597) + entry + StringTable.GetLabel(-535708751));
        }
        
        this.size = 0;
        this.closed = false;

        this.property = (DocumentProperty)node.cnei();
        this.documentEntry = new OleDocumentEntry(node);
        this.documentEntry.Reset();
    }

    public DocumentStream3(IDirectoryEntry dir, string path)
    {
        buffer = new MemoryStream(4096);

        if (dir is not DirectoryNode)
        {
            throw new IOException(StringTable.GetLabel(-535709048) + dir + StringTable.GetLabel(-535709017));
        }

        this.size = 0;
        this.closed = false;
        // Creates a new, empty entry named path inside dir, and all writes go into it.
        IIndexedEntry newEntry = dir.__n315f9c10af6f5bcc53fcda5f(path, new MemoryStream(new byte[0]));
        this.property = (DocumentProperty)((DocumentEntryNode)newEntry).cnei();
        this.documentEntry = new OleDocumentEntry((DocumentEntryNode)newEntry);
    }

    private void EnsureOpen()
    {
        if (this.closed)
        {
            throw new IOException(StringTable.GetLabel(-535708708));
        }
    }

    /// <summary>
    /// Exactly 4096 bytes stay buffered; the switch to the chain happens on the first write that
    /// makes the buffer longer.
    /// </summary>
    private void FlushBufferIfFull()
    {
        if (this.buffer.Length <= 4096)
        {
            return;
        }

        byte[] buf = this.buffer.ToArray();
        // The buffer must be nulled before calling Write, or Write would append the bytes back
        // into it. For example, one 5000-byte write lands in the buffer, then moves to the chain
        // here and leaves size at 5000.
        this.buffer = null;
        this.Write(buf, 0, buf.Length);
    }

    /// <summary>
    /// Writes a byte
    /// </summary>
    public void WriteByte(int b)
    {
        this.EnsureOpen();
        if (this.buffer != null)
        {
            this.buffer.WriteByte((byte)b);
            this.FlushBufferIfFull();
        }
        else
        {
            this.WriteBytes(new byte[] { (byte)b });
        }
    }

    public override void WriteByte(byte value)
    {
        this.WriteByte((int)value);
    }

    /// <summary>
    /// Writes the given bytes
    /// </summary>
    public void WriteBytes(byte[] b)
    {
        this.EnsureOpen();
        if (this.buffer != null)
        {
            this.buffer.Write(b, 0, b.Length);
            this.FlushBufferIfFull();
        }
        else
        { 
            this.Write(b, 0, b.Length);
        }
    }

    public override void Write(byte[] b, int offset, int length)
    {
        this.EnsureOpen();
        if (this.buffer != null)
        {
            // Still buffering in case the data is small
            this.buffer.Write(b, offset, length);
            this.FlushBufferIfFull();
        }
        else
        {
            if (this.chain == null)
            {
                this.chain = new SectorChain((RootStorage)this.documentEntry.GetDirectory());
                this.chainStream = this.chain.OpenWriteStream();
            }

            this.chainStream.Write(b, offset, length);
            // size counts only bytes sent to the chain; Close stores it in the property.
            this.size += length;
        }
    }

    public override void Close()
    {
        if (this.buffer != null)
        {
            // For small data the chain is never created, and the entry's content is replaced with
            // the buffer's bytes.
            this.documentEntry.ReplaceContent(new MemoryStream(this.buffer.ToArray()));
        }
        else
        {
            this.chainStream.Close();
            this.property.azrl(this.size);
            this.property.baty(this.chain.GetStartSector());
        }

        this.closed = true;
    }
}
