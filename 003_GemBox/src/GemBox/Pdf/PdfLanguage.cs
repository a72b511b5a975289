/*
 * Wraps a PDF string holding a language tag in a value type that compares case-insensitively. The
 * raw PdfString is kept as given, while text, equality and hashing all go through Value. Value
 * substitutes the empty literal for a missing string, so a default instance and one built from
 * null both behave as an empty tag.
 */
namespace GemBox.Pdf
{
    using System;
    using System.Diagnostics;
    using GemBox.Pdf.Objects;
    using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

    internal struct PdfLanguage : IEquatable<PdfLanguage>
    {
        /// <summary>
        /// Default instance with a null string; it reads as empty text and equals any instance
        /// whose string is empty.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfLanguage Unknown = new();
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PdfString value;
        #endregion

        #region Constructors

        internal PdfLanguage(PdfString value)
        {
            this.value = value;
        }

        public PdfLanguage(string? value) : this(PdfString.CreateOrNull(value))
        {
        }
        #endregion

        #region Properties
        #region Object

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfString Value => value ?? PdfString.EmptyLiteral;
        #endregion
        #region Derived

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string TextValue => Value.ToString();
        #endregion
        #endregion

        #region Methods

        public override string ToString()
        {
            return TextValue;
        }

        /// <summary>
        /// Ordinal and case-insensitive, so the tags "en-US" and "EN-us" are equal.
        /// </summary>
        public bool Equals(PdfLanguage other)
        {
            return string.Equals(TextValue, other.TextValue, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object? obj)
        {
            return obj is PdfLanguage other && Equals(other);
        }

        /// <summary>
        /// Uses the same ordinal case-insensitive comparer as Equals, so equal tags get equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(TextValue);
        }
        #endregion

        #region Operators

        public static bool operator ==(PdfLanguage first, PdfLanguage second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(PdfLanguage first, PdfLanguage second)
        {
            return !(first == second);
        }
        #endregion
    }
}
