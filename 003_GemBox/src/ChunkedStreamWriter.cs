/*
 * Writes data to a wrapped stream and counts the bytes against the inherited compressionLevel
 * limit, so GetMaxOutputSize reports the room left, and that room can go negative. Process can
 * frame a buffer with a 6-byte header that carries a 16-bit running counter and with a 2-byte
 * trailer. ProcessBlock writes raw bytes and tracks where the current chunk starts and how long it
 * is. Reset appends two bytes, and SetParameters lets a callback write to the stream and adds the
 * size that callback reports. bytesWritten and chunkLength accumulate across all of these calls,
 * so their order decides every later offset.
 */
using System.IO;

#pragma warning disable

internal sealed class ChunkedStreamWriter : StreamCodec
{
    public ChunkedStreamWriter(Stream stream, int capacity) : base(capacity)
    {
        this.stream = stream;
        this.InitializeMarkers();
    }

    // Properties
    public static int DefaultChunkSize = 1024;

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetMaxOutputSize()
    {
        // Room left under the limit; for example, a limit of 100 with 120 bytes written gives -20.
        return (this.compressionLevel - this.bytesWritten);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetDictionarySize()
    {
        // Effectively the smaller of bytesWritten and the limit: with a limit of 100, 40 written
        // gives 40 and 120 written gives 100.
        if (this.GetMaxOutputSize() >= 0)
        {
            return this.bytesWritten;
        }

        return this.compressionLevel;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int __n064aeac9bb542ffa65a89248()
    {
        return this.chunkOffset;
    }

    private Stream stream;
    internal int bytesWritten;
    internal byte[] chunkHeader;
    internal byte[] chunkTrailer;
    internal int chunkCounter;
    private int chunkOffset;
    private int chunkLength;

    // Methods
    public override int Process(
        byte[] buffer, int length, bool skip, bool writeHeader, bool writeTrailer)
    {
        // Counts the framing bytes too: length 10 with both header and trailer gives 18.
        int written = (length + ((writeHeader) ? 6 : 0) + ((writeTrailer) ? 2 : 0));

        if (skip == false)
        {
            // The clamp changes only the returned count and the totals; the buffer write below
            // still uses length.
            if (this.GetMaxOutputSize() < written)
            {
                written = this.GetMaxOutputSize();
            }

            if (written > 0)
            {
                if (writeHeader)
                {
                    // The counter is stored high byte first in header bytes 4 and 5, the slots
                    // InitializeMarkers leaves open.
                    this.chunkHeader[4] = (byte)(this.chunkCounter >> 8);
                    this.chunkHeader[5] = (byte)(this.chunkCounter);
                    this.stream.Write(this.chunkHeader, 0, 6);
                    this.chunkCounter++;

                    // Wraps to 0 after 65535, so the counter always fits in the two header bytes.
                    if (this.chunkCounter > 65535)
                    {
                        this.chunkCounter = 0;
                    }
                }

                this.stream.Write(buffer, 0, length);
                this.bytesWritten += written;

                if (writeTrailer)
                {
                    this.stream.Write(this.chunkTrailer, 0, 2);
                }

                this.chunkLength += written;
            }
        }

        // When skip is true nothing is written or counted, but the unclamped size is still
        // returned.
        return written;
    }

    public override int ProcessBlock(
        byte[] buffer, int length, bool skip, bool newChunk, int overlap)
    {
        int written = length;

        if (skip == false)
        {
            if (this.GetMaxOutputSize() < written)
            {
                // Clamped to the remaining room and never below zero, so once the limit is passed
                // this writes nothing.
                written = this.GetMaxOutputSize() < 0 ? 0 : this.GetMaxOutputSize();
            }

            if (length > 0)
            {
                this.stream.Write(buffer, 0, written);
            }

            this.bytesWritten += written;

            if (newChunk)
            {
                // A new chunk moves the offset past the previous chunk plus the overlap. With
                // chunkLength 50, overlap 2 and 30 written, the offset grows by 52 and the new
                // chunkLength is 28.
                this.chunkOffset += (chunkLength + overlap);
                this.chunkLength = written - overlap;
            }
            else
            {
                this.chunkLength += written;
            }
        }

        return written;
    }

    public override void Reset()
    {
        this.stream.WriteByte((byte)FormatLexer.ccaz(-39, 8));
        this.stream.WriteByte(217);
        this.bytesWritten += 2;
    }

    public override void SetParameters(RenderCallback callback)
    {
        // The callback's reported size is added to both bytesWritten and chunkLength, and the
        // header counter restarts at 0.
        this.bytesWritten += callback.__n26e0686709147e6a6e79b197();
        callback.__n43bf1464c332791cceeae305(this.stream);
        this.chunkCounter = 0;
        this.chunkLength += callback.__n26e0686709147e6a6e79b197();
    }

    private void InitializeMarkers()
    {
        // Header bytes 4 and 5 stay 0 here; Process fills them for each chunk.
        this.chunkHeader = new byte[6];
        this.chunkHeader[0] = 255;
        this.chunkHeader[1] = (byte)FormatLexer.ccay(-111L);
        this.chunkHeader[2] = 0;
        this.chunkHeader[3] = 4;
        this.chunkTrailer = new byte[2];
        this.chunkTrailer[0] = 255;
        this.chunkTrailer[1] = (byte)FormatLexer.ccay(-110L);
    }
}
