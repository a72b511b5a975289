/*
 * Models a WMF pattern-brush record made of a style, a color-usage mode and a device-independent
 * bitmap, and serializes it after the base record header. Write first fixes the record's byte
 * length, then lets the base class write the header, then appends the fields. AppendDescription
 * adds one tab-indented line per field after the base description.
 */
using System.IO;

/// <summary>
/// The META_DIBCREATEPATTERNBRUSH record specifies a brush with a pattern specified by a device-independent bitmap (DIB).
/// </summary>
/// <remarks>
/// Reference: <see href="https://winprotocoldoc.blob.core.windows.net/productionwindowsarchives/MS-WMF/%5bMS-WMF%5d.pdf#page=89"/>
/// </remarks>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_DIBCREATEPATTERNBRUSH, SizeIsVariable = true)]
internal sealed class PatternBrushRecord : WmfRecord2
{
    private Style style;
    private ColorUsageMode colorUsage;
    private DeviceIndependentBitmap bitmapInfo;

    public Style Style()                                 => this.style;
    public void SetStyle(Style aValue)                   => this.style = aValue;
    public ColorUsageMode Hatch()                        => this.colorUsage;
    public void SetHatch(ColorUsageMode aValue)          => this.colorUsage = aValue;
    public DeviceIndependentBitmap Payload()             => this.bitmapInfo;
    public void SetPayload(DeviceIndependentBitmap aValue) => this.bitmapInfo = aValue;

    public override void Write(BinaryWriter a)
    {
        // This must run before base.Write so the header carries the final length. The length is 10
        // plus the value the bitmap reports; for example, a report of 40 gives 50.
        this.SetByteLength((uint)(10 + this.Payload().__n88a7188abeaf9d236c756bd1()));
        base.Write(a);
        // Style and the mode follow the header as two 16-bit unsigned values, in this order, and
        // the bitmap comes after them.
        a.Write((ushort)this.Style());
        a.Write((ushort)this.Hatch());
        BinaryWriterExtensions.WriteItem<DeviceIndependentBitmap>(a, this.Payload());
    }

    protected override void AppendDescription(System.Text.StringBuilder a)
    {
        base.AppendDescription(a);
        a.AppendLine("\t" + nameof(Style) + " = " + this.Style().ToString());
        a.AppendLine("\t" + nameof(Hatch) + " = " + this.Hatch().ToString());
        a.AppendLine("\t" + nameof(Payload) + " = " + this.Payload().GetName());
    }

    /// <summary>
    /// Adds a Brush4 resource built from PresetColors.ahys; none of this record's three fields is
    /// read here.
    /// </summary>
    public override void __nea8dcac322bcebc51ac1b747(DrawingContext2 a) => a.AddResource<Brush4>(PresetColors.ahys);
}
