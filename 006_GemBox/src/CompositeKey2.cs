/*
 * Combines a string and a FormulaTerm into an immutable value key whose equality, hash and ==
 * operators all depend on both parts, so two keys match only when text and style both match;
 * ToString joins the text, a resource separator and the style formatted with the caller's format
 * and provider.
 */
using System;
using System.Diagnostics;

#nullable disable
internal readonly struct CompositeKey2 : 
    IEquatable<CompositeKey2>,
    IFormattable
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly string text;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly FormulaTerm style;

  public CompositeKey2(string text, FormulaTerm style)
  {
    this.text = text;
    this.style = style;
  }

  public string GetText() => this.text;

  public FormulaTerm GetStyle() => this.style;

  public override int GetHashCode()
  {
    // A null text throws here, while Equals below treats two null texts as equal, so keys put in
    // hashed collections need non-null text.
    return HashCombiner.Of<int, int>(this.GetText().GetHashCode(), this.GetStyle().GetHashCode());
  }

  public bool Equals(CompositeKey2 other)
  {
    return !(this.GetText() != other.GetText()) && this.GetStyle().Equals(other.GetStyle());
  }

  public override bool Equals(object obj) => obj is CompositeKey2 other && this.Equals(other);

  public override string ToString() => this.ToString((string) null, (IFormatProvider) null);

  public string ToString(string format, IFormatProvider provider)
  {
    return this.GetText() + ResourceStrings.GetString(-1864925279) + this.GetStyle().ToString(format, provider);
  }

  public static bool operator ==(CompositeKey2 obj1, CompositeKey2 obj2) => obj1.Equals(obj2);

  public static bool operator !=(CompositeKey2 obj1, CompositeKey2 obj2) => !(obj1 == obj2);
}
