using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GemBox.Spreadsheet
{
    /// <summary>
    /// Mutable integer 2D point with value equality. Arithmetic is unchecked, so sums and products
    /// that overflow int wrap around rather than throw.
    /// </summary>
    internal struct Header : System.IEquatable<Header>
    {
        /// <summary>Represents the <see cref="Header" /> structure whose coordinates have been initialized to zero.</summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static readonly Header Empty;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int x;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int y;
        /// <summary>Initializes a new instance of the <see cref="Header" /> structure using the specified coordinate.</summary>
        /// <param name="value">The coordinate to use.</param>
        public Header(int value) {
            // A struct constructor must assign every field before it can call instance methods
            // like SetX, so the whole value is cleared first.
            this = default(Header);
            SetX(value);
            SetY(value);
        }

        /// <summary>Initializes a new instance of the <see cref="Header" /> structure using the specified X- and Y-coordinates.</summary>
        /// <param name="x">The X-coordinate of the new <see cref="Header" />.</param>
        /// <param name="y">The Y-coordinate of the new <see cref="Header" />.</param>
        public Header(int x, int y)
        {
            this = default(Header);
            SetX(x);
            SetY(y);
        }

        /// <summary>Initializes a new instance of the <see cref="Header" /> structure from the specified <see cref="Header" /> structure.</summary>
        /// <param name="point">The <see cref="Header" /> structure from which to initialize this <see cref="Header" /> structure.</param>
        public Header(Header point)
        {
            this = default(Header);
            SetX(point.GetX());
            SetY(point.GetY());
        }

        /// <summary>Initializes a new instance of the <see cref="Header" /> structure from the specified <see cref="IntPoint" /> structure.</summary>
        /// <param name="point">The <see cref="IntPoint" /> structure from which to initialize this <see cref="Header" /> structure.</param>
        public Header(IntPoint point)
        {
            this = default(Header);
            SetX(point.GetX());
            SetY(point.GetY());
        }

        /// <summary>Gets the x-coordinate of this <see cref="Header" /> structure.</summary>
        /// <returns>The x-coordinate of this <see cref="Header" /> structure.</returns>
        public readonly int GetX() {
            return x;
        }

        /// <summary>Sets the x-coordinate of this <see cref="Header" /> structure.</summary>
        public void SetX(int value) {
            x = value;
        }

        /// <summary>Gets the y-coordinate of this <see cref="Header" /> structure.</summary>
        /// <returns>The y-coordinate of this <see cref="Header" /> structure.</returns>
        public readonly int GetY() {
            return y;
        }

        /// <summary>Sets the y-coordinate of this <see cref="Header" /> structure.</summary>
        public void SetY(int value) {
            y = value;
        }

        /// <summary>Tests whether all numeric properties of this <see cref="Header" /> have values of zero.</summary>
        public bool IsEmpty() {
            return Equals(Empty);
        }

        /// <summary>Implicitly converts the specified <see cref="Header" /> to a <see cref="FloatPoint2" /> object.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator FloatPoint2(Header point) {
            // Widening to float can lose precision for coordinates above 2^24, for example
            // 16777217 becomes 16777216f.
            return new FloatPoint2((float)point.GetX(), (float)point.GetY());
        }

        /// <summary>Explicitly converts the specified <see cref="Header" /> to a <see cref="IntPoint" /> object.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static explicit operator IntPoint(Header point) {
            return new IntPoint(point.GetX(), point.GetY());
        }

        /// <summary>Adds the specified <see cref="Header" /> structures.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header operator +(Header left, Header right) {
            return Add(left, right);
        }

        /// <summary>Subtracts one specified <see cref="Header" /> from another.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header operator -(Header left, Header right) {
            return Subtract(left, right);
        }

        /// <summary>Multiplies an <see cref="Header" /> structure by a specified integer.</summary>
        public static Header operator *(int multiplier, Header point) {
            return Multiply(point, multiplier);
        }

        /// <summary>Multiplies an <see cref="Header" /> structure by a specified integer.</summary>
        public static Header operator *(Header point, int multiplier) {
            return Multiply(point, multiplier);
        }

        /// <summary>Divides an <see cref="Header" /> structure by an integer.</summary>
        public static Header operator /(Header point, int divisor) {
            // Integer division truncates toward zero: (7, -7) / 2 gives (3, -3). A divisor of zero
            // throws DivideByZeroException.
            return new Header(point.GetX() / divisor, point.GetY() / divisor);
        }

        /// <summary>Multiplies a specified number by a specified <see cref="Header" /> structure.</summary>
        public static FloatPoint2 operator *(float multiplier, Header point) {
            return Multiply(point, multiplier);
        }

        /// <summary>Multiplies a specified <see cref="Header" /> structure by a specified number.</summary>
        public static FloatPoint2 operator *(Header point, float multiplier) {
            return Multiply(point, multiplier);
        }

        /// <summary>Divides an <see cref="Header" /> structure by a float.</summary>
        public static FloatPoint2 operator /(Header point, float divisor) {
            // Float division by zero does not throw; it gives infinity or NaN per coordinate.
            return new FloatPoint2(point.GetX() / divisor, point.GetY() / divisor);
        }

        /// <summary>Tests whether two <see cref="Header" /> structures have equal coordinates.</summary>
        /// <returns>This operator returns <see langword="true" /> if <paramref name="left" /> and <paramref name="right" /> have equal coordinates; otherwise, <see langword="false" />.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(Header left, Header right) {
            return left.Equals(right);
        }

        /// <summary>Tests whether two <see cref="Header" /> structures have unequal coordinates.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(Header left, Header right) {
            return !left.Equals(right);
        }

        /// <summary>
        /// Adds the specified Header structures.
        /// </summary>
        /// <param name="left">The first structure.</param>
        /// <param name="right">The second structure.</param>
        /// <returns>Sum of the <paramref name="left" /> and <paramref name="right" />.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header Add(Header left, Header right) {
            return new Header(left.GetX() + right.GetX(), left.GetY() + right.GetY());
        }

        /// <summary>
        /// Subtracts one specified <see cref="Header" /> from another.
        /// </summary>
        /// <param name="left">The first structure.</param>
        /// <param name="right">The second structure.</param>
        /// <returns><paramref name="left" /> minus <paramref name="right" />.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header Subtract(Header left, Header right) {
            return new Header(left.GetX() - right.GetX(), left.GetY() - right.GetY());
        }

        /// <summary>
        /// Ceilings the specified float coordinates size.
        /// </summary>
        /// <param name="point">The float coordinates.</param>
        /// <returns>Next ordinates value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header Ceiling(FloatPoint2 point) {
            // Rounds toward positive infinity before the cast: (1.2, -1.8) gives (2, -1).
            return new Header((int)MathF.Ceiling(point.GetX()), (int)MathF.Ceiling(point.GetY()));
        }

        /// <summary>
        /// Rounds the specified float coordinates size.
        /// </summary>
        /// <param name="point">The float coordinates.</param>
        /// <returns>Rounded ordinates value.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header Round(FloatPoint2 point) {
            // MathF.Round uses banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
            return new Header((int)MathF.Round(point.GetX()), (int)MathF.Round(point.GetY()));
        }

        /// <summary>
        /// Transforms the specified coordinates using the specified matrix.
        /// </summary>
        /// <param name="point">The coordinates.</param>
        /// <param name="matrix">The transformation matrix.</param>
        /// <returns>
        /// The coordinates.
        /// </returns>
        public static FloatPoint2 Transform(Header point, Matrix3x2 matrix) {
            Vector2 transformed = Vector2.Transform(new Vector2((float)point.GetX(), (float)point.GetY()), matrix);
            return new FloatPoint2(transformed.X, transformed.Y);
        }

        /// <summary>
        /// Truncates the specified float coordinates.
        /// </summary>
        /// <param name="point">The float coordinates.</param>
        /// <returns>Integer coordinates.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Header Truncate(FloatPoint2 point) {
            // The cast truncates toward zero: (1.9, -1.9) gives (1, -1). Out-of-range or NaN
            // values give an unspecified int.
            return new Header((int)point.GetX(), (int)point.GetY());
        }

        /// <summary>
        /// Deconstructs the specified coordinates.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        public void Deconstruct(out int x, out int y) {
            x = GetX();
            y = GetY();
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>The hash code of the coordinates.</returns>
        public override int GetHashCode() {
            // Built from the same two coordinates that Equals compares, so equal points always
            // hash alike.
            return HashBuilder.Combine(GetX(), GetY());
        }

        /// <summary>
        /// Returns a string representation of this <see cref="Header"/> object.
        /// </summary>
        /// <returns>A string representation of this <see cref="Header"/> object.</returns>
        public override string ToString() {
            return $"{StringTable.GetLabel(-535572178)}{GetX()}{StringTable.GetLabel(-535606081)}{GetY()}{StringTable.GetLabel(-535606097)}";
        }

        /// <summary>Tests whether the specified object is an <see cref="Header" /> structure and is equivalent to this <see cref="Header" /> structure.</summary>
        /// <returns>
        /// <see langword="true" /> if <paramref name="obj" /> is an <see cref="Header" /> structure that is equal to the current <see cref="Header" /> structure; otherwise, <see langword="false" />.</returns>
        public override bool Equals(object obj) {
            // Only a boxed Header matches; an IntPoint with the same coordinates is not equal.
            if (obj is Header) {
                Header other = (Header)obj;
                return Equals(other);
            }
            return false;
        }

        /// <summary>Tests whether the specified <see cref="Header" /> structure is equivalent to this <see cref="Header" /> structure.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(Header other) {
            if (GetX().Equals(other.GetX())) {
                return GetY().Equals(other.GetY());
            }
			return false;
        }

        /// <summary>
        /// Multiplies the specified <paramref name="point"/> by a specified integer.
        /// </summary>
        /// <param name="point">The <see cref="Header"/> structure.</param>
        /// <param name="multiplier">The multiply value.</param>
        /// <returns>The multiplication result.</returns>
        private static Header Multiply(Header point, int multiplier) {
            return new Header(point.GetX() * multiplier, point.GetY() * multiplier);
        }

        /// <summary>
        /// Multiplies the specified <paramref name="point"/> by a specified float.
        /// </summary>
        /// <param name="point">The <see cref="Header"/> structure.</param>
        /// <param name="multiplier">The multiply value.</param>
        /// <returns>The multiplication result.</returns>
        private static FloatPoint2 Multiply(Header point, float multiplier) {
            return new FloatPoint2(point.GetX() * multiplier, point.GetY() * multiplier);
        }
    }
}
