/*
 * Models one WMF font-creation record: it holds the logical-font fields, parses them from a
 * BinaryReader, writes them back with a word-aligned size, prints them for diagnostics and, when
 * played, turns them into a TextFont resource on the drawing context. Read and Write share one
 * layout: five 16-bit values, then eight single bytes, then the face name. Both use the same
 * default text encoding, so a name that is written decodes to the same string when read. Write
 * computes and stores the record size before the base part of the record is written.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEFONTINDIRECT, SizeIsVariable = true)]
internal sealed class CreateFontIndirectRecord : WmfRecord2
{
    private short height;
    private short width;
    private short escapement;
    private short orientation;
    private short weight;
    private bool italic;
    private bool underline;
    private bool strikeOut;
    private FontCharSet charSet;
    private FontOutPrecision outPrecision;
    private FontClipPrecision clipPrecision;
    private FontQuality quality;
    private FontPitch pitch;
    private FontFamily2 family;
    private string faceName;

    /// <summary>
    /// Defaults for a record built in code rather than read: a height of -48, weight 400, ANSI
    /// character set, TrueType-only output precision, stroke clipping, and default quality, pitch
    /// and family.
    /// </summary>
    public CreateFontIndirectRecord()
    {
        this.SetHeight(-48);
        this.SetWeight(400);
        this.SetCharSet(FontCharSet.ANSI_CHARSET);
        this.SetOutPrecision(FontOutPrecision.OUT_TT_ONLY_PRECIS);
        this.SetClipPrecision(FontClipPrecision.CLIP_STROKE_PRECIS);
        this.SetQuality(FontQuality.DEFAULT_QUALITY);
        this.SetPitch(FontPitch.DEFAULT_PITCH);
        this.SetFamily(FontFamily2.FF_DONTCARE);
    }

    public short GetHeight() => this.height;

    public void SetHeight(short value) => this.height = value;

    public short GetWidth() => this.width;

    public void SetWidth(short value) => this.width = value;

    public short GetEscapement() => this.escapement;

    public void SetEscapement(short value) => this.escapement = value;

    public short GetOrientation() => this.orientation;

    public void SetOrientation(short value) => this.orientation = value;

    public short GetWeight() => this.weight;

    public void SetWeight(short value) => this.weight = value;

    public bool GetItalic() => this.italic;

    public void SetItalic(bool value) => this.italic = value;

    public bool GetUnderline() => this.underline;

    public void SetUnderline(bool value) => this.underline = value;

    public bool GetStrikeOut() => this.strikeOut;

    public void SetStrikeOut(bool value) => this.strikeOut = value;

    public FontCharSet GetCharSet() => this.charSet;

    public void SetCharSet(FontCharSet value) => this.charSet = value;

    public FontOutPrecision GetOutPrecision() => this.outPrecision;

    public void SetOutPrecision(FontOutPrecision value) => this.outPrecision = value;

    public FontClipPrecision GetClipPrecision() => this.clipPrecision;

    public void SetClipPrecision(FontClipPrecision value) => this.clipPrecision = value;

    public FontQuality GetQuality() => this.quality;

    public void SetQuality(FontQuality value) => this.quality = value;

    public FontPitch GetPitch() => this.pitch;

    public void SetPitch(FontPitch value) => this.pitch = value;

    public FontFamily2 GetFamily() => this.family;

    public void SetFamily(FontFamily2 value) => this.family = value;

    public string FaceName
    {
        get => this.faceName;
        set => this.faceName = value;
    }

    /// <summary>
    /// One encoding serves both Read and Write, so the face-name bytes match in both directions.
    /// </summary>
    protected Encoding GetTextEncoding() => TextEncodings.GetDefault();

    public override void Read(BinaryReader reader)
    {
        this.SetHeight(reader.ReadInt16());
        this.SetWidth(reader.ReadInt16());
        this.SetEscapement(reader.ReadInt16());
        this.SetOrientation(reader.ReadInt16());
        this.SetWeight(reader.ReadInt16());
        // Only a byte of exactly 1 counts as true; 0, 2 or 255 all read as false.
        this.SetItalic(reader.ReadByte() == 1);
        this.SetUnderline(reader.ReadByte() == 1);
        this.SetStrikeOut(reader.ReadByte() == 1);
        this.SetCharSet((FontCharSet)reader.ReadByte());
        this.SetOutPrecision((FontOutPrecision)reader.ReadByte());
        this.SetClipPrecision((FontClipPrecision)reader.ReadByte());
        this.SetQuality((FontQuality)reader.ReadByte());
        // The combined pitch-and-family byte is read so the stream reaches the face name, but it
        // is not decoded, so pitch and family keep their current values.
        reader.ReadByte();

        this.FaceName = null;
        // The name takes whatever the record holds after 6 header bytes and 18 fixed bytes; for
        // example, a record of 56 bytes leaves 32 bytes of name. A record with no bytes left keeps
        // FaceName null.
        var faceNameLength = (int)this.GetByteLength() - 6 - 18;
        if (faceNameLength > 0)
        {
            var faceNameBytes = reader.ReadBytes(faceNameLength);
            // The name ends at the first NUL terminator; any padding after it is dropped.
            var decodedName = this.GetTextEncoding().GetString(faceNameBytes);
            var nulIndex = decodedName.IndexOf('\0');
            this.FaceName = nulIndex >= 0 ? decodedName.Substring(0, nulIndex) : decodedName;
        }
    }

    public override void Write(BinaryWriter writer)
    {
        // A null name is written as zero bytes. A name longer than 32 encoded bytes is rejected
        // before anything is written.
        var faceNameBytes = this.GetTextEncoding().GetBytes(this.FaceName ?? string.Empty);
        if (faceNameBytes.Length > 32)
            throw new InvalidFormatException(ResourceStrings.ResolveString(1898316481));

        // 24 is the 6 header bytes plus the 18 fixed bytes. The size is kept in 16-bit words and
        // rounded up: a name of 5 bytes gives 29 bytes, one pad byte and 15 words.
        var byteSize = 24 + faceNameBytes.Length;
        var padding = byteSize % 2 == 1 ? 1 : 0;
        var wordSize = byteSize / 2 + padding;
        // The size is stored before base.Write runs, so the base part written there sees this
        // record's computed length.
        this.SetRecordSize((uint)wordSize);

        base.Write(writer);

        writer.Write(this.GetHeight());
        writer.Write(this.GetWidth());
        writer.Write(this.GetEscapement());
        writer.Write(this.GetOrientation());
        writer.Write(this.GetWeight());
        writer.Write((byte)(this.GetItalic() ? 1 : 0));
        writer.Write((byte)(this.GetUnderline() ? 1 : 0));
        writer.Write((byte)(this.GetStrikeOut() ? 1 : 0));
        writer.Write((byte)this.GetCharSet());
        writer.Write((byte)this.GetOutPrecision());
        writer.Write((byte)this.GetClipPrecision());
        writer.Write((byte)this.GetQuality());

        var pitchByte = (byte)this.GetPitch();
        // Family goes in the high nibble and pitch in the low nibble, each masked to 4 bits;
        // family 2 with pitch 1 gives 0x21.
        var pitchAndFamily = (byte)(((byte)this.GetFamily() << 4) & 240 | pitchByte & 15);
        writer.Write(pitchAndFamily);

        writer.Write(faceNameBytes);
        // The single zero pad byte brings the record up to the even length counted in wordSize.
        if (padding > 0)
            writer.Write(new byte[padding]);
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        // Base fields come first, then one line per font field; enum fields show both the numeric
        // byte and the enum name.
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898319335) + this.GetHeight().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316310) + this.GetWidth().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316591) + this.GetEscapement().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316634) + this.GetOrientation().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316614) + this.GetWeight().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316661) + this.GetItalic().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316644) + this.GetUnderline().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316694) + this.GetStrikeOut().ToString());
        builder.AppendFormat(ResourceStrings.ResolveString(1898316672), (byte)this.GetCharSet(), this.GetCharSet().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898316763), (byte)this.GetOutPrecision(), this.GetOutPrecision().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898316779), (byte)this.GetClipPrecision(), this.GetClipPrecision().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898315829), (byte)this.GetQuality(), this.GetQuality().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898315855), (byte)this.GetPitch(), this.GetPitch().ToString()).AppendLine();
        builder.AppendFormat(ResourceStrings.ResolveString(1898315877), (byte)this.GetFamily(), this.GetFamily().ToString()).AppendLine();
        builder.AppendLine(ResourceStrings.ResolveString(1898315965) + this.FaceName);
    }

    public override void Play(DrawingContext2 context)
    {
        // Only a weight equal to FontWeights.Bold sets the bold flag, so 400 does not, and the
        // height, negative or not, is passed on unchanged. The created font is then registered as
        // a resource on the context.
        context.EnsureTransformed();
        var font = context.CreateText(this.FaceName, this.GetItalic(), new FontWeightValue(this.GetWeight()) == GemBox.Drawing.FontWeights.Bold, this.GetHeight());
        context.AddResource<TextFont>(font);
    }
}
