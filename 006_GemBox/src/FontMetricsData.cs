using System;

internal sealed class FontMetricsData
{
    private bool isBold;
    private string fontName;
    private string fontFamily;
    private string fontStyle;
    private double fontSize;
    private int weight;
    private int ascent;
    private int descent;
    private int leading;

    private PackedId[] glyphs = System.Array.Empty<PackedId>();
    private System.Collections.Generic.Dictionary<int, byte> glyphCodes = new System.Collections.Generic.Dictionary<int, byte>();

    public FontMetricsData() : base()
    {
    }

    public bool GetIsBold()
    {
        return isBold;
    }

    public void SetIsBold(bool value)
    {
        isBold = value;
    }

    public string GetFontName()
    {
        return fontName;
    }

    public void SetFontName(string value)
    {
        fontName = value;
    }

    public string GetFontFamily()
    {
        return fontFamily;
    }

    public void SetFontFamily(string value)
    {
        fontFamily = value;
    }

    public string GetFontStyle()
    {
        return fontStyle;
    }

    public void SetFontStyle(string value)
    {
        fontStyle = value;
    }

    public double GetFontSize()
    {
        return fontSize;
    }

    public void SetFontSize(double value)
    {
        fontSize = value;
    }

    public int GetWeight()
    {
        return weight;
    }

    public void SetWeight(int value)
    {
        weight = value;
    }

    public int GetAscent()
    {
        return ascent;
    }

    public void SetAscent(int value)
    {
        ascent = value;
    }

    public int GetDescent()
    {
        return descent;
    }

    public void SetDescent(int value)
    {
        descent = value;
    }

    public int GetLeading()
    {
        return leading;
    }

    public void SetLeading(int value)
    {
        leading = value;
    }

    public PackedId[] Glyphs
    {
        get
        {
            return glyphs;
        }
        set
        {
            glyphs = value;
        }
    }

    public System.Collections.Generic.Dictionary<int, byte> GlyphCodes
    {
        get
        {
            return glyphCodes;
        }
        set
        {
            glyphCodes = value;
        }
    }
}
