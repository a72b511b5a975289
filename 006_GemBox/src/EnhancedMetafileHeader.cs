/*
 * Models the enhanced-metafile header record: bounds, frame, signature, format, version, counts,
 * device and millimetre sizes, and an optional description. A factory derives these values from a
 * page size in points and a DPI. WriteBody emits them in a fixed layout, and further helpers turn
 * the stored sizes back into a DPI and a point-space transform. Subclasses may append data through
 * WriteExtraData and redefine the physical size through ComputeDeviceSize. Equality, hashing and
 * printing cover every field plus the base record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

internal class EnhancedMetafileHeader : EmfRecord
{
  private BoundingBox3 bounds;
  private BoundingBox3 frame;
  private EmfSignature signature;
  private MetaFormat metaFormat;
  private uint version;
  private uint byteSize;
  private ushort colorCount;
  private uint recordCount;
  private uint handleCount;
  private uint reserved;
  private IntSize deviceSize;
  private IntSize millimeterSize;
  private string description;

  /// <summary>
  /// Signature and format get the enhanced defaults first. The format is then overwritten by the
  /// argument, while the signature keeps its default.
  /// </summary>
  protected EnhancedMetafileHeader(
    uint length,
    EmfRecordType type,
    BoundingBox3 bounds,
    BoundingBox3 frame,
    MetaFormat metaFormat,
    uint version,
    uint byteSize,
    ushort colorCount,
    uint recordCount,
    uint handleCount,
    uint reserved,
    IntSize deviceSize,
    IntSize millimeterSize,
    string description)
    : base(type, length)
  {
    this.signature = EmfSignature.ENHMETA_SIGNATURE;
    this.metaFormat = MetaFormat.META_FORMAT_ENHANCED;
    this.SetBounds(bounds);
    this.SetFrame(frame);
    this.SetMetaFormat(metaFormat);
    this.SetVersion(version);
    this.SetByteSize(byteSize);
    this.SetColorCount(colorCount);
    this.SetRecordCount(recordCount);
    this.SetHandleCount(handleCount);
    this.SetReserved(reserved);
    this.SetDeviceSize(deviceSize);
    this.SetMillimeterSize(millimeterSize);
    this.Description = description;
  }

  protected EnhancedMetafileHeader(EnhancedMetafileHeader other)
    : base((EmfRecord) other)
  {
    this.bounds = other.bounds;
    this.frame = other.frame;
    this.signature = other.signature;
    this.metaFormat = other.metaFormat;
    this.version = other.version;
    this.byteSize = other.byteSize;
    this.colorCount = other.colorCount;
    this.recordCount = other.recordCount;
    this.handleCount = other.handleCount;
    this.reserved = other.reserved;
    this.deviceSize = other.deviceSize;
    this.millimeterSize = other.millimeterSize;
    this.description = other.description;
  }

  protected override Type GetRecordType() => typeof (EnhancedMetafileHeader);

  /// <summary>
  /// Multiplies by 2540/72, the hundredths of a millimetre in one point, and rounds up: 1 pt gives
  /// 35.28, stored as 36.
  /// </summary>
  private static int PointsToHundredthsOfMillimeter(double points) => (int) Math.Ceiling(points * 35.27777777777778);

  private static double PointsToInches(double points) => points / 72.0;

  /// <summary>
  /// The dpi, not the points, goes through PointsToInches, giving points * dpi / 72. For example,
  /// 10 pt at 96 dpi is 13.33, rounded up to 14 pixels.
  /// </summary>
  private static int PointsToPixels(double points, double dpi)
  {
    return (int) Math.Ceiling(points * PointsToInches(dpi));
  }

  private static double MillimetersPerPixel(double dpi) => 25.4 / dpi;

  /// <summary>
  /// Computes pixels * 25.4 / dpi and rounds up: 100 pixels at 96 dpi are 26.46 mm, stored as 27.
  /// </summary>
  private static int PixelsToMillimeters(int pixels, double dpi) => (int) Math.Ceiling((double) pixels * MillimetersPerPixel(dpi));

  public BoundingBox3 GetBounds() => this.bounds;

  public void SetBounds(BoundingBox3 value) => this.bounds = value;

  public BoundingBox3 GetFrame() => this.frame;

  public void SetFrame(BoundingBox3 value) => this.frame = value;

  public EmfSignature GetSignature() => this.signature;

  public void SetSignature(EmfSignature value) => this.signature = value;

  public MetaFormat GetMetaFormat() => this.metaFormat;

  public void SetMetaFormat(MetaFormat value) => this.metaFormat = value;

  public uint GetVersion() => this.version;

  public void SetVersion(uint value) => this.version = value;

  public uint GetByteSize() => this.byteSize;

  public void SetByteSize(uint value) => this.byteSize = value;

  public ushort GetColorCount() => this.colorCount;

  public void SetColorCount(ushort value) => this.colorCount = value;

  public uint GetRecordCount() => this.recordCount;

  public void SetRecordCount(uint value) => this.recordCount = value;

  public uint GetHandleCount() => this.handleCount;

  public void SetHandleCount(uint value) => this.handleCount = value;

  public uint GetReserved() => this.reserved;

  public void SetReserved(uint value) => this.reserved = value;

  public IntSize GetDeviceSize() => this.deviceSize;

  public void SetDeviceSize(IntSize value) => this.deviceSize = value;

  public IntSize GetMillimeterSize() => this.millimeterSize;

  public void SetMillimeterSize(IntSize value) => this.millimeterSize = value;

  public string Description
  {
    get => this.description;
    set => this.description = value;
  }

  public static EnhancedMetafileHeader Create(
    BoundingBox3 bounds,
    BoundingBox3 frame,
    uint version,
    uint byteSize,
    IntSize deviceSize,
    IntSize millimeterSize)
  {
    // Length is fixed at 88, the same minimum the description checks below use. Colour, record and
    // handle counts, the reserved value and the description start as zero or null.
    return new EnhancedMetafileHeader(88U, EmfRecordType.EMR_HEADER, bounds, frame, MetaFormat.META_FORMAT_ENHANCED, version, byteSize, (ushort) 0, 0U, 0U, 0U, deviceSize, millimeterSize, (string) null);
  }

  public static EnhancedMetafileHeader CreateForDevice(SizeD size, Vector2 dpi)
  {
    // The device size is always 1920 by 1080 pixels whatever the page size, and its millimetre
    // size is derived from those pixels at the given dpi.
    IntSize deviceSize = IntSize.Create(1920, 1080);
    // Bounds and frame are inclusive rectangles, hence the -1. A page 10 pt wide at 96 dpi gets
    // right bound 14 - 1 = 13 pixels and a frame right edge of 353 - 1 = 352 hundredths of a
    // millimetre.
    return EnhancedMetafileHeader.Create(BoundingBox3.Create(0, 0, EnhancedMetafileHeader.PointsToPixels(size.GetWidth(), (double) dpi.X) - 1, EnhancedMetafileHeader.PointsToPixels(size.GetHeight(), (double) dpi.Y) - 1), BoundingBox3.Create(0, 0, EnhancedMetafileHeader.PointsToHundredthsOfMillimeter(size.GetWidth()) - 1, EnhancedMetafileHeader.PointsToHundredthsOfMillimeter(size.GetHeight()) - 1), 0U, 0U, deviceSize, IntSize.Create(EnhancedMetafileHeader.PixelsToMillimeters(deviceSize.Width(), (double) dpi.X), EnhancedMetafileHeader.PixelsToMillimeters(deviceSize.Height(), (double) dpi.Y)));
  }

  /// <summary>
  /// Fields go out in a fixed order. The signature written is always the constant, not the stored
  /// field. The description, when present, comes after any subclass data.
  /// </summary>
  protected sealed override void WriteBody(Stream stream)
  {
    this.GetBounds().Write(stream);
    this.GetFrame().Write(stream);
    StreamExtensions6.WriteEnum<EmfSignature>(stream, EmfSignature.ENHMETA_SIGNATURE);
    StreamExtensions6.WriteEnum<MetaFormat>(stream, this.GetMetaFormat());
    StreamExtensions6.WriteUInt32(stream, this.GetVersion());
    StreamExtensions6.WriteUInt32(stream, this.GetByteSize());
    StreamExtensions6.WriteUInt16(stream, this.GetColorCount());
    // A 16-bit zero is always written after the colour count, whatever the fields hold.
    StreamExtensions6.WriteUInt16(stream, (ushort) 0);
    StreamExtensions6.WriteUInt32(stream, this.GetRecordCount());
    StreamExtensions6.WriteUInt32(stream, this.GetHandleCount());
    StreamExtensions6.WriteUInt32(stream, this.GetReserved());
    this.GetDeviceSize().Write(stream);
    this.GetMillimeterSize().Write(stream);
    this.WriteExtraData(stream);
    if (this.Description == null)
      return;
    StreamExtensions6.WriteUnicodeString(stream, this.Description);
  }

  /// <summary>
  /// Empty hook that subclasses override to write data between the millimetre size and the
  /// description.
  /// </summary>
  protected virtual void WriteExtraData(Stream stream)
  {
  }

  /// <summary>
  /// By default the physical size is the stored millimetre size. GetDpi and GetDeviceTransform both
  /// depend on it, so an override changes their results.
  /// </summary>
  protected virtual SizeD ComputeDeviceSize()
  {
    IntSize size = this.GetMillimeterSize();
    int width = size.Width();
    int height = size.Height();
    return new SizeD((double) width, (double) height);
  }

  public Bounds GetBoundsInches()
  {
    BoundingBox3 frame = this.GetFrame();
    // 0.0283464... is 72/2540, turning hundredths of a millimetre into points: a frame edge at
    // 2540 maps to about 72.
    return new Bounds((double) frame.GetLeft() * 0.028346456692913385, (double) frame.GetTop() * 0.028346456692913385, (double) frame.GetRight() * 0.028346456692913385, (double) frame.GetBottom() * 0.028346456692913385);
  }

  private Vector2 GetDpi()
  {
    IntSize device = this.GetDeviceSize();
    SizeD size = this.ComputeDeviceSize();
    // Pixels per inch on each axis, as pixels * 25.4 / millimetres: 1920 pixels over 508 mm give
    // 96. A zero millimetre size yields infinity or NaN from the floating-point division rather
    // than an exception.
    return new Vector2((float) (device.Width() * 25.4 / size.GetWidth()), (float) (device.Height() * 25.4 / size.GetHeight()));
  }

  public float GetMaxDpi()
  {
    // Takes the larger of the two axis resolutions.
    Vector2 dpi = this.GetDpi();
    return Math.Max(dpi.X, dpi.Y);
  }

  public Matrix3x2 GetDeviceTransform()
  {
    SizeD size = this.ComputeDeviceSize();
    IntSize device = this.GetDeviceSize();
    BoundingBox3 frame = this.GetFrame();
    // The scale is millimetres per pixel times 72/25.4, which is points per pixel: 508 mm over
    // 1920 pixels gives 0.75. The translation moves the frame's left and top edges to zero,
    // converting hundredths of a millimetre to points.
    return new Matrix3x2((float) size.GetWidth() / device.Width() * 72f / 25.4f, 0.0f, 0.0f, (float) size.GetHeight() / device.Height() * 72f / 25.4f, frame.GetLeft() != 0 ? -frame.GetLeft() * 72f / 2540f : 0.0f, frame.GetTop() != 0 ? -frame.GetTop() * 72f / 2540f : 0.0f);
  }

  private static uint GetDescriptionOffset(uint size, uint offset, uint count)
  {
    // Returns 88 when the record is shorter than 88 bytes. Otherwise it returns the offset if
    // count two-byte units fit between 88 and the record size, else the record size. For example,
    // size 108 with offset 88 and count 10 ends at 108 and yields 88, while count 11 ends at 110
    // and yields 108.
    uint result = 88U;
    if (size < 88U)
      return result;
    result = size;
    if (offset >= 88U && offset + count * 2U <= size)
      result = offset;
    return result;
  }

  private static void SkipData(Stream stream, SeekInfo info)
  {
    // Seeks forward from the current position by the offset only when both offset and length are
    // non-zero; otherwise the stream stays where it is.
    if (info.GetOffset() != 0U && info.GetLength() != 0U)
      stream.Seek((long) info.GetOffset(), SeekOrigin.Current);
  }

  private string ReadDescription(Stream stream, uint offset, uint count)
  {
    // Applies the same bounds check as GetDescriptionOffset against this record's size. It then
    // reads count * 2 bytes from the stream's current position, not from the offset. Out-of-range
    // values give null.
    return offset >= 88U && offset + count * 2U <= this.GetSize() ? StreamExtensions6.ReadUnicodeString(stream, (int) count * 2) : (string) null;
  }

  public override string ToString()
  {
    StringBuilder output = new StringBuilder(ResourceStrings.GetString(-1865245864));
    output.Append(ResourceStrings.GetString(-1865244562));
    if (this.PrintMembers(output))
      output.Append(' ');
    output.Append('}');
    return output.ToString();
  }

  protected override bool PrintMembers(StringBuilder output)
  {
    // A separator is added only when the base printed members. This method always returns true, so
    // ToString adds a space before the closing brace.
    if (base.PrintMembers(output))
      output.Append(ResourceStrings.GetString(-1865244128));
    output.Append(ResourceStrings.GetString(-1865242704));
    output.Append(this.GetBounds().ToString());
    output.Append(ResourceStrings.GetString(-1865245776));
    output.Append(this.GetFrame().ToString());
    output.Append(ResourceStrings.GetString(-1865245777));
    output.Append(this.GetSignature().ToString());
    output.Append(ResourceStrings.GetString(-1865243518));
    output.Append(this.GetMetaFormat().ToString());
    output.Append(ResourceStrings.GetString(-1865245798));
    output.Append(this.GetVersion().ToString());
    output.Append(ResourceStrings.GetString(-1865245815));
    output.Append(this.GetByteSize().ToString());
    output.Append(ResourceStrings.GetString(-1865245722));
    output.Append(this.GetColorCount().ToString());
    output.Append(ResourceStrings.GetString(-1865245741));
    output.Append(this.GetRecordCount().ToString());
    output.Append(ResourceStrings.GetString(-1865245749));
    output.Append(this.GetHandleCount().ToString());
    output.Append(ResourceStrings.GetString(-1865246175));
    output.Append(this.GetReserved().ToString());
    output.Append(ResourceStrings.GetString(-1865246181));
    output.Append(this.GetDeviceSize().ToString());
    output.Append(ResourceStrings.GetString(-1865246199));
    output.Append(this.GetMillimeterSize().ToString());
    output.Append(ResourceStrings.GetString(-1865243615));
    // Appended as an object, so a null description adds nothing.
    output.Append((object) this.Description);
    return true;
  }

  public static bool operator !=(EnhancedMetafileHeader left, EnhancedMetafileHeader right)
  {
    return !(left == right);
  }

  public static bool operator ==(EnhancedMetafileHeader left, EnhancedMetafileHeader right)
  {
    return (object) left == (object) right || (object) left != null && left.Equals(right);
  }

  public override int GetHashCode()
  {
    // Folds the base hash and every field, the description included, using the same multiplier, so
    // records that Equals treats as equal hash alike.
    return ((((((((((((base.GetHashCode() * -1521134295 + EqualityComparer<BoundingBox3>.Default.GetHashCode(this.bounds)) * -1521134295 + EqualityComparer<BoundingBox3>.Default.GetHashCode(this.frame)) * -1521134295 + EqualityComparer<EmfSignature>.Default.GetHashCode(this.signature)) * -1521134295 + EqualityComparer<MetaFormat>.Default.GetHashCode(this.metaFormat)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.version)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.byteSize)) * -1521134295 + EqualityComparer<ushort>.Default.GetHashCode(this.colorCount)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.recordCount)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.handleCount)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.reserved)) * -1521134295 + EqualityComparer<IntSize>.Default.GetHashCode(this.deviceSize)) * -1521134295 + EqualityComparer<IntSize>.Default.GetHashCode(this.millimeterSize)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.description);
  }

  public override bool Equals(object obj)
  {
    return this.Equals(obj as EnhancedMetafileHeader);
  }

  public sealed override bool Equals(EmfRecord obj) => this.Equals((object) obj);

  /// <summary>
  /// Virtual so subclasses can compare extra data. The same-instance check comes first, then the
  /// base record, then each field in declaration order.
  /// </summary>
  public virtual bool Equals(EnhancedMetafileHeader other)
  {
    return (object) this == (object) other || base.Equals((EmfRecord) other) && EqualityComparer<BoundingBox3>.Default.Equals(this.bounds, other.bounds) && EqualityComparer<BoundingBox3>.Default.Equals(this.frame, other.frame) && EqualityComparer<EmfSignature>.Default.Equals(this.signature, other.signature) && EqualityComparer<MetaFormat>.Default.Equals(this.metaFormat, other.metaFormat) && EqualityComparer<uint>.Default.Equals(this.version, other.version) && EqualityComparer<uint>.Default.Equals(this.byteSize, other.byteSize) && EqualityComparer<ushort>.Default.Equals(this.colorCount, other.colorCount) && EqualityComparer<uint>.Default.Equals(this.recordCount, other.recordCount) && EqualityComparer<uint>.Default.Equals(this.handleCount, other.handleCount) && EqualityComparer<uint>.Default.Equals(this.reserved, other.reserved) && EqualityComparer<IntSize>.Default.Equals(this.deviceSize, other.deviceSize) && EqualityComparer<IntSize>.Default.Equals(this.millimeterSize, other.millimeterSize) && EqualityComparer<string>.Default.Equals(this.description, other.description);
  }

  /// <summary>
  /// The copy constructor copies every field, so the clone keeps the stored signature, not only the
  /// default.
  /// </summary>
  public override EmfRecord Clone() => (EmfRecord) new EnhancedMetafileHeader(this);
}
