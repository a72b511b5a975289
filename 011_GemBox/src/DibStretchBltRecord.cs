using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
[External.Wmf.WmfRecord(Type = WmfRecordType.META_DIBSTRETCHBLT, SizeIsVariable = true)]
internal sealed class DibStretchBltRecord : DibRecordBase
{
    private short left;
    private short top;
    private short width;
    private short height;

    public DibStretchBltRecord() { }

    public short GetLeft() => left;

    public void SetLeft(short value) => left = value;

    public short GetTop() => top;

    public void SetTop(short value) => top = value;

    public short GetWidth() => width;

    public void SetWidth(short value) => width = value;

    public short GetHeight() => height;

    public void SetHeight(short value) => height = value;

    [SpecialName]
    public override short LeftValue() => GetLeft();

    [SpecialName]
    public override short __ndfde4ffb48005375db408cb8() => GetTop();

    [SpecialName]
    public override short WidthValue() => GetWidth();

    [SpecialName]
    public override short HeightValue() => GetHeight();

    public override void WriteTo(BinaryWriter writer)
    {
        // The size is 26 plus txg's own size, or 26 plus 2 when txg is null. The extra 2 matches
        // the zero short written only in that case, giving 28 without txg.
        bjez((uint)(26 + (txg() is null
            ? 2 : txg().__nceb93d98b5709ca85327de5b())));

        base.WriteTo(writer);

        writer.Write((uint)tww());
        // Left and top always follow tww; without txg, a zero short also sits between txa and the
        // width.
        writer.Write(GetLeft());
        writer.Write(GetTop());
        writer.Write(twy());
        writer.Write(txa());
        if (txg() is null) writer.Write((short)0);
        writer.Write(GetWidth());
        writer.Write(GetHeight());
        writer.Write(txc());
        writer.Write(txe());

        // txg is serialized last, after all fixed fields.
        if (txg() is not null)
        {
            RecordSerializer.bdzy(writer, txg());
        }
    }

    /// <summary>
    /// Lists the fields in write order. Left and top always appear, matching WriteTo.
    /// </summary>
    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);

        builder.AppendLine(StringLookup.ogo(-1326184434) + tww().ToString());
        builder.AppendLine(StringLookup.ogo(-1326183079) + GetLeft().ToString());
        builder.AppendLine(StringLookup.ogo(-1326183049) + GetTop().ToString());

        builder.AppendLine(StringLookup.ogo(-1326184410) + twy().ToString());
        builder.AppendLine(StringLookup.ogo(-1326184405) + txa().ToString());
        builder.AppendLine(StringLookup.ogo(-1326183068) + GetWidth().ToString());
        builder.AppendLine(StringLookup.ogo(-1326183021) + GetHeight().ToString());
        builder.AppendLine(StringLookup.ogo(-1326184335) + txc().ToString());
        builder.AppendLine(StringLookup.ogo(-1326184349) + txe().ToString());

        if (txg() is not null)
        {
            builder.AppendLine(StringLookup.ogo(-1326184299));
            txg().__n6cdf6f6e8852b19b34a41d4b(builder);
        }
        else
        {
            builder.AppendLine(StringLookup.ogo(-1326184316));
        }
    }
}
