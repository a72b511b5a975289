/*
 * Supplies the RunLengthDecode filter: reading wraps the stream in a decoder and writing in an
 * encoder. Data is a series of records, each led by a length byte. A length byte of 0–127 copies
 * the next length + 1 bytes, 129–255 repeats the next byte 257 − length times, and 128 ends the
 * data. The encoder buffers up to 128 bytes and flushes a record whenever the run kind would
 * change; the decoder collects one whole record before expanding it.
 */
using System.IO;

internal sealed class RunLengthFilter : FilterBase
{
    internal RunLengthFilter(DocumentContext filters, int filterIndex)
        : base(filters, filterIndex)
    {
    }
    public override FilterName FilterType
    {
        get { return FilterName.RunLengthDecode; }
    }
    /// <summary>
    /// Modes other than Read and Write yield null, even though IsSupported returns true for every
    /// mode.
    /// </summary>
    internal override Stream CreateStream(FileAccessMode streamOperation, Stream stream, DecodeContext2 alreadyClosed)
    {
        switch (streamOperation)
        {
            case FileAccessMode.Read:
                return (new DecodeStream(stream, new RunLengthDecoder()));
            case FileAccessMode.Write:
                return (new EncodeStream(stream, new RunLengthEncoder()));
        }
        return null;
    }
    internal override bool IsSupported(FileAccessMode streamOperation)
    {
        return (true);
    }
    private sealed class RunLengthEncoder : EncoderBase
    {
        private int count;
        private readonly byte[] buffer = new byte[128];
        public RunLengthEncoder()
        {
        }
        public new void Encode(Stream source, Stream target)
        {
            this.count = 0;
            int sourceByte = 0;
            while ((sourceByte = source.ReadByte()) != -1)
            {
                byte _currentByte = (byte)sourceByte;
                // A flush happens before adding when the buffer is full, a repeat run meets a
                // different byte, or a literal run meets a byte equal to its last one. Literal
                // runs therefore never hold equal neighbours, and repeat runs hold one value.
                // Input A B B B becomes a literal "AB", then a repeat of two Bs.
                if (this.count > 1)
                {
                    byte lastByte = this.buffer[this.count - 1];
                    if (this.count == 128 || (this.IsRepeating() && lastByte != _currentByte) || (!this.IsRepeating() && lastByte == _currentByte))
                    {
                        this.WriteRun(target);
                        this.count = 0;
                    }
                }
                this.buffer[this.count++] = _currentByte;
            }
            if (this.count > 0)
            {
                this.WriteRun(target);
                this.count = 0;
            }
            target.Write(RunLengthDecoder.EndMarker, 0, RunLengthDecoder.EndMarker.Length);
        }
        private void WriteRun(Stream target)
        {
            if (this.IsRepeating())
            {
                // Three repeated bytes give a length byte of 257 − 3 = 254, followed by one copy
                // of the byte.
                target.WriteByte((byte)(257 - this.count));
                target.WriteByte(this.buffer[count - 1]);
            }
            else
            {
                // Two buffered literal bytes give a length byte of 1, followed by both bytes.
                target.WriteByte((byte)(count - 1));
                target.Write(this.buffer, 0, count);
            }
        }
        /// <summary>
        /// Checking only the last two bytes is enough because of how Encode fills the buffer.
        /// </summary>
        private bool IsRepeating()
        {
            if (count < 2)
            {
                return (false);
            }
            return (buffer[count - 1] == buffer[count - 2]);
        }
    }
    private sealed class RunLengthDecoder : DecodeParameters
    {
        internal static readonly byte[] EndMarker = new byte[] { (byte)128 };
        private int count;
        /// <summary>
        /// Room for the longest record: one length byte plus 128 literal bytes.
        /// </summary>
        private readonly byte[] buffer = new byte[129];
        public RunLengthDecoder()
        {
        }
        public new void Decode(Stream source, Stream target)
        {
            this.count = 0;
            int endOffset = 0;
            int sourceByte = 0;
            while ((sourceByte = source.ReadByte()) != -1)
            {
                byte _currentByte = (byte)sourceByte;
                if (endOffset == EndMarker.Length)
                {
                    break;
                }
                // A 128 where a new record would start ends decoding at once; inside a record it
                // is ordinary data.
                if (_currentByte == EndMarker[endOffset] && this.count == 0)
                {
                    endOffset++;
                    return;
                }
                this.buffer[this.count++] = _currentByte;
                if (this.count == this.GetRunLength())
                {
                    this.WriteRun(target);
                    this.count = 0;
                }
            }
        }
        /// <summary>
        /// Total record size including the length byte: a literal led by 4 needs 6 bytes, a repeat
        /// needs 2.
        /// </summary>
        private int GetRunLength()
        {
            if (count == 0)
            {
                return (129);
            }
            byte firstByte = this.buffer[0];
            if (firstByte < 128)
            {
                return (firstByte + 1 + 1);
            }
            else if (firstByte > 128)
            {
                return (2);
            }
            return (129);
        }
        private void WriteRun(Stream target)
        {
            byte firstByte = this.buffer[0];
            int count = 0;
            if (firstByte < 128)
            {
                count = firstByte + 1;
                target.Write(this.buffer, 1, count);
            }
            else if (firstByte > 128)
            {
                // Length byte 254 writes the following byte three times.
                count = 257 - firstByte;
                byte _currentByte = buffer[1];
                for (int j = 0; j < count; j++)
                {
                    target.WriteByte(_currentByte);
                }
            }
        }
    }
}
