/*
 * TripleRecord is a record element with three parts read from a stream in a fixed order: a
 * ShapeStyle followed by two epz values. Equality requires the base to match and all three parts
 * to match. The hash mixes the base hash with each part's hash. Clone produces a new record
 * holding the same three part values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal sealed partial class TripleRecord : ElementBase {
  private TripleRecord(ElementContext context, uint tag, ShapeStyle firstPart, epz secondPart, epz thirdPart) : base(context, tag) {
    atxg = firstPart;
    atxh = secondPart;
    atxi = thirdPart;
  }

  /// <summary>
  /// The parts are copied field by field, without calling Clone on them.
  /// </summary>
  protected TripleRecord(TripleRecord original) : base(original) {
    atxg = original.atxg;
    atxh = original.atxh;
    atxi = original.atxi;
  }

  protected override Type ActualType() {
    return typeof(TripleRecord);
  }

  public ShapeStyle FirstPart() {
    return atxg;
  }

  public epz SecondPart() {
    return atxh;
  }

  public epz ThirdPart() {
    return atxi;
  }

  /// <summary>
  /// The read order must match the stream layout: the style first, then the two epz parts. Swapping
  /// the last two calls would silently exchange the second and third parts.
  /// </summary>
  public static TripleRecord ReadFrom(Stream stream, ElementContext context, uint tag) {
    var firstPart = ShapeStyle.qlz(stream);
    var secondPart = epz.assg(stream);
    var thirdPart = epz.assg(stream);
    return new TripleRecord(context, tag, firstPart, secondPart, thirdPart);
  }

  public override string ToString() {
    var builder = new StringBuilder("ESShapeTextBounds");
    builder.Append(" { ");
    if (AppendFields(builder)) {
      builder.Append(' ');
    }

    builder.Append('}');
    return builder.ToString();
  }

  /// <summary>
  /// The method always returns true, because this record always has fields to show. The ", "
  /// separator is added only when the base appended something first.
  /// </summary>
  protected override bool AppendFields(StringBuilder sb) {
    if (base.AppendFields(sb)) {
      sb.Append(", ");
    }

    sb.Append(StringLookup.ogo(-1325991064));
    sb.Append(FirstPart().ToString());
    sb.Append(StringLookup.ogo(-1325991011));
    sb.Append(SecondPart().ToString());
    sb.Append(StringLookup.ogo(-1325991030));
    sb.Append(ThirdPart().ToString());
    return true;
  }

  public static bool operator !=(TripleRecord left, TripleRecord right) {
    return !(left == right);
  }

  public static bool operator ==(TripleRecord left, TripleRecord right) {
    return (object)left == (object)right || left is not null && left.Equals(right);
  }

  public override int GetHashCode() {
    // With m = -1521134295 and h1–h3 as the part hashes, the result is ((base*m + h1)*m + h2)*m +
    // h3. EqualityComparer.Default gives a null part a hash of 0.
    return (((base.GetHashCode() * -1521134295) + EqualityComparer<ShapeStyle>.Default.GetHashCode(atxg)) * -1521134295 + EqualityComparer<epz>.Default.GetHashCode(atxh)) * -1521134295 + EqualityComparer<epz>.Default.GetHashCode(atxi);
  }

  public override bool Equals(object obj) {
    return Equals(obj as TripleRecord);
  }

  /// <summary>
  /// As in the other records, any ElementBase that is not a TripleRecord reaches the typed Equals
  /// as null.
  /// </summary>
  public sealed override bool Equals(ElementBase other) {
    return ((object)this).Equals((object)other);
  }

  public bool Equals(TripleRecord other) {
    // All three parts are compared with EqualityComparer.Default, so null parts count as equal to
    // each other.
    return (object)this == (object)other || base.Equals(other) && EqualityComparer<ShapeStyle>.Default.Equals(atxg, other.atxg) && EqualityComparer<epz>.Default.Equals(atxh, other.atxh) && EqualityComparer<epz>.Default.Equals(atxi, other.atxi);
  }

  public override TripleRecord Clone() {
    return new TripleRecord(this);
  }
}
