/*
 * Named guide formula; AdjustContext stores the calculated result under the name. Equality and
 * formatting work by value.
 */
namespace GemBox.DrawingML;

using System;
using System.Diagnostics;

[DebuggerDisplay("{ToString(\"0.###\", System.Globalization.NumberFormatInfo.InvariantInfo),nq}")]
internal readonly struct AdjustGuide : IEquatable<AdjustGuide>, IFormattable
{
    public AdjustGuide(string name, AdjustGuideFormula formula)
        => (this.Name, this.Formula) = (name, formula);
    
    public string Name { get; }
    public AdjustGuideFormula Formula { get; }
    
    /// <summary>
    /// XOR of the name and formula hashes, consistent with Equals, which compares names ordinally
    /// through == and formulas through Equals.
    /// </summary>
    public override int GetHashCode() => this.Name.GetHashCode() ^ this.Formula.GetHashCode();

    public bool Equals(AdjustGuide other) => this.Name == other.Name && this.Formula.Equals(other.Formula);
    public override bool Equals(object? obj) => obj is AdjustGuide x && this.Equals(x);

    public override string ToString() => this.ToString(null, null);
    /// <summary>
    /// A guide named hc prints as "hc = " followed by its formula, formatted with the same format
    /// and provider.
    /// </summary>
    public string ToString(string? format, IFormatProvider? formatProvider) => this.Name + " = " + this.Formula.ToString(format, formatProvider);
    
    public static bool operator ==(AdjustGuide x, AdjustGuide y) => x.Equals(y);
    public static bool operator !=(AdjustGuide x, AdjustGuide y) => !(x == y);
}
