using GemBox.Pdf.Objects;
using System;

namespace GemBox.Pdf.Portfolios
{
    /// <summary>
    /// Represents a portfolio field value.
    /// </summary>
    public readonly struct PdfPortfolioFieldValue : IEquatable<PdfPortfolioFieldValue>, IFormattable
    {
        #region PDF support

        /// <summary>
        /// Holds the value as a PDF string (text or date) or as a PDF number, together with an
        /// optional prefix. For a default instance both are null, Data is null and ToString returns
        /// an empty string.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PdfBasicObject pdfData;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly PdfString prefix;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPortfolioFieldValue"/> structure with specified string, date, or double <paramref name="data"/> and optional <paramref name="prefix"/>.
        /// </summary>
        /// <param name="data">The value of this field.</param>
        /// <param name="prefix">An optional value preceding the <paramref name="data"/>.</param>
        /// <remarks>
        /// <para>
        /// PDF files written using versions of PDF prior to 1.7 should specify the field value
        /// as a string. In particular, boolean values (which are stored using values with the
        /// mapping used to store <see cref="bool" /> values in JSON) are to be stored as ASCII strings.
        /// </para>
        /// </remarks>
        public PdfPortfolioFieldValue(string data, string prefix = default)
        {
            // Null text is rejected here, unlike the internal constructor, which accepts null
            // data.
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            this.pdfData = PdfString.Create(data);
            this.prefix = PdfString.GetAnsi(prefix);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPortfolioFieldValue"/> structure with specified <paramref name="data" /> and optional <paramref name="prefix"/>.
        /// </summary>
        /// <param name="data">The value of this field.</param>
        /// <param name="prefix">An optional value preceding the <paramref name="data"/>.</param>
        public PdfPortfolioFieldValue(DateTimeOffset data, string prefix = default)
        {
            // Dates have no separate PDF type here. They are stored as PDF date strings and
            // recovered by parsing in Data.
            this.pdfData = PdfDateConverter.ToPdfString(data);
            this.prefix = PdfString.GetAnsi(prefix);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPortfolioFieldValue"/> structure with specified <paramref name="data" /> and optional <paramref name="prefix"/>.
        /// </summary>
        /// <param name="data">The value of this field.</param>
        /// <param name="prefix">An optional value preceding the <paramref name="data"/>.</param>
        public PdfPortfolioFieldValue(double data, string prefix = default)
        {
            this.pdfData = PdfNumber.Create(data);
            this.prefix = PdfString.GetAnsi(prefix);
        }

        internal PdfPortfolioFieldValue(PdfBasicObject pdfData, PdfString prefix)
        {
            this.pdfData = pdfData;
            this.prefix = prefix;
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor ValueEntryDefinition = new PdfEntryDescriptor("V", PdfObjectType.Other, 115, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor PrefixEntryDefinition = new PdfEntryDescriptor("P", PdfObjectType.String, 115, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

        /// <summary>
        /// Gets the value of this field.
        /// </summary>
        /// <value>
        /// The value of this field.
        /// </value>
        public object Data
        {
            get
            {
                if (pdfData is null)
                {
                    return null;
                }

                switch (pdfData.ObjectType)
                {
#pragma warning disable IDE0002 // Simplify Member Access
                    // This date case must come before the plain string case. Any string that
                    // parses as a PDF date is returned as a DateTimeOffset, even if it was created
                    // with the string constructor, so text shaped like a date does not come back
                    // as a string.
                    case PdfBasicObjectType.String when PdfDateConverter.TryParseDate((PdfString)pdfData, out var result):
                        return result;
                    case PdfBasicObjectType.String:
                        var value = (PdfString)this.pdfData;
                        return value.ToString();
                    case PdfBasicObjectType.Number:
                        var number = (PdfNumber)pdfData;
                        // ToString applies the format only when the returned value is a double.
                        // Other number types fall back to their own ToString.
                        return number.Value;
                    default:
                        return pdfData.ToString();
#pragma warning restore IDE0002 // Simplify Member Access
                }
            }
        }

        /// <summary>
        /// Gets the optional value preceding the <see cref="Data"/>.
        /// </summary>
        /// <value>
        /// An optional value preceding the <see cref="Data"/>.
        /// </value>
        public string Prefix => prefix?.ToString();

        #endregion

        #region IEquatable<T> members

        /// <summary>
        /// Returns a value that indicates whether this <see cref="PdfPortfolioFieldValue"/> instance is equal to the value of another <see cref="PdfPortfolioFieldValue"/> instance.
        /// </summary>
        /// <param name="other">The <see cref="PdfPortfolioFieldValue"/> instance to compare with this instance.</param>
        /// <returns><c>true</c> if the two instances have the same value; <c>false</c> otherwise.</returns>
        public bool Equals(PdfPortfolioFieldValue other) => Equals(pdfData, other.pdfData) && Equals(prefix, other.prefix);

        #endregion

        #region Object members

        /// <summary>
        /// Returns a value that indicates whether this <see cref="PdfPortfolioFieldValue"/> instance is equal to the value of another object instance.
        /// </summary>
        /// <param name="obj">The object instance to compare with this instance.</param>
        /// <returns><c>true</c> if the <paramref name="obj"/> is an instance of <see cref="PdfPortfolioFieldValue"/> and has the same value; <c>false</c> otherwise.</returns>
        public override bool Equals(object obj) => obj is PdfPortfolioFieldValue other && Equals(other);

        /// <summary>
        /// Returns the hash code for this <see cref="PdfPortfolioFieldValue"/> instance.
        /// </summary>
        /// <returns>The hash code for this <see cref="PdfPortfolioFieldValue"/> instance.</returns>
        public override int GetHashCode() => HashCode.Combine(EqualityExtensions.GetSafeHashCode(pdfData), EqualityExtensions.GetSafeHashCode(prefix));

        /// <summary>
        /// Returns a string representation of this <see cref="PdfPortfolioFieldValue"/> instance using the specified <paramref name="format"/> and <paramref name="formatProvider"/>.
        /// </summary>
        /// <param name="format">A string specifying the format to use, or <c>null</c>.</param>
        /// <param name="formatProvider">An object that supplies format information about the current instance, or <c>null</c>.</param>
        /// <returns>A string representation of the current instance.</returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            string str;

            // Data is recomputed, including date parsing, every time it is read. Format and
            // provider apply only to numbers and dates; text is used as is.
            switch (Data)
            {
                case double number:
                    str = number.ToString(format, formatProvider);
                    break;
                case string text:
                    str = text;
                    break;
                case DateTimeOffset date:
                    str = date.ToString(format, formatProvider);
                    break;
                case null:
                    str = string.Empty;
                    break;
                default:
                    str = Data.ToString();
                    break;
            }

            var p = Prefix;

            if (p is not null)
            {
                // The prefix is joined to the data with no separator. Prefix "$" with 12.5 under
                // the invariant culture gives "$12.5".
                str = p + str;
            }

            return str;
        }

        /// <summary>
        /// Returns the string representation of this <see cref="PdfPortfolioFieldValue"/> instance.
        /// </summary>
        /// <returns>The string representation of this <see cref="PdfPortfolioFieldValue"/> instance.</returns>
        public override string ToString() => ToString(default, default);

        #endregion

        #region PDF support

        internal static PdfPortfolioFieldValue FromObject(PdfBasicObject value)
        {
            // The value may be an indirect reference, so it is resolved before its type is
            // checked.
            var _value = value.ResolveDirect();

            if (_value.ObjectType == PdfBasicObjectType.Dictionary)
            {
                var dictionary = (PdfDictionary)_value;

                // The dictionary form carries the value under V and the prefix under P. Any other
                // object is itself the value and has no prefix.
                return new PdfPortfolioFieldValue(dictionary.GetEntry(ValueEntryDefinition), (PdfString)dictionary.GetEntry(PrefixEntryDefinition));
            }

            return new PdfPortfolioFieldValue(_value, default);
        }

        internal PdfBasicObject ToPdfObject()
        {
            // The bare value is written only when there is no prefix; otherwise a V/P dictionary
            // is written. FromObject reads back both forms.
            if (prefix is null && pdfData is not null)
            {
                return pdfData.GetOwningContainer();
            }
            else
            {
                var dictionary = PdfDictionary.Create(2);

                dictionary.SetEntry(ValueEntryDefinition, pdfData);
                dictionary.SetEntry(PrefixEntryDefinition, prefix);

                return dictionary;
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Determines whether two specified instances of <see cref="PdfPortfolioFieldValue"/> are equal.
        /// </summary>
        /// <param name="first">The first <see cref="PdfPortfolioFieldValue"/> instance to compare.</param>
        /// <param name="second">The second <see cref="PdfPortfolioFieldValue"/> instance to compare.</param>
        /// <returns><c>true</c> if <c>first</c> and <c>second</c> are equal; <c>false</c> otherwise.</returns>
        public static bool operator ==(PdfPortfolioFieldValue first, PdfPortfolioFieldValue second) => first.Equals(second);

        /// <summary>
        /// Determines whether two specified instances of <see cref="PdfPortfolioFieldValue"/> are not equal.
        /// </summary>
        /// <param name="first">The first <see cref="PdfPortfolioFieldValue"/> instance to compare.</param>
        /// <param name="second">The second <see cref="PdfPortfolioFieldValue"/> instance to compare.</param>
        /// <returns><c>true</c> if <c>first</c> and <c>second</c> are not equal; <c>false</c> otherwise.</returns>
        public static bool operator !=(PdfPortfolioFieldValue first, PdfPortfolioFieldValue second) => !(first == second);

        #endregion
    }
}
