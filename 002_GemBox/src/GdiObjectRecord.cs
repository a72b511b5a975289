/*
 * Wraps one drawing record whose parameter packs a split flag in bit 15, an object kind in bits
 * 8–14 and a slot index in the low byte. Read either parses a whole record at once or gathers
 * chunks in a shared dictionary until the declared total arrives, and ReadRecord then picks the
 * payload parser by kind. Applying a record to a render state stores its payload under the slot
 * index, and equality and hashing combine the base element with the payload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

sealed class GdiObjectRecord : DrawingElement, IEquatable<GdiObjectRecord>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  readonly RecordBase payload;

  public GdiObjectRecord(ElementKind type, ushort parameter, uint size, uint dataSize, RecordBase payload)
    : base(type, parameter, size, dataSize)
  {
    this.payload = payload;
  }

  protected GdiObjectRecord(GdiObjectRecord other)
    : base((DrawingElement) other)
  {
    this.payload = other.payload;
  }

  protected override Type GetRecordType() => typeof (GdiObjectRecord);

  /// <summary>
  /// aoee() is the parameter, as Deconstruct shows; for parameter 0x8305 these three methods give
  /// true, kind value 3 and index 5.
  /// </summary>
  public bool IsExtended() => ((int) this.aoee() & 32768) != 0;

  public edr GetKind() => (edr) (((int) this.aoee() & 32512) >> 8);

  public byte GetIndex() => (byte) this.aoee();

  public RecordBase GetPayload() => this.payload;

  /// <summary>
  /// Returns null while a split record is still incomplete, so callers must skip nulls; data
  /// carries partial buffers from call to call and must be the same dictionary for every chunk.
  /// </summary>
  public static GdiObjectRecord Read(
    Stream stream,
    ElementKind type,
    ushort parameter,
    uint size,
    uint dataSize,
    Dictionary<uint, PooledStreamContent> data)
  {
    byte key = (byte) parameter;
    bool flag = ((int) parameter & 32768) != 0;
    PooledStreamContent content;
    if (!data.TryGetValue((uint) key, out content))
    {
      // A record with no pending buffer and bit 15 clear is complete, so it is parsed straight
      // from the stream.
      if (!flag)
        return GdiObjectRecord.ReadRecord(stream, type, parameter, size, dataSize);
      // The first chunk of a split record only opens a buffer, and nothing is returned until the
      // rest arrives.
      content = PooledStreamContent.ReadFromStream(stream, type, parameter, size, dataSize);
      data.Add((uint) content.Type(), content);
      return (GdiObjectRecord) null;
    }
    // Each later chunk supplies dataSize - 4 bytes: for a dataSize of 1004, 1000 bytes are
    // appended after those already buffered.
    uint num1 = dataSize - 4U;
    // With bit 15 set, the next four bytes replace dataSize with the value used for parsing below.
    if (flag)
      dataSize = StreamExtensions5.ReadUInt32(stream);
    stream.ReadExactly(content.Data(), (int) content.Length(), (int) num1);
    content.SetLength(content.Length() + num1);
    content.aoeh(content.aoeg() + num1);
    // While bit 15 is set and the buffer is still shorter than the total held by content.aoei(),
    // more chunks are expected.
    if (flag && (long) content.Length() < (long) content.aoei())
      return (GdiObjectRecord) null;
    // The gathered bytes are parsed as one record sized dataSize plus the 12-byte header; the
    // buffer is removed and disposed only after parsing succeeds.
    MemoryStream memoryStream = new MemoryStream(content.Data(), 0, (int) content.Length());
    try
    {
      GdiObjectRecord record = GdiObjectRecord.ReadRecord((Stream) memoryStream, type, parameter, dataSize + 12U, dataSize);
      data.Remove((uint) content.Type());
      content.Dispose();
      return record;
    }
    finally
    {
      if (memoryStream != null)
        memoryStream.Dispose();
    }
  }

  /// <summary>
  /// Chooses the parser from bits 8–14 of parameter; kinds without a case fall to fgu.axjz, which
  /// also receives dataSize.
  /// </summary>
  static GdiObjectRecord ReadRecord(
    Stream stream,
    ElementKind type,
    ushort parameter,
    uint size,
    uint dataSize)
  {
    edr edr = (edr) (((int) parameter & 32512) >> 8);
    RecordBase record;
    switch (edr)
    {
      case edr.Path:
        record = (RecordBase) bth.aaox(stream);
        break;
      case edr.Image:
        record = (RecordBase) dwp.anjg(stream, dataSize);
        break;
      case edr.Brush:
        record = (RecordBase) ResourceKey.atko(stream);
        break;
      case edr.Pen:
        record = (RecordBase) StrokeStyle.Read(stream);
        break;
      case edr.Font:
        record = (RecordBase) coq.affa(stream);
        break;
      default:
        record = fgu.axjz(stream, (object) edr, dataSize);
        break;
    }
    RecordBase payload = record;
    return new GdiObjectRecord(type, parameter, size, dataSize, payload);
  }

  /// <summary>
  /// Packs the kind and index as kind &lt;&lt; 8 | index, so kind 2 with index 7 gives 0x0207; bit
  /// 15 stays clear, and size is the 12-byte header plus the size the payload reports.
  /// </summary>
  public static GdiObjectRecord Create(edr objectType, RecordBase objectValue, byte objectIndex)
  {
    uint dataSize = objectValue.__ne50c5428b8499488721baab8();
    return new GdiObjectRecord((ElementKind) (ushort) 16392 /*0x4008*/, (ushort) ((uint) objectType << 8 | (uint) objectIndex), 12U + dataSize, dataSize, objectValue);
  }

  /// <summary>
  /// Makes the payload the resource for this record's slot index in the render state.
  /// </summary>
  public override void __nea8dcac322bcebc51ac1b747(RenderState4 state)
  {
    state.SetResource<RecordBase>(this.GetIndex(), this.GetPayload());
  }

  protected override void __nbed1cf21110f12aea916a81a(Stream os)
  {
    this.GetPayload().__nd4e97f000d0a79a4b0a48f39(os);
  }

  public override string ToString()
  {
    StringBuilder stringBuilder = new StringBuilder(ResourceStrings.ResolveString(1898431246));
    stringBuilder.Append(ResourceStrings.ResolveString(1898437097));
    // A space is added before the closing brace only when fields were written, and AppendFields
    // here always returns true.
    if (this.AppendFields(stringBuilder))
      stringBuilder.Append(' ');
    stringBuilder.Append('}');
    return stringBuilder.ToString();
  }

  protected override bool AppendFields(StringBuilder strBld)
  {
    if (base.AppendFields(strBld))
      strBld.Append(ResourceStrings.ResolveString(1898437567));
    strBld.Append(ResourceStrings.ResolveString(1898431290));
    strBld.Append(this.IsExtended().ToString());
    strBld.Append(ResourceStrings.ResolveString(1898431269));
    strBld.Append(this.GetKind().ToString());
    strBld.Append(ResourceStrings.ResolveString(1898431315));
    strBld.Append(this.GetIndex().ToString());
    strBld.Append(ResourceStrings.ResolveString(1898431359));
    strBld.Append((object) this.GetPayload());
    return true;
  }

  public static bool operator !=(GdiObjectRecord left, GdiObjectRecord right) => !(left == right);

  public static bool operator ==(GdiObjectRecord left, GdiObjectRecord right)
  {
    // Reference equality first covers two nulls; otherwise a null left side gives false.
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode()
  {
    return base.GetHashCode() * -1521134295 + EqualityComparer<RecordBase>.Default.GetHashCode(this.payload);
  }

  public override bool Equals(object obj) => this.Equals(obj as GdiObjectRecord);

  public sealed override bool Equals(DrawingElement other) => this.Equals((object) other);

  public bool Equals(GdiObjectRecord other)
  {
    return (object) this == (object) other || base.Equals((DrawingElement) other) && EqualityComparer<RecordBase>.Default.Equals(this.payload, other.payload);
  }

  public override GdiObjectRecord Clone() => new GdiObjectRecord(this);

  public void Deconstruct(out ElementKind type, out ushort parameter, out uint size, out uint dataSize, out RecordBase payload)
  {
    type = this.aoed();
    parameter = this.aoee();
    size = this.aoeg();
    dataSize = this.aoei();
    payload = this.GetPayload();
  }
}
