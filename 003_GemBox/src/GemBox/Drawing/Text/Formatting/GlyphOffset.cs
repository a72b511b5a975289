/*
 * An immutable pair of integer glyph offsets with value equality and an invariant-culture "(x, y)"
 * text form.
 */
using System;

namespace GemBox.Drawing.Text.Formatting
{
    internal readonly struct GlyphOffset : IEquatable<GlyphOffset>
    {
        public int X { get; }

        public int Y { get; }

        public GlyphOffset(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public override int GetHashCode()
        {
            // XOR of both hashes, so (1, 2) and (2, 1) share a hash code but still compare unequal
            // through Equals.
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }

        public bool Equals(GlyphOffset other)
        {
            return this.X == other.X && this.Y == other.Y;
        }

        public override bool Equals(object obj)
        {
            // Boxed values of any other type, and null, are never equal.
            if (!(obj is GlyphOffset))
                return false;

            var other = (GlyphOffset)obj;

            return this.Equals(other);
        }

        public override string ToString()
        {
            // The invariant culture keeps the output the same across locales, so (-3, 5) always
            // prints as "(-3, 5)".
            return "(" + X.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    + ", " + Y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
        }
    }
}
