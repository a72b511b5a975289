/*
 * Holds one fixed-length block of bytes for a row index. The bytes are either given directly or
 * read lazily from a stream on the first GetBuffer call. ResetZero and ResetMax replace the
 * contents with all 0x00 or all 0xFF bytes and mark the block filled. ReleaseBuffer drops the
 * bytes, so the next GetBuffer allocates, and loads if it can, again.
 */
using System;
using System.Diagnostics;
using System.IO;
internal sealed class RecordBuffer : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static int MiniSectorSize = 64;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool filled;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int length;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CfbSectorType owner;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] buffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int rowIndex = -1;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncRoot = new object();
    public RecordBuffer(int length, Stream stream)
    {
        this.length = length;
        this.stream = stream;
    }
    public RecordBuffer(int length, byte[] buffer)
    {
        this.length = length;
        this.buffer = buffer;
        this.stream = null;
    }
    public RecordBuffer(int length)
    {
        this.length = length;
        this.buffer = null;
        this.stream = null;
    }
    public bool IsFilled()
    {
        return this.filled;
    }
    public void SetFilled(bool value)
    {
        this.filled = value;
    }
    public bool CanLoad()
    {
        // Loading needs three things: a stream, a block length other than MiniSectorSize, and a
        // start offset (length + rowIndex * length) that lies inside the stream. With length 512
        // and rowIndex 2 the block starts at 1536, which must be below the stream length.
        return this.stream != null && this.length != RecordBuffer.MiniSectorSize && this.rowIndex * this.length + this.length < this.stream.Length;
    }
    internal CfbSectorType GetOwner()
    {
        return this.owner;
    }
    internal void SetOwner(CfbSectorType value)
    {
        this.owner = value;
    }
    public int GetRowIndex()
    {
        return this.rowIndex;
    }
    public void SetRowIndex(int value)
    {
        this.rowIndex = value;
    }
    public int GetLength()
    {
        return this.length;
    }
    public byte[] GetBuffer()
    {
        if (this.buffer == null)
        {
            this.buffer = new byte[this.length];
            if (this.CanLoad())
            {
                // The first length bytes of the stream are skipped, so the initial row -1 maps to
                // offset 0 and row 0 maps to offset length. If the block cannot be loaded, or Read
                // returns fewer bytes, the rest of the fresh buffer stays zero.
                this.stream.Seek(this.length + (long)this.rowIndex * (long)this.length, SeekOrigin.Begin);
                this.stream.Read(this.buffer, 0, this.length);
            }
        }
        return this.buffer;
    }
    public void ResetZero()
    {
        this.buffer = new byte[this.length];
        this.filled = true;
    }
    public void ResetMax()
    {
        this.buffer = new byte[this.length];
        for (int i = 0; i < this.length; i++)
        {
            this.buffer[i] = byte.MaxValue;
        }
        this.filled = true;
    }
    internal void ReleaseBuffer()
    {
        this.buffer = null;
    }
    void IDisposable.Dispose()
    {
        try
        {
            if (!this.disposed)
            {
                object obj = this.syncRoot;
                lock (obj)
                {
                    this.buffer = null;
                    this.filled = false;
                    // -2 marks a disposed block, distinct from the initial -1.
                    this.rowIndex = -2;
                    this.length = 0;
                }
            }
        }
        finally
        {
            // Set in finally, so a second Dispose call does nothing even if clearing threw.
            this.disposed = true;
        }
    }
}
