using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security;

namespace GemBox.Pdf
{
    /// <summary>
    /// Represents a PDF number range that consists of the first and last number.
    /// </summary>
    public readonly struct PdfNumberRange : IEquatable<PdfNumberRange>, IComparable<double>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double m_first;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double m_last;

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfNumberRange" /> structure using the specified values.
        /// </summary>
        /// <param name="first">The first number.</param>
        /// <param name="last">The last number.</param>
        public PdfNumberRange(double first, double last)
        {
            // Both ends pass through the number normalizer, so equality and hashing compare the
            // stored values, not the raw input.
            m_first = Objects.PdfNumber.Normalize(first);
            m_last = Objects.PdfNumber.Normalize(last);
        }

        /// <summary>
        /// Gets the default number range that consists of <c>0</c> and <c>1</c>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfNumberRange UnitRange = new PdfNumberRange(0, 1);

        /// <summary>
        /// Gets the first number.
        /// </summary>
        public double First
        {
            get { return m_first; }
        }

        /// <summary>
        /// Gets the last number.
        /// </summary>
        public double Last
        {
            get { return m_last;  }
        }

        /// <summary>
        /// Assumes First is not greater than Last; if it is, the result is always Last. For the
        /// range 0..1, 1.5 becomes 1 and -0.2 becomes 0.
        /// </summary>
        internal double Clamp(double number)
        {
            return Math.Min(Math.Max(number, First), Last);
        }

        /// <summary>
        /// In-place form of Clamp, with the same rule when First exceeds Last.
        /// </summary>
        internal void Clamp(ref double number)
        {
            number = Math.Min(Math.Max(number, First), Last);
        }

        /// <summary>
        /// Both ends are inclusive, so for 0..1 both 0 and 1 are contained.
        /// </summary>
        internal bool Contains(double number)
        {
            return number >= First && number <= Last;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return ResourceStrings.ResolveString(1898434001) + First.ToString((IFormatProvider)null) + ResourceStrings.ResolveString(1898411093) + Last.ToString((IFormatProvider)null) + ResourceStrings.ResolveString(1898434009);
        }

        /// <inheritdoc/>
		public bool Equals(PdfNumberRange other)
        {
            // Both ends go through the same comparer that GetHashCode uses, so equal ranges always
            // hash alike.
            return Comparers.Comparer2.Equals(First, other.First) && Comparers.Comparer2.Equals(Last, other.Last);
        }

        /// <inheritdoc/>
		public override bool Equals(object obj)
        {
            if (obj is PdfNumberRange range)
            {
                return Equals(range);
            }

            return false;
        }

        /// <inheritdoc/>
		public override int GetHashCode()
        {
            return HashCode.Combine(Comparers.Comparer2.GetHashCode(First), Comparers.Comparer2.GetHashCode(Last));
        }

        /// <inheritdoc/>
        public int CompareTo(double other)
        {
            // Orders the range against a single number. It returns -1 when the whole range lies
            // below the number, 1 when it lies above, and 0 when the number falls inside. This
            // allows a binary search for the range holding a value.
            if (Last < other)
                return -1;

            if (First > other)
                return 1;

            return 0;
        }

        /// <summary>
        /// Determines whether two specified values have the same value.
        /// </summary>
        /// <param name="first">The first value.</param>
        /// <param name="second">The second value.</param>
        /// <returns><c>true</c> if the value of <paramref name="first" /> is the same as the
        /// value of <paramref name="second" />; otherwise, <c>false</c>.</returns>
		public static bool operator ==(PdfNumberRange first, PdfNumberRange second)
        {
            return first.Equals(second);
        }

        /// <summary>
        /// Determines whether two specified values have a different value.
        /// </summary>
        /// <param name="first">The first object.</param>
        /// <param name="second">The second object.</param>
        /// <returns><c>true</c> if the value of <paramref name="first"/> is different from the
        /// value of <paramref name="second"/>; otherwise, <c>false</c>.</returns>
		public static bool operator !=(PdfNumberRange first, PdfNumberRange second)
        {
            return !(first == second);
        }
    }
}
