/*
 * An immutable value pairing an arrow type with a size. Equality compares both fields exactly, and
 * the == and != operators delegate to Equals.
 */
using System;
namespace GemBox.DrawingML;
internal readonly struct LineFormatDataArrow : IEquatable<LineFormatDataArrow>
{
    public LineFormatDataArrowType ArrowType { get; }
    public LineFormatDataArrowSize Size { get; }
    #region Construction
    public LineFormatDataArrow(LineFormatDataArrowType arrowType, LineFormatDataArrowSize size)
    {
        ArrowType = arrowType;
        Size = size;
    }
    #endregion
    #region IEquatable
    public bool Equals(LineFormatDataArrow other)
    {
        return ArrowType == other.ArrowType && Size == other.Size;
    }
    public override bool Equals(object obj)
    {
        return obj is LineFormatDataArrow other && Equals(other);
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(ArrowType.GetHashCode(), Size.GetHashCode());
    }
    public override string ToString()
    {
        return $"ArrowType = {ArrowType}, Size = {Size}";
    }
    #endregion
    #region Operators
    public static bool operator ==(LineFormatDataArrow first, LineFormatDataArrow second)
    {
        return first.Equals(second);
    }
    public static bool operator !=(LineFormatDataArrow first, LineFormatDataArrow second)
    {
        return !(first == second);
    }
    #endregion
}
