using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Collections;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;
internal sealed class ZlibDecompressStream : System.IO.Stream {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long
    position;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Stream
    baseStream;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool
    disposed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte[]
    checksum;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.Compression.DeflateStream
    deflateStream;
    public ZlibDecompressStream(System.IO.Stream
    stream) {
        this.baseStream = stream;
        var methodByte = this.baseStream.ReadByte();
        var flagsByte = this.baseStream.ReadByte();
        // When the stream holds fewer than two bytes no deflate stream is created, so every later
        // Read throws ObjectDisposedException instead of returning an empty result.
        if (methodByte == -1 || flagsByte == -1) {return;}
        // The low four bits of the first header byte are the compression method, and only 8
        // (deflate) is accepted; for example 0x78 passes because 0x78 & 0xF is 8.
        if ((methodByte & 0xf) != 8) {throw new System.Exception(ResourceStrings.ResolveString(1898420999) + methodByte);}
        // Bit 5 of the flags byte marks a preset dictionary id; its four bytes are read and
        // dropped so the deflate stream starts at the compressed data.
        if ((flagsByte & 32) != 0) {
            var dictionaryId = new
            byte[4];
            for (var i = 0; i < 4; i++) {
                dictionaryId[i] = (byte)this.baseStream.ReadByte();
            }
        }
        // The last argument leaves the base stream open when the deflate stream is disposed, since
        // the checksum is still read from it afterwards.
        this.deflateStream = new System.IO.Compression.DeflateStream(this.baseStream, System.IO.Compression.CompressionMode.Decompress, true);
    }
    public override bool CanRead {
        get {
            return true;
        }
    }
    public override bool CanSeek {
        get {
            return false;
        }
    }
    public override bool CanWrite {
        get {
            return false;
        }
    }
    public override long Length {
        get {
            throw new System.NotSupportedException();
        }
    }
    public override long Position {
        get {
            return this.position;
        }
        set {
            throw new System.NotSupportedException();
        }
    }
    public override void Flush() {this.deflateStream?.Flush();}
    public override int ReadByte() {return base.ReadByte();}
    /// <summary>
    /// Read returns 0 once the deflate data ends; at that first end the four bytes after it are
    /// pulled from the base stream, so the trailing checksum is consumed exactly once and the base
    /// stream is left just past this zlib block.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count) {
        if (this.deflateStream == null) {throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898421074));}
        var read = this.deflateStream.Read(buffer, offset, count);
        if (read < 1 && this.checksum == null) {
            this.checksum = new byte[4];
            for (var i = 0; i < 4; i++) {
                this.checksum[i] = (byte)this.baseStream.ReadByte();
            }
        }
        this.position += read;
        return read;
    }
    /// <summary>
    /// Only forward moves are possible: an absolute target is turned into a distance from the
    /// current position, and the gap is read and thrown away one byte at a time. A backward or
    /// end-relative seek throws NotSupportedException.
    /// </summary>
    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        if (System.IO.SeekOrigin.Begin == origin)
        {
            origin = System.IO.SeekOrigin.Current;
            offset -= this.position;
        }
        if (System.IO.SeekOrigin.Current == origin && offset >= 0L) {
            for (long i = 0; i < offset; i += 1L)
            {this.ReadByte();}
            return this.position; }
        throw new System.NotSupportedException(ResourceStrings.ResolveString(1898421117));
    }
    public override void SetLength(long value) {
        throw new System.NotSupportedException();
    }
    public override void Write(byte[] buffer, int offset, int count) {
        throw new System.NotSupportedException();
    }
    /// <summary>
    /// The checksum read is repeated here so a reader that stops before the end still leaves the
    /// base stream past the trailer, provided the deflate stream has already run to its end.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (this.disposed) {return;}
        if (disposing && this.deflateStream != null) {
            this.deflateStream.Dispose();
            this.deflateStream = null;
            if (this.checksum == null) {
                this.checksum = new byte[4];
                for (var i = 0; i < 4; i++) {
                    this.checksum[i] = (byte)this.baseStream.ReadByte();
                }
            }
        }
        base.Dispose(disposing);
        this.disposed = true;
    }
}
