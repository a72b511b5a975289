/*
 * Wraps a PDF font name as a value type and handles subset-tagged names of the form "ABCDEF+Name":
 * six uppercase letters A–Z, a '+', then the base name. IsSubset is the single test behind
 * ValueWithoutSubsetPrefix, SubsetPrefix, WithoutSubsetPrefix and Standard, so "ABCDEF+Helvetica"
 * resolves to the same standard font as "Helvetica". Subset builds a new tag from an integer hash,
 * replacing any tag already present. A null underlying name is read as PdfName.Empty, and equality
 * and hashing go through that same normalized value.
 */
using System;
using System.Diagnostics;
using GemBox.Binary;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text
{
    /// <summary>
    /// Value type with one reference field, so default(PdfFontName) holds a null name and every
    /// accessor has to cope with that.
    /// </summary>
    internal struct PdfFontName : IEquatable<PdfFontName>
    {
        /// <summary>
        /// May be null, either for a default struct or when the PdfName constructor receives null;
        /// read it through Value or ValueOrNull.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly PdfName value;

        internal PdfFontName(PdfName value)
        {
            this.value = value;
        }

        public PdfFontName(PdfStandardFontName value) : this(PdfEnum.GetName(value))
        {
        }

        public PdfFontName(string value) : this(PdfName.Create(value))
        {
        }

        /// <summary>
        /// Builds a combined name from the base font bytes and the CMap name, passing a '-' byte to
        /// ByteArraySegment.Concat as the joining byte.
        /// </summary>
        public PdfFontName(PdfFontName baseFont, PdfName cMapName) : this(
            PdfName.Create(ByteArraySegment.Concat(baseFont.Value.Value, cMapName.Value, (byte)'-'))
        )
        {
        }

        /// <summary>
        /// Never returns null: a default or null-wrapping instance yields PdfName.Empty.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfName Value => value ?? PdfName.Empty;

        /// <summary>
        /// Treats both a null name and a zero-length name as absent and returns null for either, so
        /// callers can test one condition.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfName ValueOrNull
        {
            get
            {
                if (value != null)
                {
                    var isEmpty = value.Value.Count == 0;
                    if (!isEmpty)
                    {
                        return value;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// True only for a name longer than seven bytes whose first six bytes are 'A'–'Z' and whose
        /// seventh is '+'.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsSubset
        {
            get
            {
                if (value != null)
                {
                    var bytes = value.Value;
                    // More than seven bytes means at least one byte follows the tag, so a bare
                    // "ABCDEF+" does not count as a subset.
                    if (bytes.Count > 7)
                    {
                        for (var i = 0; i < 6; i++)
                        {
                            if (bytes[i] < 'A' || bytes[i] > 'Z')
                            {
                                return false;
                            }
                        }

                        if (bytes[6] != '+')
                        {
                            return false;
                        }

                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Subname(7) skips the six tag letters and the '+'; non-subset names are returned
        /// unchanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfName ValueWithoutSubsetPrefix => IsSubset ? value.Subname(7) : Value;

        /// <summary>
        /// The six tag letters without the '+', or an empty name when the name carries no tag.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfName SubsetPrefix => IsSubset ? value.Subname(0, 6) : PdfName.Empty;

        /// <summary>
        /// Returns the same instance when there is no tag, so an untagged name costs no allocation.
        /// </summary>
        internal PdfFontName WithoutSubsetPrefix => IsSubset ? new PdfFontName(ValueWithoutSubsetPrefix) : this;

        /// <summary>
        /// The lookup strips any subset tag first. It tries the primary standard names and then the
        /// alternative spellings; the cast maps an alternative onto PdfStandardFontName through its
        /// underlying value.
        /// </summary>
        public PdfStandardFontName Standard
        {
            get
            {
                var value = ValueWithoutSubsetPrefix;

                var result = PdfEnum.GetEnum<PdfStandardFontName>(value);
                if (result.HasValue)
                {
                    return result.Value;
                }

                var alternativeResult = PdfEnum.GetEnum<PdfStandardFontNameAlternative>(value);
                if (alternativeResult.HasValue)
                {
                    return (PdfStandardFontName)alternativeResult.Value;
                }

                return PdfStandardFontName.Unknown;
            }
        }

        /// <summary>
        /// Produces "XXXXXX+base", where base is the name with any existing tag removed. For hash
        /// -5: Abs gives 5, the modulo leaves 5, and the loop writes 'F' at index 5 and 'A' at
        /// indices 0–4, giving "AAAAAF+base".
        /// </summary>
        internal PdfFontName Subset(int subsetHash)
        {
            const int BaseOffset = 7;
            const int SuffixLength = 6;

            var value = Value.Value;
            if (IsSubset)
            {
                value = value.GetRange(BaseOffset);
            }

            // Six letters plus '+' take the first seven bytes; BlockCopy places the base name
            // right after them.
            var bytes = new byte[BaseOffset + value.Count];
            value.BlockCopy(bytes, BaseOffset);
            bytes[BaseOffset - 1] = (byte)'+';

            subsetHash = Math.Abs(subsetHash);
            // Keeps the value below 26^6 so that exactly six base-26 digits are enough and none
            // are lost.
            subsetHash %= (int)Math.Pow(26, SuffixLength); // 26^6 = 308915776

            // Fills the digits from the right, least significant first, so the tag reads as a
            // base-26 number written with the letters 'A'–'Z'.
            for (var i = SuffixLength - 1; i >= 0; i--)
            {
                bytes[i] = (byte)(subsetHash % 26 + (byte)'A');
                subsetHash /= 26;
            }

            return new PdfFontName(PdfName.Create(bytes));
        }

        public override string ToString() => Value.ToString();

        /// <summary>
        /// Compares the normalized Value, so a default instance equals one that wraps
        /// PdfName.Empty.
        /// </summary>
        public bool Equals(PdfFontName other) => Value.Equals(other.Value);

        public override bool Equals(object obj) => obj is PdfFontName other && Equals(other);

        public override int GetHashCode() => Value.GetHashCode();

        public static bool operator ==(PdfFontName first, PdfFontName second) => first.Equals(second);

        public static bool operator !=(PdfFontName first, PdfFontName second) => !(first == second);
    }
}
