/*
 * Immutable pair of a connection angle and a position, both held as adjust values, with value
 * equality and culture-aware formatting.
 */
namespace GemBox.DrawingML;

using System;
using System.Diagnostics;

[DebuggerDisplay("{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}")]
internal readonly struct AdjustConnectionSite : IEquatable<AdjustConnectionSite>, IFormattable
{
    public AdjustConnectionSite(AdjustValue angle, AdjustPoint position)
        => (this.Angle, this.Position) = (angle, position);
    
    public AdjustValue Angle { get; }
    public AdjustPoint Position { get; }

    /// <summary>
    /// XOR of the two component hashes, so sites that Equals treats as equal always hash alike.
    /// </summary>
    public override int GetHashCode() => this.Angle.GetHashCode() ^ this.Position.GetHashCode();

    public bool Equals(AdjustConnectionSite other) => this.Angle.Equals(other.Angle) && this.Position.Equals(other.Position);
    public override bool Equals(object? obj) => obj is AdjustConnectionSite x && this.Equals(x);

    public override string ToString() => this.ToString(null, null);
    /// <summary>
    /// Passes the same format and provider to both parts, giving text such as "Angle = a, Position
    /// = p"; the debugger view uses "0.###" with invariant culture.
    /// </summary>
    public string ToString(string? format, IFormatProvider? formatProvider) => string.Format(formatProvider,
        "Angle = {0}, Position = {1}",
        this.Angle.ToString(format, formatProvider),
        this.Position.ToString(format, formatProvider));

    public static bool operator ==(AdjustConnectionSite x, AdjustConnectionSite y) => x.Equals(y);
    public static bool operator !=(AdjustConnectionSite x, AdjustConnectionSite y) => !(x == y);
}
