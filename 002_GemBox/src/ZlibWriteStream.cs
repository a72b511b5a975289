/*
 * Write-only stream that produces zlib-format data. The constructor writes the two-byte header,
 * Write feeds bytes to a DeflateStream while keeping a running Adler-32 of the uncompressed input,
 * and Dispose finishes the deflate data and appends that checksum. The wrapped stream is disposed
 * as well unless leaveOpen was set, and reading, seeking and length changes throw
 * NotSupportedException.
 */
using System.Runtime.InteropServices;
using System.IO.Compression;
using System;
using System.IO;

sealed class ZlibWriteStream : Stream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly Stream _stream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly bool _leaveOpen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly DeflateStream _deflate;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    bool _disposed;

    /// <summary>
    /// Adler-32 is defined to start from 1.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    uint _checksum = 1;

    public ZlibWriteStream(Stream a, System.IO.Compression.CompressionLevel b, bool c = false)
    {
        if (a == null)
        {
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898441738));
        }
        if (a.CanWrite == false)
        {
            throw new ArgumentException(ResourceStrings.ResolveString(1898441789), ResourceStrings.ResolveString(1898441812));
        }

        _stream = a;
        _leaveOpen = c;

        // Writing deflate zlib stream header.
        byte flags = 1;
        // The flag byte is raised until the header, read as a big-endian 16-bit number, is a
        // multiple of 31. Here 0x78 × 256 is 30720, and 30721 = 31 × 991, so r is 0 and flags
        // stays 1.
        int r = ((30 << 10) + flags) % 31;
        if (r != 0)
        {
            flags += (byte)(31 - r);
        }
        // 0x78 selects deflate with a 32 KB window.
        a.WriteByte(0x78);
        a.WriteByte(flags);

        // Writing deflate data.
        _deflate = new DeflateStream(a, b, true);
    }

    public override bool CanRead
    {
        get
        {
            return false;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return _stream.CanWrite;
        }
    }

    public override long Length
    {
        get
        {
            return _stream.Length;
        }
    }

    public override long Position
    {
        get
        {
            return _stream.Position;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Flush does nothing, so compressed bytes reach the wrapped stream only when the deflater
    /// emits them or on Dispose.
    /// </summary>
    public override void Flush()
    {
    }

    public override int Read(byte[] a, int b, int c)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long a, SeekOrigin b)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long a)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The checksum covers the caller's uncompressed bytes, not the compressed output, and is
    /// updated only after deflate has accepted them.
    /// </summary>
    public override void Write(byte[] a, int b, int c)
    {
        // Encoding using deflate.
        _deflate.Write(a, b, c);

        // Updating adler32 checksum.
        _checksum = Adler32.Compute(_checksum, MemoryMarshal.CreateReadOnlySpan(ref MemoryMarshal.GetArrayDataReference(a), a.Length).Slice(b, c));
    }

    protected override void Dispose(bool a)
    {
        // Repeat disposal returns early, so the trailer is written only once.
        if (_disposed == true)
        {
            return;
        }

        // Deflate is disposed first so its final block precedes the checksum. It was created with
        // leaveOpen, so the wrapped stream stays writable for the trailer.
        if (a == true)
        {
            // Ensure deflate is stopped.
            _deflate.Dispose();

            // Writing adler32 data in a big-endian format.
            try
            {
                // Shifting by 24, 16, 8 and 0 writes the most significant byte first.
                _stream.WriteByte((byte)(_checksum >> 24));

                _stream.WriteByte((byte)(_checksum >> 16));

                _stream.WriteByte((byte)(_checksum >> 8));

                _stream.WriteByte((byte)_checksum);
            }
            catch (Exception)
            {
                // Swallow exceptions since original stream might have been closed.
            }

            if (_leaveOpen == false)
            {
                _stream.Dispose();
            }
        }

        // The flag is set even when a is false, and in that case no trailer is written.
        _disposed = true;
        base.Dispose(a);
    }
}
