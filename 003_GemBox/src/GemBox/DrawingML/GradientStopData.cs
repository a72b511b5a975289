/*
 * An immutable gradient stop that pairs a position with a color. Two stops are equal when their
 * positions match within EqualsApprox's tolerance and their colors are structurally equal; a null
 * color hashes as 0.
 */
using System;
using static GemBox.RuntimeHelper;
namespace GemBox.DrawingML;
internal readonly struct GradientStopData : IEquatable<GradientStopData>
{
    public double Position { get; }
    public ColorData Color { get; }
    #region Construction
    public GradientStopData(double position, ColorData color)
    {
        Position = position;
        Color = color;
    }
    #endregion
    #region IEquatable
    public bool Equals(GradientStopData other)
    {
        return EqualsApprox(Position, other.Position) && StructuralEquals(Color, other.Color);
    }
    public override bool Equals(object obj)
    {
        return obj is GradientStopData other && Equals(other);
    }
    public override int GetHashCode()
    {
        return HashCode.Combine(Position.GetHashCode(), Color?.GetHashCode() ?? 0);
    }
    #endregion
}
