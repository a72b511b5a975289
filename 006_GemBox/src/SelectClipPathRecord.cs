/*
 * Represents an EMF clip-path selection record whose only payload is a region combine mode. Create
 * builds it with a fixed size of 12 bytes, and WriteRecordData writes just the mode. The visitor
 * method turns the mode into a path-builder clipping operation. Equality, hashing and cloning add
 * the mode on top of the base record's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class SelectClipPathRecord : EmfRecord
{
  private SelectClipPathRecord(EmfRecordType recordType, uint size, CombineMode mode)
    : base(recordType, size)
  {
    this.mode = mode;
  }

  protected SelectClipPathRecord(SelectClipPathRecord other)
    : base((EmfRecord) other)
  {
    this.mode = other.mode;
  }

  [SpecialName]
  protected override Type GetRecordType() => typeof (SelectClipPathRecord);

  public CombineMode GetRegionMode() => this.mode;

  public static SelectClipPathRecord Create(CombineMode mode)
  {
    // Twelve bytes, because in the EMF format the record type, the size and the combine mode take
    // four bytes each.
    return new SelectClipPathRecord(EmfRecordType.EMR_SELECTCLIPPATH, 12U, mode);
  }

  protected override void WriteRecordData(Stream stream)
  {
    StreamExtensions6.bzit<CombineMode>(stream, this.GetRegionMode());
  }

  private static PathBuilder.kzh GetDefaultClipping() => PathBuilder.kzh.Intersect;

  public override void __nff746b11ce04fafd0e72961b(EmfRecordVisitor visitor)
  {
    // Nothing is applied when visitor.czgp is null.
    if (visitor.czgp == null)
      return;
    // RGN_COPY first calls ctxu and then applies Intersect. The other modes only pass their mapped
    // operation to ctxt.
    if (this.GetRegionMode() == CombineMode.RGN_COPY)
    {
      visitor.ctxu();
      visitor.ctxt(PathBuilder.kzh.Intersect);
    }
    else
    {
      PathBuilder.kzh clipping;
      switch (this.GetRegionMode())
      {
        case CombineMode.RGN_AND:
          clipping = PathBuilder.kzh.Intersect;
          break;
        case CombineMode.RGN_OR:
          clipping = PathBuilder.kzh.Union;
          break;
        case CombineMode.RGN_XOR:
          clipping = PathBuilder.kzh.Xor;
          break;
        case CombineMode.RGN_DIFF:
          clipping = PathBuilder.kzh.Exclude;
          break;
        // Any unlisted mode falls back to Intersect through GetDefaultClipping, the same operation
        // RGN_AND gets.
        default:
          clipping = SelectClipPathRecord.GetDefaultClipping();
          break;
      }
      PathBuilder.kzh mode = clipping;
      visitor.ctxt(mode);
    }
  }

  public override string ToString()
  {
    StringBuilder sb = new StringBuilder(ResourceStrings.GetString(-1865243144));
    sb.Append(ResourceStrings.GetString(-1865244562));
    if (this.__n50beac722ec7c316f738c403(sb))
      sb.Append(' ');
    sb.Append('}');
    return sb.ToString();
  }

  protected override bool __n50beac722ec7c316f738c403(StringBuilder stringBuilder_0)
  {
    // A separator is added only when the base wrote something, and then the mode name follows.
    // Returning true makes ToString add a space before the closing brace.
    if (base.__n50beac722ec7c316f738c403(stringBuilder_0))
      stringBuilder_0.Append(ResourceStrings.GetString(-1865244128));
    stringBuilder_0.Append(ResourceStrings.GetString(-1865243184));
    stringBuilder_0.Append(this.GetRegionMode().ToString());
    return true;
  }

  public static bool operator !=(SelectClipPathRecord left, SelectClipPathRecord right)
  {
    return !(left == right);
  }

  public static bool operator ==(SelectClipPathRecord left, SelectClipPathRecord right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode()
  {
    // Mixes the base hash with the mode's hash, so records that differ only in mode usually get
    // different hashes.
    return base.GetHashCode() * -1521134295 + EqualityComparer<CombineMode>.Default.GetHashCode(this.mode);
  }

  public override bool Equals(object obj)
  {
    return this.Equals(obj as SelectClipPathRecord);
  }

  public sealed override bool Equals(EmfRecord other)
  {
    return ((object) this).Equals((object) other);
  }

  public bool Equals(SelectClipPathRecord other)
  {
    // Matches when both are the same instance, or when the base record state and the mode are both
    // equal.
    return (object) this == (object) other || base.Equals((EmfRecord) other) && EqualityComparer<CombineMode>.Default.Equals(this.mode, other.mode);
  }

  public override EmfRecord CloneRecord() => (EmfRecord) new SelectClipPathRecord(this);
}
