/*
 * Reads zlib-wrapped deflate data from a ByteReader whose content may be split into blocks.
 * TryStartBlock sets the byte count of the current block. The first time, it also parses the
 * two-byte zlib header and creates a DeflateStream that reads its input from this stream. Read
 * meters raw bytes by _remaining and, when a block runs out, asks the supplied callback for the
 * next block's size; a size of 0 ends the data. Seek, SetLength, Write, Flush, Length and Position
 * throw NotSupportedException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

internal sealed class ZlibReadStream : Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ByteReader _stream;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _disposed;
    /// <summary>
    /// Bytes still allowed from the current block; ReadHeader and ReadByte also count against it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _remaining;
    /// <summary>
    /// Gives the next block's size once _remaining reaches 0; a return of 0 means no more data.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<int> _dataDescriptorReadNumberMethod;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DeflateStream _deflateStream;

    /// <summary>
    /// Scratch space for the four header bytes skipped when a preset dictionary is flagged; every
    /// instance uses this one array.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly byte[] _headerBuffer;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Func<int> _defaultReadNumberMethod;

    static ZlibReadStream()
    {
        _headerBuffer = new byte[4];
        // The default never supplies another block, so without a callback the data ends with the
        // first block.
        _defaultReadNumberMethod = () => 0;
    }

    public ZlibReadStream(ByteReader compressedStream)
        : this(compressedStream, _defaultReadNumberMethod)
    {
    }

    public ZlibReadStream(ByteReader compressedStream, Func<int> dataDescriptorReadNumberMethod)
    {
        _stream = compressedStream;
        _dataDescriptorReadNumberMethod = dataDescriptorReadNumberMethod;
    }

    public override bool CanRead => _stream.CanRead;

    public override bool CanSeek => false;

    public override bool CanWrite => throw new NotSupportedException();

    public override long Length => throw new NotSupportedException();

    public override long Position
    {
        get => throw new NotSupportedException();
        set => throw new NotSupportedException();
    }

    public DeflateStream GetDeflateStream()
    {
        return _deflateStream;
    }

    private void SetDeflateStream(DeflateStream stream)
    {
        _deflateStream = stream;
    }

    /// <summary>
    /// On a fresh stream, TryStartBlock(100, ...) reads the two header bytes and leaves _remaining
    /// at 98. Later calls only reset the count, because the DeflateStream already exists.
    /// </summary>
    public bool TryStartBlock(int uncompressedSize, bool throwExceptions)
    {
        _remaining = uncompressedSize;

        return GetDeflateStream() != null || ReadHeader(throwExceptions);
    }

    public override void Flush()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Counts against the block but never asks the callback for the next one.
    /// </summary>
    public override int ReadByte()
    {
        --_remaining;

        return _stream.ReadByte();
    }

    /// <summary>
    /// Fetches the next block size first if the current block is used up, and returns 0 at the end
    /// of the data. It then reads up to the block's remainder and keeps crossing into later blocks
    /// until count bytes are gathered or the loop stops. For example, count 10 with 4 left reads 4;
    /// if the callback then gives 20, it reads 6 more, leaves 14 and returns 10.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (_remaining == 0)
        {
            _remaining = _dataDescriptorReadNumberMethod.Invoke();
            if (_remaining == 0)
                return 0;
        }

        var num1 = Math.Min(count, _remaining);
        _remaining -= num1;
        var length1 = _stream.Read(buffer, offset, num1);
        var length2 = _stream.Length;
        var num2 = 0;
        for (offset += length1; _remaining == 0 && length1 < count; offset += num2)
        {
            _remaining = _dataDescriptorReadNumberMethod.Invoke();
            if (_remaining == 0 || offset >= length2 || offset >= count)
                return length1;
            num1 = Math.Min(count - length1, _remaining);
            _remaining -= num1;
            num2 = _stream.Read(buffer, offset, num1);
            if (num2 == 0)
                return length1;
            length1 += num2;
        }

        return length1;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Calls after the first do nothing. Only the DeflateStream is disposed, and only when
    /// disposing is true; the ByteReader is not disposed here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (_disposed == true)
            return;
        if (disposing && GetDeflateStream() != null)
        {
            GetDeflateStream().Dispose();
            SetDeflateStream(null);
        }

        base.Dispose(disposing);
        _disposed = true;
    }

    /// <summary>
    /// Checks the zlib header: the low four bits of the first byte must be 8 (deflate), and its
    /// high four bits, the window size code, must be at most 7. Otherwise it throws or returns
    /// false, depending on throwExceptions. Running out of input returns false without throwing.
    /// </summary>
    private bool ReadHeader(bool throwExceptions)
    {
        var num1 = _stream.ReadByte();
        var num2 = _stream.ReadByte();
        _remaining -= 2;
        if (num1 == -1 || num2 == -1)
            return false;
        if ((num1 & 15) == 8)
        {
            var num3 = (num1 & 240) >> 4;
            if (num3 > 7)
            {
                if (throwExceptions)
                    throw new ParserBaseException($"{ResourceStrings.GetString(-1865255509)}{num3}");

                return false;
            }
        }
        else
        {
            if (throwExceptions)
                throw new ParserBaseException($"{ResourceStrings.GetString(-1865255431)}{num1}");

            return false;
        }

        // Bit 0x20 of the second byte flags a preset dictionary; its four-byte identifier is read
        // and discarded, and a short read returns false.
        if ((num2 & 32) != 0)
        {
            if (_stream.Read(_headerBuffer, 0, 4) != 4)
                return false;
            _remaining -= 4;
        }

        // leaveOpen true keeps this stream open when the DeflateStream is disposed; the
        // DeflateStream pulls its compressed input through this Read.
        SetDeflateStream(new DeflateStream(this, CompressionMode.Decompress, true));
        return true;
    }
}
