/*
 * BareRecord is a record element that carries no data of its own. Read leaves the stream untouched
 * and only builds an instance from the context and tag. ToString prints a fixed label around
 * whatever the base class appends. Equality and hashing defer entirely to ElementBase, apart from
 * a reference-identity shortcut.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BareRecord : ElementBase {
  private BareRecord(ElementContext context, uint tag) : base(context, tag) {
  }

  protected BareRecord(BareRecord original) : base(original) {
  }

  protected override Type ActualType() {
    return typeof(BareRecord);
  }

  /// <summary>
  /// The stream is never read here, so the caller's stream position is unchanged after reading this
  /// record.
  /// </summary>
  public static BareRecord Read(Stream stream, ElementContext context, uint tag) {
    return new BareRecord(context, tag);
  }

  public override string ToString() {
    var builder = new StringBuilder("ESSlideFacingColor");
    builder.Append(" { ");
    if (AppendFields(builder)) {
      builder.Append(' ');
    }

    builder.Append('}');
    return builder.ToString();
  }

  protected override bool AppendFields(StringBuilder sb) {
    return base.AppendFields(sb);
  }

  public static bool operator !=(BareRecord left, BareRecord right) {
    return !(left == right);
  }

  public static bool operator ==(BareRecord left, BareRecord right) {
    // Reference equality comes first, so two nulls are equal. If only the left side is null, the
    // result is false without calling Equals.
    return (object)left == (object)right || left is not null && left.Equals(right);
  }

  public override int GetHashCode() {
    return base.GetHashCode();
  }

  public override bool Equals(object obj) {
    return Equals(obj as BareRecord);
  }

  public sealed override bool Equals(ElementBase other) {
    // This goes through object.Equals, which is overridden to Equals(obj as BareRecord). So any
    // ElementBase that is not a BareRecord reaches the typed overload as null.
    return ((object)this).Equals((object)other);
  }

  public bool Equals(BareRecord other) {
    return (object)this == (object)other || base.Equals(other);
  }

  public override BareRecord Clone() {
    return new BareRecord(this);
  }
}
