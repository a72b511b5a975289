/*
 * Compresses bytes into LZW codes of 9 to 12 bits, packed most significant bit first. Encode
 * begins with Reset, which writes the clear code 256 and seeds dictionary with the 256 single
 * bytes. It then grows a word one byte at a time while the word is still in dictionary. When the
 * word is not there, WriteCode writes the code of the known prefix and AddWord stores the new
 * word. UpdateCodeWidth widens codes as the dictionary fills and starts over at 4096 entries.
 * Encode finishes with the last word, the end code 257 and FlushBits.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed partial class LzwFilter
{
    /// <summary>
    /// Applies the actual LZW encoding to the image data.
    /// </summary>
    private sealed partial class LzwEncodeStream : BufferedStreamBase
    {
        internal sealed class LzwEncoder : EncoderBase
        {
            private Dictionary<ByteSequenceKey, int> dictionary;
            private int nextCode;
            /// <summary>
            /// Pending bits sit at the top of bitBuffer, starting at bit 31, and bitCount says how
            /// many there are.
            /// </summary>
            private int bitBuffer;
            private int bitCount;
            private int codeWidth = 9;

            public LzwEncoder()
            {
            }

            public void Encode(Stream source, Stream target)
            {
                Reset(target);

                var wordBuilder = new List<byte>();
                var opcode = -1;

                int nextByte;
                while ((nextByte = source.ReadByte()) != -1)
                {
                    var uncompressedByte = (byte)nextByte;

                    wordBuilder.Add(uncompressedByte);

                    var compressedWord = new ByteSequenceKey(wordBuilder.ToArray());
                    int compressedOpcode;

                    if (dictionary.TryGetValue(compressedWord, out compressedOpcode))
                    {
                        opcode = compressedOpcode;
                    }
                    else
                    {
                        // The word with its newest byte is not known, so the code of the word
                        // without that byte, held in opcode, is written.
                        WriteCode(target, opcode);
                        // May call Reset when the dictionary fills, which writes a clear code
                        // before the next code.
                        AddWord(target, compressedWord);

                        wordBuilder.Clear();
                        wordBuilder.Add(uncompressedByte);
                        // Starts the word over with the byte that didn't fit; single bytes are in
                        // the dictionary even right after Reset.
                        opcode = dictionary[new ByteSequenceKey(wordBuilder.ToArray())];
                    }
                }

                if (wordBuilder.Count > 0)
                {
                    WriteCode(target, opcode >= 0 ? opcode : dictionary[new ByteSequenceKey(wordBuilder.ToArray())]);
                    // The decoder adds one more entry after reading this last code, so the width
                    // for the end code is picked as if nextCode were one higher: with nextCode
                    // 511, the check uses 512 and code 257 goes out in 10 bits.
                    UpdateCodeWidth(target, nextCode + 1);
                    wordBuilder.Clear();
                }

                WriteCode(target, 257);
                FlushBits(target);
            }

            private void Reset(Stream target)
            {
                // The clear code is written before codeWidth goes back to 9, so after a full
                // dictionary it goes out in 12 bits.
                WriteCode(target, 256);

                dictionary = new Dictionary<ByteSequenceKey, int>(4096);

                for (var i = 0; i < 256; i++)
                {
                    dictionary.Add(new ByteSequenceKey(new byte[] { (byte)i }), i);
                }

                nextCode = 258;
                codeWidth = 9;
            }

            private void WriteCode(Stream target, int opcode)
            {
                // Puts the code just below the pending bits: the first 9-bit code is shifted left
                // by 23, and the next by 32 - 9 - 9 = 14, which makes 18 bits, so two bytes are
                // written and 2 bits stay. At most 15 pending bits plus 12 new bits fit in 32.
                bitBuffer |= opcode << 32 - codeWidth - bitCount;
                bitCount += codeWidth;

                if (bitCount >= 16)
                {
                    target.WriteByte((byte)(bitBuffer >> 24));
                    target.WriteByte((byte)(bitBuffer >> 16));
                    bitBuffer <<= 16;
                    bitCount -= 16;
                }
            }

            private void FlushBits(Stream target)
            {
                // Writes the one or two bytes that still hold bits; the unused low bits of the
                // last byte are zero.
                if (bitCount > 0)
                {
                    target.WriteByte((byte)(bitBuffer >> 24));

                    if (bitCount > 8)
                    {
                        target.WriteByte((byte)(bitBuffer >> 16));
                    }
                }

                // Clearing the bit state lets a later Encode start on a byte boundary.
                bitBuffer = 0;
                bitCount = 0;
            }

            private void AddWord(Stream target, ByteSequenceKey word)
            {
                dictionary.Add(word, nextCode++);
                UpdateCodeWidth(target, nextCode);
            }

            private void UpdateCodeWidth(Stream target, int dictSize)
            {
                switch (dictSize)
                {
                    case 512:
                        codeWidth = 10;
                        break;

                    case 1024:
                        codeWidth = 11;
                        break;

                    case 2048:
                        codeWidth = 12;
                        break;

                    // At 4096 entries no new code fits in 12 bits, so Reset writes a clear code
                    // and seeds a fresh dictionary.
                    case 4096:
                        Reset(target);
                        break;
                }
            }

            /// <summary>
            /// Wraps a byte array so dictionary compares keys by their contents, not by reference.
            /// </summary>
            internal sealed class ByteSequenceKey : IEquatable<ByteSequenceKey>
            {
                private int hashCode = -1;

                public ByteSequenceKey(byte[] value)
                {
                    bytes = value;
                }

                /// <summary>
                /// The array is kept as passed and its hash is cached, so it must not change after
                /// the key is made; Encode passes new arrays from ToArray.
                /// </summary>
                private readonly byte[] bytes;

                public byte[] GetKey() => bytes;

                public bool Equals(ByteSequenceKey other)
                {
                    if (other == null)
                    {
                        return false;
                    }

                    if (ReferenceEquals(this, other))
                    {
                        return true;
                    }

                    if (GetKey().Length != other.GetKey().Length)
                    {
                        return false;
                    }

                    for (var i = 0; i < GetKey().Length; i++)
                    {
                        if (GetKey()[i] != other.GetKey()[i])
                        {
                            return false;
                        }
                    }

                    return true;
                }

                public override bool Equals(object obj)
                {
                    var other = obj as ByteSequenceKey;
                    return other != null && Equals(other);
                }

                public override int GetHashCode()
                {
                    if (hashCode < 0)
                    {
                        HashCombiner fnv1a32 = default;

                        for (var i = 0; i < GetKey().Length; i++)
                        {
                            fnv1a32.Add(GetKey()[i]);
                        }

                        // Math.Abs keeps a computed hash from being negative, so it can't be taken
                        // for the -1 "not yet computed" mark.
                        hashCode = Math.Abs(fnv1a32.ToHashCode());
                    }

                    return hashCode;
                }
            }
        }
    }
}
