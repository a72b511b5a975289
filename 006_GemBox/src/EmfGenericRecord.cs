/*
 * Represents an EMF record that keeps only its type and size: ReadRecord builds it without reading
 * from the stream, Dispatch forwards it to the handler's generic callback, and equality, hashing
 * and cloning defer to the EmfRecord base.
 */
using System;
using System.IO;
using System.Text;
using External.Emf.Enums;

internal sealed class EmfGenericRecord : EmfRecord
{
  private EmfGenericRecord(EmfRecordType type, uint size) : base(type, size)
  {
  }

  protected EmfGenericRecord(EmfGenericRecord original) : base((EmfRecord) original)
  {
  }

  protected override Type GetRecordType()
  {
    return typeof (EmfGenericRecord);
  }

  public static EmfGenericRecord ReadRecord(Stream stream, EmfRecordType type, uint size)
  {
    return new EmfGenericRecord(type, size);
  }

  public override void Dispatch(RenderContext context)
  {
    // Does nothing when the context has no handler.
    context.Handler?.HandleGenericRecord();
  }

  public override string ToString()
  {
    StringBuilder builder = new StringBuilder(StringTable.GetString(-226591946));
    builder.Append(StringTable.GetString(-226604515));
    // The space before the closing brace is added only when the base appended details.
    if (this.AppendDetails(builder))
      builder.Append(' ');
    builder.Append('}');
    return builder.ToString();
  }

  protected override bool AppendDetails(StringBuilder builder)
  {
    return base.AppendDetails(builder);
  }

  public static bool operator !=(EmfGenericRecord left, EmfGenericRecord right)
  {
    return !(left == right);
  }

  public static bool operator ==(EmfGenericRecord left, EmfGenericRecord right)
  {
    // The reference check makes two nulls equal, and a null left side with a non-null right yields
    // false without calling Equals.
    return (object) left == (object) right || (object) left != null && left.Equals((object) right);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode();
  }

  public override bool Equals(object other)
  {
    return this.Equals(other as EmfGenericRecord);
  }

  public sealed override bool Equals(EmfRecord other)
  {
    return this.Equals((object) other);
  }

  public bool Equals(EmfGenericRecord other)
  {
    // The object and EmfRecord overloads route here, so an argument of another record type arrives
    // as null and goes to the base comparison.
    return (object) this == (object) other || base.Equals((EmfRecord) other);
  }

  public override EmfRecord Clone()
  {
    return (EmfRecord) new EmfGenericRecord(this);
  }
}
