/*
 * Defines the single-byte encoding shared by simple PDF fonts. Subclasses supply the
 * byte-to-glyph-name table (GetNameBytes), the character-to-byte lookup (GetByte) and the decode
 * check. This base turns them into PdfName lookups, an encodability test and the sealed
 * one-byte-per-character encoding paths of PdfEncoding. FromNameOrDictionary resolves a font's
 * Encoding entry: a name goes to the predefined encodings in PdfSimpleFontEncodings, and a
 * dictionary goes to its attached PdfEncodingDictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using GemBox.Binary;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using static GemBox.Binary.ByteArrayRefBuilder;

namespace GemBox.Pdf.Content.Text
{
    internal abstract class PdfSimpleFontEncoding : PdfEncoding
    {
        #region Fields and constants

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal const char fallbackChar = '�';

        /// <summary>
        /// Byte written in place of any character that GetByte cannot map, after the encoder
        /// fallback has been notified.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const byte fallbackByte = (byte)'?';

        #endregion


        #region Constructors

        private protected PdfSimpleFontEncoding()
        {
        }

        #endregion


        #region (Public) Properties

        public abstract bool IsEmbedded { get; }


        public abstract PdfSimpleFontEncodingName Name { get; }


        /// <summary>
        /// Returns the glyph name at a byte code, or null when GetNameBytes reports no name by
        /// returning a segment with a null Array.
        /// </summary>
        public PdfName this[byte value]
        {
            get
            {
                var nameSegment = GetNameBytes(value);
                if (nameSegment.Array == null)
                    return null;

                return PdfName.Create(nameSegment);
            }
        }


        internal abstract char[] Characters { get; }


        #endregion


        #region (Internal) Methods

        /// <summary>
        /// Contract used by the indexer: a returned segment whose Array is null means the code has
        /// no glyph name.
        /// </summary>
        internal abstract ByteArraySegment GetNameBytes(byte value);


        /// <summary>
        /// Contract used by CanEncode and GetBytesCore: a negative result means the character has
        /// no byte in this encoding.
        /// </summary>
        internal abstract int GetByte(char ch);
        #endregion
        #region (Internal and Overridden) Methods

        public abstract bool CanDecode(byte[] bytes, int index, int count);

        #endregion


        #region (Static and overridden) Methods

        /// <summary>
        /// Null input, a name that matches no PdfSimpleFontEncodingName and any object type other
        /// than name or dictionary all yield null. A dictionary yields the Encoding of the
        /// PdfEncodingDictionary attached to it.
        /// </summary>
        internal static PdfSimpleFontEncoding FromNameOrDictionary(PdfBasicObject nameOrDictionary)
        {
            if (nameOrDictionary == null)
                return null;

            switch (nameOrDictionary.ObjectType)
            {
                case PdfBasicObjectType.Name:
                    var nameEnum = PdfEnum.GetEnum<PdfSimpleFontEncodingName>((PdfName)nameOrDictionary);
                    return nameEnum == null ? null : PdfSimpleFontEncodings.Get(nameEnum.Value);

                case PdfBasicObjectType.Dictionary:
                    return ((PdfDictionary)nameOrDictionary).GetOrCreateAttachedObject<PdfEncodingDictionary>().Encoding;

                default:
                    return null;
            }
        }


        #region Single byte

        /// <summary>
        /// Succeeds only if every character maps, so an empty string counts as encodable.
        /// </summary>
        public bool CanEncode(string s)
        {
            var chars = s;
            for (int i = 0; i < chars.Length; i++)
                if (GetByte(chars[i]) < 0)
                    return false;
            return true;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private protected sealed override bool IsSingleByte => true;

        /// <summary>
        /// Each character is one byte, so the maximum and the exact byte counts both equal the
        /// character count.
        /// </summary>
        private protected sealed override int GetMaxByteCountCore(int charCount) => charCount;

        private protected sealed override int GetByteCountCore(string s) => s.Length;

        /// <summary>
        /// Writes exactly s.Length bytes starting at byteIndex, so the caller must have sized the
        /// array. For example, in an encoding with no byte for '€', "A€" writes A's byte, then
        /// raises the fallback for '€' at index 1 and writes '?'.
        /// </summary>
        private protected sealed override int GetBytesCore(string s, byte[] bytes, int byteIndex)
        {
            var chars = s;
            for (int i = 0; i < chars.Length; i++)
            {
                var c = chars[i];
                var b = GetByte(c);
                if (b < 0)
                {
                    this.OnEncoderFallback('\0', c, i);
                    b = fallbackByte;
                }

                bytes[byteIndex + i] = (byte)b;
            }

            return s.Length;
        }

        #endregion


        #endregion
    }
}
