/*
 * Immutable pair of doubles marking a closed numeric interval, used to clamp values and to place a
 * value relative to the interval. Equality and hashing both go through PdfDoubleComparer, so they
 * agree with each other.
 */
namespace GemBox.Pdf
{
    using System;
    using System.Runtime.InteropServices;
    using GemBox.Pdf.Objects;

    [StructLayout(LayoutKind.Sequential)]
    internal readonly struct PdfNumberRange : IEquatable<PdfNumberRange>, IComparable<double>
    {
        #region Constructors

        public PdfNumberRange(double first, double last)
        {
            First = PdfNumber.Verify(first);
            Last = PdfNumber.Verify(last);
        }
        #endregion

        #region Properties

        public double First { get; }

        public double Last { get; }
        #endregion

        #region Methods

        /// <summary>
        /// Clamps x into [First; Last]: with [0; 1], 1.5 becomes 1 and -2 becomes 0. If First
        /// exceeds Last, the result is always Last.
        /// </summary>
        internal double Coerce(double x)
        {
            return Math.Min(Math.Max(x, First), Last);
        }

        internal void Coerce(ref double x)
        {
            x = Math.Min(Math.Max(x, First), Last);
        }

        public override string ToString()
        {
            return "[" + First.ToString(provider: null) + "; " + Last.ToString(provider: null) + "]";
        }

        public bool Equals(PdfNumberRange other)
        {
            return PdfDoubleComparer.Default.Equals(First, other.First) &&
                   PdfDoubleComparer.Default.Equals(Last, other.Last);
        }

        public override bool Equals(object? obj)
        {
            return obj is PdfNumberRange other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                value1: PdfDoubleComparer.Default.GetHashCode(First),
                value2: PdfDoubleComparer.Default.GetHashCode(Last));
        }

        /// <summary>
        /// Returns -1 when the whole range lies below the value, 1 when it lies above it, and 0
        /// when it contains it. For [2; 4], 5 gives -1, 1 gives 1 and 3 gives 0.
        /// </summary>
        public int CompareTo(double other)
        {
            return Last < other ? -1 : First > other ? 1 : 0;
        }
        #endregion

        #region Operators

        public static bool operator ==(PdfNumberRange first, PdfNumberRange second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(PdfNumberRange first, PdfNumberRange second)
        {
            return !(first == second);
        }
        #endregion
    }
}
