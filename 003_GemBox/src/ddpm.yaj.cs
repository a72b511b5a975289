using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.IO.MemoryMappedFiles;
using System.Buffers;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

internal static class StreamExtensions5
{
    #region EnsureReadBytes

    #region Stream

    /// <summary>
    /// Keeps reading until at least toTry bytes have arrived or the stream ends, since one Read may
    /// return fewer bytes than asked. On early end it either throws or returns the short count.
    /// </summary>
    public static int ReadFully(this Stream stream, byte[] buffer, int offset, int count, int toTry, bool throwDispose)
    {
        int totalRead = 0;
        while (totalRead < toTry) {
            int read = stream.Read(buffer, offset + totalRead, count - totalRead);
            if (read == 0) {
                if (throwDispose)
                    throw new EndOfStreamException();
                break;
            }
            totalRead += read;
        }
        return totalRead;
    }

    #endregion

    #endregion

    #region ReadAllBufferWithPool

    /// <summary>
    /// Reads the rest of the stream into one buffer. When poolOutputBuffer is set, the returned
    /// array is rented and the caller must return it to the same pool.
    /// </summary>
    public static ArraySegment<byte> ReadPooled(this Stream input, ArrayPool<byte> pool, bool poolOutputBuffer, int bufferSize)
    {
        // Must provide an array pool when using a rented buffer, otherwise we can't return it
        if (poolOutputBuffer && pool == null)
            throw new InvalidOperationException();

        // Optimize for seekable streams, all of the content can be read into a single buffer
        if (input.CanSeek) {
            // Throws OverflowException when more than int.MaxValue bytes remain.
            int length = Convert.ToInt32(input.Length - input.Position);
            // A rented array may be longer than requested, so only the segment count marks the
            // valid data.
            byte[] destinationArray = poolOutputBuffer ? pool.Rent(length) : new byte[length];
            return new ArraySegment<byte>(destinationArray, 0, input.ReadFully(destinationArray, 0, length, length, true));
        }

        // when using an array pool, reading in a loop and copying the buffers at the end back-to-back
        // will be faster than using MemoryStream due to reduced allocations of large arrays
        if (pool == null)
            pool = ArrayPool<byte>.Shared;

        int bufferSize2 = bufferSize;
        int num = 0;
        int num2 = bufferSize2;
        var arrayFromPool = pool.Rent(bufferSize);
        int num3;
        // A full read means more data may follow. The buffer then doubles and the old contents are
        // copied over, so with a 4096 start the reads fill 4096, then the next 4096 of an 8192
        // array, and so on.
        while ((num3 = input.ReadFully(arrayFromPool, num, num2, num2, false)) == num2) {
            // We need to resize the array
            num = bufferSize2;
            bufferSize2 *= 2;
            var arrayFromPool2 = pool.Rent(bufferSize2);
            Buffer.BlockCopy(arrayFromPool, 0, arrayFromPool2, 0, num);
            pool.Return(arrayFromPool);
            arrayFromPool = arrayFromPool2;
            num2 = num;
        }
        int num4 = num + num3;
        if (poolOutputBuffer)
            return new ArraySegment<byte>(arrayFromPool, 0, num4);

        // Sized to the final capacity rather than num4, so the array has spare length past the
        // segment count.
        byte[] array2 = new byte[bufferSize2];
        Buffer.BlockCopy(arrayFromPool, 0, array2, 0, num4);
        pool.Return(arrayFromPool);
        return new ArraySegment<byte>(array2, 0, num4);
    }

    #endregion

    #region ToReadBufferSeg

    public static byte[] ToByteArray(this Stream input)
    {
        // Optimize for MemoryStream
        var memoryStream = input as MemoryStream;
        if (memoryStream != null)
            return memoryStream.ToArray();

        // Optimize for seekable streams
        if (input.CanSeek) {
            // Sized from the full Length, and the position is rewound, so the whole stream is
            // returned whatever the current position was.
            byte[] data = new byte[input.Length];

            if (input.Position != 0)
                input.Position = 0;
            
            StreamHelper2.bgjt(input, data);
            return data;
        }

        using (memoryStream = new MemoryStream()) {
            StreamCopier.abqr(input, memoryStream);
            return memoryStream.ToArray();
        }
    }

    public static ArraySegment<byte> ToArraySegment(this Stream input)
    {
        // Optimize for MemoryStream and wrapped streams
        if (input is MemoryStream memoryStream)
            return euk.ayca(memoryStream);
        if (input is eqm wrappedStream)
            return wrappedStream.axbx().ToArraySegment();

        return new ArraySegment<byte>(input.ToByteArray());
    }

    #endregion

    #region ToReadBufferArray

    /// <summary>
    /// Converts stream into a byte array.
    /// </summary>
    /// <param name="input">Input stream.</param>
    /// <returns>Byte array.</returns>
    public static byte[] ReadAllBytesAndClose(this Stream input)
    {
        // The stream is disposed even when reading throws.
        using (input)
            return input.ToByteArray();
    }

    /// <summary>
    /// Converts MemoryStream into byte array without copy, it's dangerous.
    /// </summary>
    /// <param name="input">Input memory stream.</param>
    /// <returns>Byte array.</returns>
    public static byte[] GetBufferOrArray(this Stream input)
    {
        var memoryStream = input as MemoryStream;
        if (memoryStream != null) {
            byte[] buffer;
            try {
                buffer = memoryStream.GetBuffer();
                // GetBuffer can be larger than the written length; it is only handed out when the
                // sizes match, otherwise a trimmed copy is made. A returned buffer is shared with
                // the stream, so writes to either are seen by both.
                return buffer.Length == memoryStream.Length ? buffer : memoryStream.ToArray();
            } catch (UnauthorizedAccessException) {
                return memoryStream.ToArray();
            }
        }
        return input.ToByteArray();
    }

    #endregion

    #region StreamMatch

    /// <summary>
    /// Searches from the current position, forward or backward to match the regex direction, within
    /// about position bytes. num2 receives the absolute stream offset of the match, or -1 when
    /// nothing matched.
    /// </summary>
    public static Match FindMatch(this Stream stream, Regex regex, int num, long position, int bufferSize, out long num2)
    {
        long position2 = stream.Position;
        var buffer = new char[bufferSize];

        // Each byte becomes one char, so offsets in the text equal byte offsets.
        if (regex.RightToLeft) {

            Match match = stream.MatchBackward(regex, num, position, buffer, out long searchedBytes);
            num2 = match.Success ? (position2 - searchedBytes) : -1;
            return match;
        } else {

            Match match = stream.MatchForward(regex, num, position, buffer, out long searchedBytes);
            num2 = match.Success ? (position2 + searchedBytes) : -1;
            return match;
        }
    }

    /// <summary>
    /// Scans forward one buffer at a time. Each following window keeps the last maxBacktrack-1
    /// chars, so a match of up to maxBacktrack chars that crosses a window edge is still found.
    /// </summary>
    private static Match MatchForward(this Stream stream, Regex regex, int maxBacktrack, long maxSearch, char[] buffer, out long position)
    {
        Match result = Match.Empty;
        position = 0;
        do {
            int num = 0;
            if (position > 0) {
                num = maxBacktrack - 1;
                // BlockCopy counts bytes, and a char is two bytes wide, hence the factor 2.
                Buffer.BlockCopy(buffer, (buffer.Length - num) * 2, buffer, 0, num * 2);
                // Rewinds the running offset by the carried-over chars so the match index still
                // maps to the stream offset.
                position -= num;
            }
            int num2;
            while (num < buffer.Length && (num2 = stream.ReadByte()) >= 0) {
                buffer[num++] = (char)num2;
            }
            result = regex.Match(new string(buffer, 0, num));
            if (result.Success) {
                position += result.Index;
                break;
            }
            // A window that was not filled means the stream has ended; there is nothing more to
            // read.
            if (num < buffer.Length)
                break;
            position += buffer.Length;
        } while (position < maxSearch);
        return result;
    }

    /// <summary>
    /// Mirror of MatchForward. It seeks back one window before the current position and reads
    /// toward it. The carried-over chars sit at the end of the buffer, and the returned distance
    /// counts back from the start position.
    /// </summary>
    private static Match MatchBackward(this Stream stream, Regex regex, int maxBacktrack, long maxSearch, char[] buffer, out long position)
    {
        Match result = Match.Empty;
        // Seek returns the new position, so init is the number of bytes actually stepped back.
        // Near the stream start this is fewer than a full buffer.
        long init = stream.Position - stream.Seek(-Math.Min(stream.Position, buffer.Length), SeekOrigin.Current); 
        position = 0;
        int num;
        do {
            num = 0;
            if (position > 0) {
                num = maxBacktrack - 1;
                int max = buffer.Length - num;
                int maxCopy = max * 2;
                Buffer.BlockCopy(buffer, 0, buffer, maxCopy, num * 2);
                position -= num;
                init = stream.Position - init - stream.Seek(-Math.Min(stream.Position, init + max), SeekOrigin.Current);
            }
            int top = buffer.Length - num;
            // When fewer bytes than a window lie behind the position, the window is filled only
            // from min onward.
            int min = top - (int)init;
            for (int i = min; i < top; i++) {
                int read = stream.ReadByte();
                buffer[i] = (char)read;
            }
            result = regex.Match(new string(buffer, min, buffer.Length - min));
            if (result.Success) {
                position += buffer.Length - (min + result.Index);
                break;
            }
            // A partial window means the stream start was reached.
            if (min > 0)
                break;
            position += buffer.Length;
        } while (position < maxSearch);
        return result;
    }

    #endregion

    #region CopyStreamMax

    /// <summary>
    /// One buffer per thread, so concurrent copies on different threads never share it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [ThreadStatic]
    private static cch<byte> sharedBuffer;

    internal static cch<byte> GetSharedBuffer()
    {
        if (sharedBuffer == null)
            sharedBuffer = new cch<byte>(512 * 160);
        return sharedBuffer;
    }

    /// <summary>
    /// Picks a read size of at most 80 KiB, shrunk to the bytes left in a seekable stream. It
    /// returns 1 at or past the end so the rental is never zero-sized.
    /// </summary>
    internal static int GetBufferSize(this Stream stream)
    {
        int num = 512 * 160;

        if (stream.CanSeek) {
            long num2 = stream.Length;
            long position = stream.Position;
            if (num2 <= position) {
                num = 1;
            } else {
                long num3 = num2 - position;
                if (num3 > 0)
                    num = (int)Math.Min((long)num, num3);
            }
        }
        return num;
    }

    /// <summary>
    /// Reads from stream and writes to other stream for at most maximum length and returns true is maximum length is not exceeded.
    /// </summary>
    /// <param name="srcStream">Source stream.</param>
    /// <param name="dstStream">Target stream.</param>
    /// <param name="maxLength">Maximum length to copy.</param>
    /// <returns>True if maximum length is not exceeded.</returns>
    public static bool CopyPartTo(this Stream srcStream, Stream dstStream, int maxLength)
    {
        var arrayPool = GetSharedBuffer();
        byte[] arrayFromPool = arrayPool.afpp(Math.Min(maxLength, GetBufferSize(srcStream)));
        int num;
        // Reads are capped at the remaining allowance, so no more than maxLength bytes are
        // written.
        while ((num = srcStream.Read(arrayFromPool, 0, Math.Min(maxLength, arrayFromPool.Length))) != 0 && maxLength > 0) {
            dstStream.Write(arrayFromPool, 0, num);
            maxLength -= num;
        }
        arrayPool.afpq(arrayFromPool);
        // True only when the source ran out with allowance left. A stream exactly maxLength long
        // returns false.
        return maxLength > 0 && num == 0;
    }

    #endregion

    #region CopyStream

    /// <summary>
    /// Converts arbitrary stream to memory stream, if not already.
    /// </summary>
    /// <param name="stream">Output stream.</param>
    /// <param name="canWrite">Must it be writable.</param>
    /// <returns>Input memory stream or newly created one.</returns>
    public static MemoryStream AsMemoryStream(this Stream stream, bool canWrite)
    {
        var memoryStream = stream as MemoryStream;
        // A MemoryStream with the wrong writability is copied rather than returned as is.
        if (memoryStream == null || memoryStream.CanWrite != canWrite)
            return stream.CopyToMemoryStream(canWrite);
        return memoryStream;
    }

    /// <summary>
    /// Converts arbitrary stream to memory stream.
    /// </summary>
    /// <param name="stream">Output stream.</param>
    /// <param name="canWrite">Must it be writable.</param>
    /// <returns>Newly created memory stream.</returns>
    public static MemoryStream CopyToMemoryStream(this Stream stream, bool canWrite)
    {
        var memoryStream = new MemoryStream();
        stream.CopyTo(memoryStream);
        memoryStream.Position = 0;
        if (!canWrite)
            memoryStream = new MemoryStream(memoryStream.ToArray(), canWrite);
        return memoryStream;
    }


    /// <summary>
    /// Converts stream to proper stream when missing CanSeek, CanRead, CanWrite or CanTimeout properties.
    /// </summary>
    /// <param name="stream">Input stream.</param>
    /// <returns>Proper seekable stream.</returns>
    public static Stream MakeSeekable(this Stream stream)
    {
        // Picks a wrapper by which of read and write the stream supports. Neither means the stream
        // is closed.
        if (stream.CanSeek) {
            return stream;
        } else if (stream.CanRead && !stream.CanWrite) {
            return new BufferedReadStream(stream);
        } else if (!stream.CanRead && stream.CanWrite) {
            return new CachingStream(stream);
        } else if (stream.CanRead && stream.CanWrite) {
            return new hno(stream);
        } else {
            throw new ObjectDisposedException("Stream is closed");
        }
    }

    #endregion

    #region GetBuffer

    public static bool TryGetBufferSegment(this Stream input, out ArraySegment<byte> buffer)
    {
        if (!(input is MemoryStream stream)) {
            buffer = default(ArraySegment<byte>);
            return false;
        }
        return stream.TryGetBuffer(out buffer);
    }

    #endregion

    #region EnsureWriteStream

    /// <summary>
    /// Ensure stream is or returns valid writable seekable stream.
    /// </summary>
    /// <param name="stream">Input stream.</param>
    /// <returns>Valid writable seekable stream.</returns>
    public static Stream EmptyForWrite(this Stream stream)
    {
        // Check if stream is still open and valid.
        if (stream == null || !stream.CanWrite)
            return new MemoryStream();
        // Ensure stream position is at the beginning and stream is not too long.
        if (stream.CanSeek && stream.Length != 0) {
            stream.Position = 0;
            stream.SetLength(0);
        }
        return stream;
    }

    #endregion

    #region StreamPosition

    /// <summary>
    /// Restores the saved position on Dispose, so the position comes back even when the using block
    /// exits through an exception.
    /// </summary>
    internal readonly struct StreamPositionScope : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Stream stream;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly long position;

        internal StreamPositionScope(Stream stream, long position)
        {
            this.stream = stream;
            this.position = position;
        }

        public void Dispose()
        {
            this.stream.Position = this.position;
        }
    }

    /// <summary>
    /// Temporarily sets the position setting and restores the position when the method returns.
    /// </summary>
    /// <param name="stream">Source stream.</param>
    /// <param name="position">Source position.</param>
    public static StreamPositionScope PreservePosition(this Stream stream, long position)
    {
        // The scope keeps the position from before the jump, not the target position.
        long oldPosition = stream.Position;
        stream.Position = position;
        return new StreamPositionScope(stream, oldPosition);
    }

    #endregion
}
