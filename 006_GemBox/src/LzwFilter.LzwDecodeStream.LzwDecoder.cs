/*
 * Turns a stream of LZW codes into bytes. Decode reads the source one byte at a time and gathers
 * in buffer just enough bytes to finish the next code. ReadCode joins those bytes with bits left
 * over from the code before. OutputCode looks the code up in table and writes its bytes, and
 * AddEntry grows the table and widens codes from 9 up to 12 bits. Code 256 clears the table and
 * code 257 ends decoding. The table, the bit state and previousCode live in fields, so they carry
 * over from one Decode call to the next.
 */
using System;
using System.IO;

internal sealed partial class LzwFilter
{
    /// <summary>
    /// Applies LZW decoding to the encoded data.
    /// </summary>
    private sealed partial class LzwDecodeStream : StreamReaderBase
    {
        internal sealed class LzwDecoder : DecodeParameters
        {
            /// <summary>
            /// Holds the one or two bytes of the code being gathered; two are enough because a code
            /// is at most 12 bits and fewer than 8 leftover bits are carried.
            /// </summary>
            private readonly byte[] buffer = new byte[2];
            /// <summary>
            /// Indexed by code: entries 0 to 255 are single bytes, 256 and 257 stay empty, and
            /// later entries are strings built by AddEntry.
            /// </summary>
            private byte[][] table;
            private int bitBuffer;
            private int bitCount;
            private int nextCode;
            private int codeWidth = 9;
            /// <summary>
            /// -1 right after a reset, meaning the next code has no earlier string to extend.
            /// </summary>
            private int previousCode;

            public LzwDecoder()
            {
            }

            /// <summary>
            /// Masks for widths 9, 10, 11 and 12, picked by codeWidth - 9.
            /// </summary>
            private static readonly int[] masks = new[] { 511, 1023, 2047, 4095 };

            public void Decode(Stream source, Stream target)
            {
                bool EOD = false;
                int nextByte;
                var bufferCount = 0;

                // The table is built only on the first call; later calls go on with the state the
                // previous call left.
                if (table == null)
                {
                    ResetTable();
                    previousCode = -1;
                }

                while ((nextByte = source.ReadByte()) != -1)
                {
                    var currentByte = (byte)nextByte;

                    // Stop once the end of data code was read.
                    if (EOD)
                        break;

                    buffer[bufferCount++] = currentByte;

                    // Number of bytes needed for the next code
                    var maxByteCount = (codeWidth - bitCount + 7) / 8;
                    // Decodes only once enough bytes are buffered: with width 9 and no leftover
                    // bits, (9 - 0 + 7) / 8 = 2 bytes; with 7 leftover bits, (9 - 7 + 7) / 8 = 1
                    // byte.
                    if ((maxByteCount) == bufferCount)
                    {
                        int data = ReadCode();

                        switch (data)
                        {
                            case 256: // 256 is tag for Reset of Dictionary
                                ResetTable();
                                previousCode = -1;
                                break;

                            case 257: // 257 is tag for End of Data
                                EOD = true;
                                break;

                            default:

                                if (data >= 0 && data <= 4095)
                                {
                                    // A code past nextCode, or equal to it with no earlier string,
                                    // can't be built from the table, so decoding stops.
                                    if (data > nextCode || (data == nextCode && previousCode < 0))
                                    {
                                        EOD = true;
                                    }
                                    else
                                    {
                                        OutputCode(target, data);
                                    }
                                }

                                break;
                        }

                        bufferCount = 0; //Reset buffer Count
                    }
                }
            }

            /// <summary>
            /// Get the next code from the source.
            /// </summary>
            private int ReadCode()
            {
                //offset to buffer
                var id = 0;
                try
                {
                    bitBuffer = (bitBuffer << 8) | (buffer[id++] & 0xff);
                    bitCount += 8;

                    if (bitCount < codeWidth)
                    {
                        bitBuffer = (bitBuffer << 8) | (buffer[id++] & 0xff);
                        bitCount += 8;
                    }

                    // Takes the codeWidth bits just above the leftover bits: with bitCount 16 and
                    // width 9 it shifts right by 7, masks with 511 and keeps 7 bits for the next
                    // code.
                    var returning_int = (bitBuffer >> (bitCount - codeWidth)) & masks[codeWidth - 9];
                    bitCount -= codeWidth;

                    return returning_int;
                }
                catch
                {
                    // Any exception while reading counts as the end-of-data code and stops Decode.
                    return 257;
                }
            }

            private void ResetTable()
            {
                table = new byte[4096][];

                var i = 0;
                for (i = 0; i < 256; i++)
                {
                    table[i] = new byte[1];
                    table[i][0] = (byte)i;
                }

                nextCode = 258;
                codeWidth = 9;
            }

            /// <summary>
            /// Writes the entry of the code and adds a new prefix.
            /// </summary>
            private void OutputCode(Stream stream, int index)
            {
                byte[] current;
                byte[] temp;

                // A known code is written as it is, and the table gains the previous string plus
                // this string's first byte.
                if (index < nextCode)
                {
                    current = table[index];

                    if (previousCode >= 0)
                    {
                        temp = table[previousCode];
                        AddEntry(temp, current[0]);
                    }
                }
                else
                {
                    // The code equals nextCode, so the string is the previous string plus its own
                    // first byte (previous AB gives ABA), and that string also becomes the new
                    // entry.
                    temp = table[previousCode];
                    var tempCount = temp.Length;

                    current = new byte[tempCount + 1];
                    Buffer.BlockCopy(temp, 0, current, 0, tempCount);
                    current[tempCount] = temp[0];

                    AddEntry(temp, current[0]);
                }

                stream.Write(current, 0, current.Length);
                previousCode = index;
            }

            private void AddEntry(byte[] prefix, byte b)
            {
                // Once all 4096 codes are used, the table stops growing until a reset code comes.
                if (nextCode >= table.Length)
                    return;

                var prefix_size = prefix.Length;

                var pre = new byte[prefix_size + 1];

                Buffer.BlockCopy(prefix, 0, pre, 0, prefix_size);

                pre[prefix_size] = b;

                table[nextCode++] = pre;

                // Width grows at 511, 1023 and 2047, one below the encoder's 512, 1024 and 2048,
                // because this table adds each entry one code later than the encoder's dictionary
                // does.
                switch (nextCode)
                {
                    case 511:
                        codeWidth = 10;
                        break;

                    case 1023:
                        codeWidth = 11;
                        break;

                    case 2047:
                        codeWidth = 12;
                        break;
                }
            }
        }
    }
}
