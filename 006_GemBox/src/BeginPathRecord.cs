/*
 * A begin-path metafile record with no fields of its own. It is built with a fixed type and size
 * and hands itself to a visitor through the begin-path callback. Equality, hashing, printing and
 * cloning rest entirely on the base record's data.
 */
using System;
using System.IO;
using System.Text;

internal sealed class BeginPathRecord : EmfRecord
{
  private BeginPathRecord(EmfRecordType type, uint size)
    : base(type, size)
  {
  }

  protected BeginPathRecord(BeginPathRecord other)
    : base((EmfRecord) other)
  {
  }

  protected override Type GetRecordType() => typeof (BeginPathRecord);

  /// <summary>
  /// Size 8 covers only the record's type and size header, since this record writes no body.
  /// </summary>
  public static BeginPathRecord Create() => new BeginPathRecord(EmfRecordType.EMR_BEGINPATH, 8U);

  public static BeginPathRecord CreateWithType(Stream stream, EmfRecordType type, uint size)
  {
    // The stream is not read; the record just keeps the type and size the caller has already
    // parsed.
    return new BeginPathRecord(type, size);
  }

  public override void Accept(EmfRecordVisitor visitor)
  {
    visitor.VisitBeginPath();
  }

  public override string ToString()
  {
    StringBuilder output = new StringBuilder(ResourceStrings.GetString(-1865246851));
    output.Append(ResourceStrings.GetString(-1865244562));
    if (this.PrintMembers(output))
      output.Append(' ');
    output.Append('}');
    return output.ToString();
  }

  protected override bool PrintMembers(StringBuilder output)
  {
    return base.PrintMembers(output);
  }

  public static bool operator !=(BeginPathRecord left, BeginPathRecord right)
  {
    return !(left == right);
  }

  public static bool operator ==(BeginPathRecord left, BeginPathRecord right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode() => base.GetHashCode();

  public override bool Equals(object obj)
  {
    return this.Equals(obj as BeginPathRecord);
  }

  public sealed override bool Equals(EmfRecord obj) => this.Equals((object) obj);

  public bool Equals(BeginPathRecord other)
  {
    // With no fields of its own, two records are equal when they are the same instance or the base
    // comparison succeeds.
    return (object) this == (object) other || base.Equals((EmfRecord) other);
  }

  public override EmfRecord Clone() => (EmfRecord) new BeginPathRecord(this);
}
