/*
 * Holds one font's metrics, encoding data and write delegates as fixed values, and exposes them
 * through getters and an explicit IFieldSettings implementation. The constructor copies each
 * argument except unitsPerEm, which is kept only as a scale to a 1000-unit grid. ToScaledInt
 * applies that scale. Writing the font program is left to the two delegates given at construction,
 * so this class serializes nothing itself.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FontDescriptor4 : IFieldSettings
{
    private readonly double scale;
    private readonly bool isEmbedded;
    private readonly IFontFile source;
    private readonly IIntegerMap encoding;
    private readonly AdvanceWidths widths;
    private readonly ushort mappingId;
    private readonly Action<Stream> write;
    private readonly Action<Stream, bool, ICollection<int>> writeSubset;
    private readonly string fontFamily;
    private readonly FontFlags flags;
    private readonly int ascent;
    private readonly int descent;
    private readonly int capHeight;
    private readonly int stemVertical;
    private readonly int stemHorizontal;
    private readonly int boundsLeft;
    private readonly int boundsBottom;
    private readonly int boundsRight;
    private readonly int boundsTop;
    private readonly string postScriptName;
    /// <summary>
    /// Returned by GetFontWeightOption.
    /// </summary>
    private readonly FontStretch? stretch;
    /// <summary>
    /// Returned by GetFontStretchOption.
    /// </summary>
    private readonly FontStretches2? weight;
    private readonly int? leading;
    private readonly int? xHeight;
    private readonly int? italicAngle;
    private readonly int? min;
    private readonly int? max;
    private readonly int? width;
    private readonly int missingWidth;
    private readonly short rotation;
    private readonly IEncodingTable encodingTable;

    public FontDescriptor4(
        IFontFile source,
        bool isEmbedded,
        IIntegerMap encoding,
        int unitsPerEm,
        AdvanceWidths widths,
        ushort mappingId,
        Action<Stream> write,
        Action<Stream, bool, ICollection<int>> writeSubset,
        string fontFamily,
        FontFlags flags,
        int ascent,
        int descent,
        int capHeight,
        int stemVertical,
        int stemHorizontal,
        int boundsLeft,
        int boundsBottom,
        int boundsRight,
        int boundsTop,
        string postScriptName,
        FontStretch? stretch,
        FontStretches2? weight,
        int? leading,
        int? xHeight,
        int? italicAngle,
        int? min,
        int? max,
        int? width,
        int missingWidth,
        short rotation,
        IEncodingTable encodingTable)
    {
        // Maps font units to a 1000-unit space: 2048 units per em gives 0.48828125, and 1000 gives
        // 1. The division is done in double, so 0 yields infinity rather than an exception.
        this.scale = 1000.0 / unitsPerEm;
        this.isEmbedded = isEmbedded;
        this.source = source;
        this.encoding = encoding;
        this.widths = widths;
        this.mappingId = mappingId;
        this.write = write;
        this.writeSubset = writeSubset;
        this.fontFamily = fontFamily;
        this.flags = flags;
        this.ascent = ascent;
        this.descent = descent;
        this.capHeight = capHeight;
        this.stemVertical = stemVertical;
        this.stemHorizontal = stemHorizontal;
        this.boundsLeft = boundsLeft;
        this.boundsBottom = boundsBottom;
        this.boundsRight = boundsRight;
        this.boundsTop = boundsTop;
        this.postScriptName = postScriptName;
        this.stretch = stretch;
        this.weight = weight;
        this.leading = leading;
        this.xHeight = xHeight;
        this.italicAngle = italicAngle;
        this.min = min;
        this.max = max;
        this.width = width;
        this.missingWidth = missingWidth;
        this.rotation = rotation;
        this.encodingTable = encodingTable;
    }

    public double GetScale()
    {
        return this.scale;
    }

    public bool GetIsEmbedded()
    {
        return this.isEmbedded;
    }

    public IFontFile GetSource()
    {
        return this.source;
    }

    public IIntegerMap GetEncoding()
    {
        return this.encoding;
    }

    public AdvanceWidths GetWidths()
    {
        return this.widths;
    }

    public ushort GetMappingId()
    {
        return this.mappingId;
    }

    public string GetFontFamily()
    {
        return this.fontFamily;
    }

    public FontFlags GetFlags()
    {
        return this.flags;
    }

    public int GetAscent()
    {
        return this.ascent;
    }

    public int GetDescent()
    {
        return this.descent;
    }

    public int GetCapHeight()
    {
        return this.capHeight;
    }

    public int GetStemVertical()
    {
        return this.stemVertical;
    }

    public int GetStemHorizontal()
    {
        return this.stemHorizontal;
    }

    public int GetBoundsLeft()
    {
        return this.boundsLeft;
    }

    public int GetBoundsBottom()
    {
        return this.boundsBottom;
    }

    public int GetBoundsRight()
    {
        return this.boundsRight;
    }

    public int GetBoundsTop()
    {
        return this.boundsTop;
    }

    public string GetPostScriptName()
    {
        return this.postScriptName;
    }

    public FontStretch? GetFontWeightOption()
    {
        return this.stretch;
    }

    public FontStretches2? GetFontStretchOption()
    {
        return this.weight;
    }

    public int? GetLeadingOption()
    {
        return this.leading;
    }

    public int? GetXHeightOption()
    {
        return this.xHeight;
    }

    public int? GetItalicAngleOption()
    {
        return this.italicAngle;
    }

    public int? GetMinOption()
    {
        return this.min;
    }

    public int? GetMaxOption()
    {
        return this.max;
    }

    public int? GetWidthOption()
    {
        return this.width;
    }

    public int GetMissingWidth()
    {
        return this.missingWidth;
    }

    public short GetRotation()
    {
        return this.rotation;
    }

    public IEncodingTable GetEncodingTable()
    {
        return this.encodingTable;
    }

    /// <summary>
    /// Calls the delegate given at construction; if that delegate is null, this throws
    /// NullReferenceException.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        this.write(stream);
    }

    /// <summary>
    /// Passes the embed flag and glyph set unchanged to the subset delegate.
    /// </summary>
    public void WriteToSubset(Stream stream, bool embed, ICollection<int> glyphs)
    {
        this.writeSubset(stream, embed, glyphs);
    }

    /// <summary>
    /// Rounds half up after scaling: with 2048 units per em, 1229 becomes 600.1 and then 600. The
    /// cast truncates toward zero, so a negative result rounds up: -1.6 + 0.5 gives -1.
    /// </summary>
    internal int ToScaledInt(double value)
    {
        return (int)(value * this.GetScale() + 0.5);
    }

    /// <summary>
    /// True when the Symbolic bit (4) is set, whatever other flags are present.
    /// </summary>
    bool IFieldSettings.IsRequired()
    {
        return (this.GetFlags() & FontFlags.Symbolic) != 0;
    }

    string IFieldSettings.GetLabel()
    {
        return this.GetFontFamily();
    }

    string IFieldSettings.GetTooltip()
    {
        return this.GetPostScriptName();
    }

    /// <summary>
    /// Takes the weight field through GetFontStretchOption, using Normal weight when it is null,
    /// and returns its numeric weight value.
    /// </summary>
    int IFieldSettings.GetMaxLength()
    {
        return this.GetFontStretchOption().GetValueOrDefault(GemBox.Drawing.FontWeights.Normal).ToWeightValue();
    }

    /// <summary>
    /// Takes the stretch field through GetFontWeightOption and falls back to Normal stretch when it
    /// is null.
    /// </summary>
    int IFieldSettings.GetStretch()
    {
        return this.GetFontWeightOption().GetValueOrDefault(GemBox.Drawing.FontStretches.Normal).ToStretchValue();
    }

    /// <summary>
    /// True when the Italic bit (64) is set.
    /// </summary>
    bool IFieldSettings.IsReadOnly()
    {
        return (this.GetFlags() & FontFlags.Italic) != 0;
    }

    /// <summary>
    /// Returns the unscaled left bound as a double.
    /// </summary>
    double IFieldSettings.GetWidthRatio()
    {
        return this.GetBoundsLeft();
    }

    /// <summary>
    /// Returns the unscaled bottom bound as a double.
    /// </summary>
    double IFieldSettings.GetHeightRatio()
    {
        return this.GetBoundsBottom();
    }

    /// <summary>
    /// Each value is a single bit, so values combine with |. The value 16 has no member, and the
    /// last three members are bits 16, 17 and 18.
    /// </summary>
    public enum FontFlags : int
    {
        None = 0,
        FixedPitch = 1,
        Serif = 2,
        Symbolic = 4,
        Script = 8,
        Nonsymbolic = 32,
        Italic = 64,
        AllCap = 65536,
        SmallCap = 131072,
        ForceBold = 262144,
    }
}
