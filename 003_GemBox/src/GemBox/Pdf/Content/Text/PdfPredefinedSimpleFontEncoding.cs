using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Binary;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text
{
    internal sealed class PdfPredefinedSimpleFontEncoding : PdfSimpleFontEncoding
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly PdfSimpleFontEncodingName name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string displayName;
        /// <summary>
        /// Glyph name per byte code. A segment with a null Array means the code has no name.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly ByteArraySegment[] array;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly char[] charArray;
        /// <summary>
        /// Reverse lookup used by GetByte. When several codes give the same character, the first
        /// code seen keeps it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly IDictionary<char, byte> charToByteMap;

        /// <summary>
        /// Produces exactly one character per table slot, so charArray[i] is always the character
        /// for code i.
        /// </summary>
        public PdfPredefinedSimpleFontEncoding(PdfSimpleFontEncodingName name, string displayName,
            ByteArraySegment[] array, bool isZapfDingbats = false,
            Func<byte, char?> fallbackCharSelector = null,
            PdfSimpleFontEncodingAdditionalEntry[] additionalEntries = null)
        {
            this.charToByteMap = new Dictionary<char, byte>(256 - 17);
            this.name = name;
            this.displayName = displayName;
            this.array = array;

            // The builder holds one character per processed code, and the loop keeps it that way.
            var builder = StringBuilderCache.Acquire(array.Length);
            for (var i = 0; i < array.Length; i++)
            {
                var code = array[i];
                if (code.Array != null)
                {
                    var previousLength = builder.Length;
                    // A glyph name can expand to several characters; charCount measures how many
                    // were appended.
                    AdobeGlyphList.ToString(code, isZapfDingbats, builder);
                    var charCount = builder.Length - previousLength;
                    if (charCount > 0)
                    {
                        var ch = builder[builder.Length - 1];
                        // Deletes all but the last appended character, so "ff"-style
                        // multi-character results still occupy a single slot.
                        builder.Remove(previousLength, charCount - 1);
                        // The table is walked from code 0 upward, so for a duplicate character the
                        // lowest code wins.
                        if (!this.charToByteMap.ContainsKey(ch))
                        {
                            this.charToByteMap.Add(ch, (byte)i);
                        }
                    }
                    else
                    {
                        builder.Append(fallbackCharSelector?.Invoke((byte)i) ?? '�');
                    }
                }
                else
                {
                    // No name for this code: the same fallback is used, keeping the builder
                    // aligned with the code index.
                    builder.Append(fallbackCharSelector?.Invoke((byte)i) ?? '�');
                }
            }

            if (additionalEntries != null)
            {
                for (var i = 0; i < additionalEntries.Length; i++)
                {
                    var entry = additionalEntries[i];
                    // A non-negative OriginalIndex copies that slot's glyph name into entry.Index.
                    // This writes into the array passed by the caller, which is also the array
                    // this instance keeps.
                    if (entry.OriginalIndex >= 0)
                    {
                        array[entry.Index] = array[entry.OriginalIndex];
                    }
                    builder[entry.Index] = entry.Character;
                    // Unlike the loop above, Add throws if the character is already mapped.
                    this.charToByteMap.Add(entry.Character, entry.Index);
                }
            }

            this.charArray = StringBuilderCache.ReleaseAndToString(builder).ToCharArray();
        }

        public override bool IsEmbedded => false;

        public override PdfSimpleFontEncodingName Name => name;

        internal override char[] Characters => charArray;

        internal override ByteArraySegment GetNameBytes(byte value)
        {
            return array[value];
        }

        /// <summary>
        /// Returns -1 when the character has no code in this encoding, so callers can tell it apart
        /// from code 0.
        /// </summary>
        internal override int GetByte(char ch)
        {
            if (!charToByteMap.TryGetValue(ch, out var value))
            {
                return -1;
            }

            return value;
        }

        /// <summary>
        /// Returns false as soon as any byte in the range maps to the decoder fallback character,
        /// and true for an empty range.
        /// </summary>
        public override bool CanDecode(byte[] bytes, int index, int count)
        {
            for (var i = 0; i < count; i++)
            {
                if (charArray[bytes[index + i]] == PdfEncodingExtensions.DecoderFallbackString[0])
                {
                    return false;
                }
            }

            return true;
        }

        public override string ToString() => displayName;

        internal PdfPredefinedSimpleFontEncoding Remove(byte[] codes)
        {
            var newArray = (ByteArraySegment[])array.Clone();
            for (var i = 0; i < codes.Length; i++)
            {
                newArray[codes[i]] = default;
            }

            // Only the name, display name and table are passed on, so the copy is built without
            // the ZapfDingbats flag, the fallback selector or the additional entries.
            return new PdfPredefinedSimpleFontEncoding(name, displayName, newArray);
        }

        private protected override string GetStringCore(
            byte[] bytes, int index, int count)
        {
            // An empty range returns at once without allocating.
            if (count == 0)
            {
                return string.Empty;
            }

            var result = new char[count];

            for (var i = 0; i < count; i++)
            {
                var ch = charArray[bytes[index + i]];
                // A fallback character still goes into the result; the decoder-fallback hook is
                // only notified.
                if (ch == PdfEncodingExtensions.DecoderFallbackString[0])
                {
                    this.OnDecoderFallback(bytes, index);
                }
                result[i] = ch;
            }

            return new string(result);
        }
    }
}
