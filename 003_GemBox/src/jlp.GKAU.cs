/*
 * Holds several small, separate internal types. A bitmap-copy metafile record serializes its crop,
 * origin and position fields, followed by optional image data. A formula function reduces a
 * reference or matrix argument to one value and keeps only strings and errors. A record reads
 * three 16-byte blocks and writes three blocks. A descriptor has a length-checked label and
 * fixed-length byte fields. An accumulator sums booleans and numbers and counts non-empty items. A
 * further record carries one flags byte after its base fields.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_DIBBITBLT, SizeIsVariable = true)]
internal sealed class BitBltRecord : CroppedImageRecord
{
    /// <summary>
    /// These two fields feed all four size overrides below: originX is returned as both heights and
    /// originY as both widths.
    /// </summary>
    private short originX;
    private short originY;

    public BitBltRecord()
    {
    }

    public short GetOriginX()
    {
        return this.originX;
    }

    public void SetOriginX(short value)
    {
        this.originX = value;
    }

    public short GetOriginY()
    {
        return this.originY;
    }

    public void SetOriginY(short value)
    {
        this.originY = value;
    }

    public override short GetSourceHeight()
    {
        return this.GetOriginX();
    }

    public override short GetSourceWidth()
    {
        return this.GetOriginY();
    }

    public override short GetTargetHeight()
    {
        return this.GetOriginX();
    }

    public override short GetTargetWidth()
    {
        return this.GetOriginY();
    }

    public override void Write(BinaryWriter binaryWriter)
    {
        // The record size is 22 plus the image data length; with no image it is 22 plus 2 for the
        // placeholder short written below, so the size always matches the bytes written.
        this.SetByteSize((uint)(22 + ((this.GetImageData() == null) ? 2 : this.GetImageData().__nb9d1a7802542f0356cbb9202())));
        // Base fields come first, then the image source as a 32-bit value, crop top and left, and
        // the placeholder short only when there is no image. Then come originX, originY, Y and X,
        // and last the image bytes.
        base.Write(binaryWriter);
        binaryWriter.Write((uint)(int)this.GetImageSource());
        binaryWriter.Write(this.GetCropTop());
        binaryWriter.Write(this.GetCropLeft());
        if (this.GetImageData() == null)
        {
            binaryWriter.Write((short)0);
        }
        binaryWriter.Write(this.GetOriginX());
        binaryWriter.Write(this.GetOriginY());
        binaryWriter.Write(this.GetY());
        binaryWriter.Write(this.GetX());
        if (this.GetImageData() != null)
        {
            this.GetImageData().Write(binaryWriter);
        }
    }

    protected override void Describe(StringBuilder stringBuilder)
    {
        base.Describe(stringBuilder);
        stringBuilder.AppendLine(StringTable.GetLabel(-535789549) + this.GetImageSource().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789509) + this.GetCropTop().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789528) + this.GetCropLeft().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789531) + this.GetOriginX().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789484) + this.GetOriginY().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789502) + this.GetY().ToString());
        stringBuilder.AppendLine(StringTable.GetLabel(-535789456) + this.GetX().ToString());
        // With image data, a heading line and the nested description are appended and the method
        // returns early. Without image data, one different label line is appended instead.
        if (this.GetImageData() != null)
        {
            stringBuilder.AppendLine(StringTable.GetLabel(-535789458));
            this.GetImageData().Describe(stringBuilder);
            return;
        }
        stringBuilder.AppendLine(StringTable.GetLabel(-535788643));
    }
}

internal sealed class ResultResolver : FunctionBase2
{
    public ResultResolver()
    {
    }

    public override Expression ResolveValue(int row, int column, Expression argument)
    {
        Expression value = argument;
        // A reference is narrowed to the value at its first index, and a matrix to its element at
        // row 0, column 0, so the checks below see a single value.
        if (value is ReferenceValue)
        {
            ReferenceValue reference = (ReferenceValue)value;
            value = reference.__n6275e2267f48dc208c95dea9(reference.FirstIndex());
        }
        else if (value is IGridMatrix)
        {
            value = ((IGridMatrix)value).GetColumn(0, 0);
        }
        // Strings and errors pass through unchanged. Numbers, booleans and every other kind of
        // value all become the fixed StringPtg.bkun result.
        if (value is StringPtg)
        {
            return value;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        return StringPtg.bkun;
    }
}

internal sealed class NaturalLogFunction : MathFunctionBase
{
    public NaturalLogFunction()
    {
    }

    public override double NaturalLog(double value)
    {
        // Math.Log returns negative infinity for 0 and NaN for negative input, so no exception
        // comes from here.
        return Math.Log(value);
    }
}

internal sealed class KeyBlockRecord : BinaryRecordBase, IPostWriter
{
    public KeyBlockRecord()
    {
        // Both constructors end with these same five default assignments.
        this.agxx(-1);
        this.agxz(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd.daui);
        this.agyb(default(BoxFlags?));
        this.agxv(null);
        this.agyd(dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd.Token5);
    }

    public KeyBlockRecord(IBinaryReader reader)
    {
        // Three 16-byte buffers are read in sequence and handed to three setters. Only the first
        // goes through the length check in ValidateBlockOne.
        byte[] array = new byte[16];
        reader.ReadFully(array);
        this.ValidateBlockOne(array);
        byte[] array2 = new byte[16];
        reader.ReadFully(array2);
        this.__n8089c82bdddee85a5694a8f9(array2);
        byte[] array3 = new byte[16];
        reader.ReadFully(array3);
        this.__ndbd4ab19656e9d93c032999a(array3);
        this.agxx(-1);
        this.agxz(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd.daui);
        this.agyb(default(BoxFlags?));
        this.agxv(null);
        this.agyd(dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd.Token5);
    }

    protected override void ValidateBlockOne(byte[] value)
    {
        // Rejects null or any length other than 16 before the base handling runs; a 15-byte array,
        // for example, throws EncryptionException.
        if (value == null || value.Length != 16)
        {
            throw new EncryptionException(StringTable.GetLabel(-535711599));
        }
        base.ValidateBlockOne(value);
    }

    public void WriteBlocks(BinaryWriter2 binaryWriter)
    {
        // The three blocks are written back-to-back with no separator or length prefix.
        byte[] value = this.__ne79971bcebf5f90a7e8c54d0();
        binaryWriter.Write(value);
        byte[] value2 = this.__n64b0966b31ac7b20d40c0ced();
        binaryWriter.Write(value2);
        byte[] value3 = this.__n61499b01276711fef818ddc8();
        binaryWriter.Write(value3);
    }
}

internal class StyleDescriptor
{
    private string label;
    private byte[] salt;
    private byte[] iv;
    private byte[] hashA;
    private byte[] hashB;
    private byte[] tag;

    internal StyleDescriptor(string text)
    {
        // The constructor stores the text without checks, so the 1-to-31-character rule of
        // SetLabel applies only to later changes.
        this.label = text;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        // Null or empty throws. A 31-character label is accepted and a 32-character one throws.
        if (value == null || value.Length == 0)
        {
            throw new CompoundFileException(StringTable.GetLabel(-535784812));
        }
        if (value.Length > 31)
        {
            throw new CompoundFileException(StringTable.GetLabel(-535784785));
        }
        this.label = value;
    }

    internal byte[] GetSalt()
    {
        // Every byte field goes through the same two CompoundDocument helpers with its own fixed
        // length: 16 for salt, 4 for iv and tag, 8 for each hash.
        return CompoundDocument.aiji(this.salt, 16);
    }

    internal void SetSalt(byte[] value)
    {
        CompoundDocument.aijj(value, 16, ref this.salt);
    }

    internal byte[] GetIv()
    {
        return CompoundDocument.aiji(this.iv, 4);
    }

    internal void SetIv(byte[] value)
    {
        CompoundDocument.aijj(value, 4, ref this.iv);
    }

    internal byte[] GetHashA()
    {
        return CompoundDocument.aiji(this.hashA, 8);
    }

    internal void SetHashA(byte[] value)
    {
        CompoundDocument.aijj(value, 8, ref this.hashA);
    }

    internal byte[] GetHashB()
    {
        return CompoundDocument.aiji(this.hashB, 8);
    }

    internal void SetHashB(byte[] value)
    {
        CompoundDocument.aijj(value, 8, ref this.hashB);
    }

    internal byte[] GetTag()
    {
        return CompoundDocument.aiji(this.tag, 4);
    }

    internal void SetTag(byte[] value)
    {
        CompoundDocument.aijj(value, 4, ref this.tag);
    }
}

internal sealed class TotalAccumulator : INodeLink
{
    private double total;
    private uint count;

    public TotalAccumulator()
    {
    }

    public object Variance()
    {
        // Returns the running sum, boxed as object; no variance is computed from it.
        return this.total;
    }

    public uint Count()
    {
        return this.count;
    }

    public void Add(WorksheetItem item)
    {
        // True adds 1 and false adds 0, numeric values add their value, and other kinds leave the
        // sum unchanged. Every non-empty item is counted, so true, 2.5, a text value and an empty
        // value give total 3.5 and count 3.
        CalcValue value = item.GetContext();
        BooleanNode boolean = value as BooleanNode;
        if (boolean != null)
        {
            this.total += boolean.adsj() ? 1d : 0d;
        }
        else
        {
            NumericValue number = value as NumericValue;
            if (number != null)
            {
                this.total += number.GetValue4();
            }
        }
        if (!(value is EmptyValue))
        {
            this.count++;
        }
    }

    public void Merge(INodeLink other)
    {
        // Null or any other INodeLink type throws ArgumentException. Otherwise both counts and
        // totals are summed, so the result does not depend on which accumulator merges into which,
        // apart from floating-point rounding.
        TotalAccumulator accumulator = other as TotalAccumulator;
        if (accumulator == null)
        {
            throw new ArgumentException(StringTable.GetLabel(-535045466), StringTable.GetLabel(-535045599));
        }
        this.count += accumulator.count;
        this.total += accumulator.total;
    }
}

internal sealed class ByteValueRecord2 : eny
{
    private byte flags;

    public ByteValueRecord2(BinaryRecordReader reader) : base(reader)
    {
        // The flags byte is read after the base fields, the same position WriteFields writes it
        // in.
        this.SetFlags(reader.bmzc());
    }

    public override int GetRecordType()
    {
        return 370;
    }

    public byte GetFlags()
    {
        return this.flags;
    }

    public void SetFlags(byte value)
    {
        this.flags = value;
    }

    protected override void WriteFields(BinaryBitWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(this.GetFlags());
    }
}
