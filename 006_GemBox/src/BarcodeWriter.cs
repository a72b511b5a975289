/*
 * Turns a text and a barcode format into drawn bars and an optional caption. The constructor fixes
 * the text and format, and setters adjust colors, size, margins, font and flags. The first call
 * that needs an encoder makes CreateEncoder pick one for the format, and that encoder is cached.
 * Size comes from either a total width or a module size, which exclude each other, and GetBarWidth
 * turns whichever is set into the width of one pattern character. Draw paints the background, then
 * bars from the encoder's pattern of '0' and '1' characters, then the caption, using one of three
 * layouts: UPC/EAN-style with raised guard bars and split caption groups, PostNet with half-height
 * bars, and plain bars for the rest.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal sealed class BarcodeWriter
{
    private readonly BarcodeFormat2 barcodeType;
    /// <summary>
    /// Built on first use by GetEncoder. Text and barcodeType are only assigned in the constructor,
    /// so one encoder serves the writer's whole lifetime.
    /// </summary>
    private IBarcodeEncoder encoder;
    private string text;
    private double? totalWidth;
    private TextFont font;
    private BoundingBox6 margins;
    private bool showText;
    private ColorValue2 foreColor = new ColorValue2(255, 0, 0, 0);
    private ColorValue2 backColor = new ColorValue2(255, 255, 255, 255);
    /// <summary>
    /// Default sizing mode has module size set and total width null, so GetBarWidth starts at
    /// 0.0115 × 150 = 1.725 per pattern character.
    /// </summary>
    private double? moduleSize = 0.0115;
    private double height = 150;
    private bool splitTextAroundBars = true;
    /// <summary>
    /// Read only inside CreateEncoder, for CODE39/LOGMARS and Codabar. Changing it after the
    /// encoder is cached does not affect that encoder.
    /// </summary>
    private bool includeChecksum = true;
    public BarcodeWriter(string text, BarcodeFormat2 barcodeType)
    {
        this.text = text;
        this.barcodeType = barcodeType;
    }
    public string GetEncodedText()
    {
        return (GetEncoder().GetDescription());
    }
    public BarcodeFormat2 GetSymbology()
    {
        return (this.barcodeType);
    }
    public ColorValue2 GetForeColor()
    {
        return (this.foreColor);
    }
    public void SetForeColor(ColorValue2 value)
    {
        this.foreColor = value;
    }
    public ColorValue2 GetBackColor()
    {
        return (this.backColor);
    }
    public void SetBackColor(ColorValue2 value)
    {
        this.backColor = value;
    }
    public double? GetTotalWidth()
    {
        return (this.totalWidth);
    }
    /// <summary>
    /// Total width and module size exclude each other, so giving one a value clears the other.
    /// Clearing passes null, whose HasValue is false, so the two setters stop after one step
    /// instead of recursing.
    /// </summary>
    public void SetTotalWidth(double? value)
    {
        this.totalWidth = value;
        if (value.HasValue)
        {
            SetModuleSize(default(double?));
        }
    }
    public double GetHeight()
    {
        return (this.height);
    }
    public void SetHeight(double value)
    {
        this.height = value;
    }
    public double? GetModuleSize()
    {
        return (this.moduleSize);
    }
    /// <summary>
    /// Setting null here clears only module size. If total width is also null, GetBarWidth and Draw
    /// will throw.
    /// </summary>
    public void SetModuleSize(double? value)
    {
        this.moduleSize = value;
        if (value.HasValue)
        {
            SetTotalWidth(default(double?));
        }
    }
    /// <summary>
    /// Width of one pattern character. With total width set, the margins are subtracted and the
    /// rest is split evenly: 200 total, margins of 10 and 10, and a 95-character pattern give 180 /
    /// 95 ≈ 1.895. Otherwise module size is scaled by height, and with neither set an
    /// InvalidOperationException is raised.
    /// </summary>
    private double GetBarWidth()
    {
        if (GetTotalWidth().HasValue)
        {
            return (GetTotalWidth().Value - GetMargins().GetLeft() - GetMargins().GetRight())
                / GetEncoder().GetName().Length;
        }
        else
        {
            if (GetModuleSize().HasValue)
            {
                return (GetModuleSize().Value * GetHeight());
            }
            else
            {
                throw new System.InvalidOperationException(ResourceStrings.GetString(-1865221504));
            }
        }
    }
    public BoundingBox6 GetMargins()
    {
        return (this.margins);
    }
    public void SetMargins(BoundingBox6 value)
    {
        this.margins = value;
    }
    public bool GetIncludeChecksum()
    {
        return (this.includeChecksum);
    }
    public void SetIncludeChecksum(bool value)
    {
        this.includeChecksum = value;
    }
    public TextFont GetFont()
    {
        return (this.font);
    }
    public void SetFont(TextFont value)
    {
        this.font = value;
    }
    public bool GetShowText()
    {
        return (this.showText);
    }
    public void SetShowText(bool value)
    {
        this.showText = value;
    }
    public bool GetSplitTextAroundBars()
    {
        return (this.splitTextAroundBars);
    }
    public void SetSplitTextAroundBars(bool value)
    {
        this.splitTextAroundBars = value;
    }
    /// <summary>
    /// If CreateEncoder throws, the field stays null, so the exception surfaces on the first call
    /// that needs the pattern or the text, and creation is tried again on the next call.
    /// </summary>
    private IBarcodeEncoder GetEncoder()
    {
        if (this.encoder == null)
        {
            this.encoder = CreateEncoder();
        }
        return (this.encoder);
    }
    /// <summary>
    /// Several formats share one encoder type. The format itself is passed on where that encoder
    /// distinguishes variants.
    /// </summary>
    private IBarcodeEncoder CreateEncoder()
    {
        // Text made only of whitespace is rejected before any encoder is built; null text makes
        // Trim throw NullReferenceException here.
        if (text.Trim() == string.Empty)
        {
            throw new EncodingException(ResourceStrings.GetString(-1865221413));
        }
        // The enum's zero value counts as no format chosen.
        if (this.barcodeType == default(BarcodeFormat2))
        {
            throw new EncodingException(ResourceStrings.GetString(-1865221847));
        }
        switch (barcodeType)
        {
            case BarcodeFormat2.UPCA:
            case BarcodeFormat2.UCC12:
                return (new UpcAEncoder(text));

            case BarcodeFormat2.EAN13:
            case BarcodeFormat2.UCC13:
                return (new Ean13Barcode(text));

            case BarcodeFormat2.Interleaved2of5:
            case BarcodeFormat2.Interleaved2of5_Mod10:
                return (new Interleaved2of5Encoder(text, barcodeType));

            case BarcodeFormat2.Standard2of5:
            case BarcodeFormat2.Standard2of5_Mod10:
            case BarcodeFormat2.Industrial2of5:
            case BarcodeFormat2.Industrial2of5_Mod10:
                return (new Code2of5Encoder(text, barcodeType));

            case BarcodeFormat2.CODE39:
            case BarcodeFormat2.LOGMARS:
                {
                    // For these two formats the checksum flag drives SetEnabled; the extended and
                    // Mod43 variants below ignore the flag.
                    Code39Encoder _barcode = new Code39Encoder(text);
                    _barcode.SetEnabled(GetIncludeChecksum());
                    return (_barcode);
                }

            case BarcodeFormat2.CODE39Extended:
                return (new Code39Encoder(text, true));

            case BarcodeFormat2.CODE39_Mod43:
                return (new Code39Encoder(text, false, true));

            case BarcodeFormat2.Codabar:
                {
                    // For Codabar the same checksum flag is passed to SetAddGuards instead.
                    CodabarEncoder _barcode = new CodabarEncoder(text);
                    _barcode.SetAddGuards(GetIncludeChecksum());
                    return (_barcode);
                }

            case BarcodeFormat2.PostNet:
                return (new CheckDigitEncoder(text));

            case BarcodeFormat2.BOOKLAND:
            case BarcodeFormat2.ISBN:
                return (new NormalizedCodeProvider(text));

            case BarcodeFormat2.JAN8:
                return (new Jan8Encoder(text));

            case BarcodeFormat2.JAN13:
                return (new NameSource(text));

            case BarcodeFormat2.UPC_SUPPLEMENTAL_2DIGIT:
                return (new LocaleCodeProvider(text));

            case BarcodeFormat2.MSI_Mod10:
            case BarcodeFormat2.MSI_2Mod10:
            case BarcodeFormat2.MSI_Mod11:
            case BarcodeFormat2.MSI_Mod11_Mod10:
            case BarcodeFormat2.Modified_Plessey:
                return (new MsiEncoder(text, barcodeType));

            case BarcodeFormat2.UPC_SUPPLEMENTAL_5DIGIT:
                return (new Supplemental5Encoder(text));

            case BarcodeFormat2.UPCE:
                return (new CodeBuilder(text));

            case BarcodeFormat2.EAN8:
                return (new Ean8Writer(text));

            case BarcodeFormat2.CODE11:
            case BarcodeFormat2.USD8:
                return (new CheckDigitBarcode(text));

            case BarcodeFormat2.CODE128:
                return (new Code128Encoder(text));

            case BarcodeFormat2.CODE128A:
                return (new Code128Encoder(text, Code128Encoder.CodeSet.A));

            case BarcodeFormat2.CODE128B:
                return (new Code128Encoder(text, Code128Encoder.CodeSet.B));

            case BarcodeFormat2.CODE128C:
                return (new Code128Encoder(text, Code128Encoder.CodeSet.C));

            case BarcodeFormat2.ITF14:
                return (new PostalBarcode(text));

            case BarcodeFormat2.CODE93:
                return (new ChecksumEncoder(text));

            case BarcodeFormat2.TELEPEN:
                return (new TelepenEncoder(text));

            case BarcodeFormat2.FIM:
                return (new FimEncoder(text));

            case BarcodeFormat2.PHARMACODE:
                return (new PharmacodeEncoder(text));

            // Formats without a case here end in an EncodingException.
            default:
                throw new EncodingException(ResourceStrings.GetString(-1865221779));
        }
    }
    /// <summary>
    /// With total width set, that width is returned as is. Otherwise the width is bar width ×
    /// pattern length plus the left and right margins, which matches the background box Draw
    /// paints. Height is the configured height in both cases.
    /// </summary>
    public SizeD GetBounds()
    {
        string _value = GetEncoder().GetName();
        if (GetTotalWidth().HasValue)
        {
            return (new SizeD(GetTotalWidth().Value, GetHeight()));
        }
        else
        {
            return (new SizeD(GetBarWidth() * _value.Length + GetMargins().GetLeft() + GetMargins().GetRight(), GetHeight()));
        }
    }
    /// <summary>
    /// Checks run before anything is painted. A non-empty pattern is required, a font is required
    /// when text is shown, and one of total width or module size must be set; otherwise an
    /// EncodingException is thrown. Painting then goes background, bars, caption, so the caption
    /// lands on top.
    /// </summary>
    public void Draw(DrawingContextBase context, Vector2 position, GemBox.Drawing.FormattedText formattedText, Paginator paginator, ClipState clipState)
    {
        string _value = GetEncoder().GetName();
        if (string.IsNullOrEmpty(_value))
        {
            throw new EncodingException(ResourceStrings.GetString(-1865221699));
        }
        if (GetShowText() && GetFont() == null)
        {
            throw new EncodingException(ResourceStrings.GetString(-1865221730));
        }
        double? _barWidthNull = GetTotalWidth();
        if (!_barWidthNull.HasValue)
        {
            if (GetModuleSize().HasValue)
            {
                _barWidthNull = GetModuleSize();
            }
            else
            {
                throw new EncodingException(ResourceStrings.GetString(-1865221650));
            }
        }
        double _barWidth = GetBarWidth();
        Bounds _bb = new Bounds(position,
              new SizeD(_barWidth * _value.Length + GetMargins().GetLeft() + GetMargins().GetRight(), GetHeight()));
        // The background fills the full box including margins and is skipped when the back color
        // is transparent.
        if (!backColor.IsTransparent())
        {
            context.DrawRectangle(backColor, default(Pen2), _bb);
        }
        // Area for bars and caption: offset by the left and bottom margins, shrunk by the top and
        // bottom margins, and exactly pattern length × bar width wide.
        Bounds _valueBounds = new Bounds(PolygonGeometry2.CreateVector(position.X + GetMargins().GetLeft(), position.Y + GetMargins().GetBottom()), new SizeD(_barWidth * _value.Length, _bb.GetHeight() - GetMargins().GetBottom() - GetMargins().GetTop()));
        switch (barcodeType)
        {
            case BarcodeFormat2.UPCA:
            case BarcodeFormat2.EAN13:
            case BarcodeFormat2.EAN8:
            case BarcodeFormat2.JAN8:
            case BarcodeFormat2.JAN13:
                // The encoders for these formats must implement IBarcodeOptions, or the cast
                // throws InvalidCastException. UCC12 and UCC13 use the same encoders but are not
                // listed here, so they take the default layout.
                IBarcodeOptions _codeJAN = (IBarcodeOptions)GetEncoder();
                IList<GuardPattern> _positions = _codeJAN.GetGuardPatterns();
                // Without a caption, guard bars run the full area height and the other bars stop
                // at 90% of it.
                double _normalTextBottom = _valueBounds.GetHeight() * 0.9;
                double _upperTextBottom = _valueBounds.GetHeight();
                int _extraHeight = 11;
                if (GetShowText())
                {
                    if (GetSplitTextAroundBars())
                    {
                        // The fitted font size also sets how far bars are shortened. With an area
                        // height of 100 and a size of 12, normal bars end at 88 and guard bars at
                        // 94.
                        _extraHeight = GetSplitFontSize(formattedText, paginator, _codeJAN, _barWidth);
                        _normalTextBottom = _valueBounds.GetHeight() - _extraHeight;
                        _upperTextBottom = _valueBounds.GetHeight() - _extraHeight / 2d;
                    }
                    else
                    {
                        // An unsplit caption shortens all bars by the fixed 11 units, so guard
                        // bars are not raised.
                        _upperTextBottom = _normalTextBottom = _valueBounds.GetHeight() - _extraHeight;
                    }
                }
                DrawBars(context, _value, _barWidth, _valueBounds, _upperTextBottom, _normalTextBottom, _positions);
                if (GetShowText())
                {
                    if (GetSplitTextAroundBars())
                    {
                        DrawSplitText(context, _valueBounds, _extraHeight, _codeJAN, _barWidth, formattedText, paginator, clipState);
                    }
                    else
                    {
                        DrawText(context, _valueBounds, formattedText, paginator);
                    }
                }
                break;
            case BarcodeFormat2.PostNet:
                // Each pattern character gets a slot one bar width wide, and the bar drawn in it
                // is half that wide; PostNet bars are not shortened for the caption.
                double _shortBarHeight = _barWidth / 2;
                for (int i = 0; i < _value.Length; i++)
                {
                    // A '0' draws from Y + height/2 to Y + height and any other character from Y
                    // to Y + height, so short and tall bars share the edge at Y + height.
                    if (_value[i] == '0')
                    {
                        context.DrawRectangle(this.GetForeColor(), default(Pen2), new Bounds(PolygonGeometry2.CreateVector(i * _barWidth + _valueBounds.GetX(), _valueBounds.GetHeight() + _valueBounds.GetY()), PolygonGeometry2.CreateVector(i * _barWidth + _valueBounds.GetX() + _shortBarHeight, _valueBounds.GetHeight() / 2 + _valueBounds.GetY())));
                    }
                    else
                    {
                        context.DrawRectangle(this.GetForeColor(), default(Pen2), new Bounds(PolygonGeometry2.CreateVector(i * _barWidth + _valueBounds.GetX(), _valueBounds.GetHeight() + _valueBounds.GetY()), PolygonGeometry2.CreateVector(i * _barWidth + _valueBounds.GetX() + _shortBarHeight, _valueBounds.GetY())));
                    }
                }
                if (GetShowText())
                {
                    DrawText(context, _valueBounds, formattedText, paginator);
                }
                break;
            default:
                // With no guard patterns, every bar has the same height, reduced by the font size
                // when the caption is shown.
                double _textBottom = _valueBounds.GetHeight();
                if (GetShowText())
                {
                    _textBottom -= GetFont().GetSize();
                }
                DrawBars(context, _value, _barWidth, _valueBounds, _textBottom, _textBottom, new System.Collections.Generic.List<GuardPattern>());
                if (GetShowText())
                {
                    DrawText(context, _valueBounds, formattedText, paginator);
                }
                break;
        }
    }
    /// <summary>
    /// Draws each run of consecutive '1' characters as one rectangle; any other character ends a
    /// run. For "0110" with bar width 2 and X of 0, the run ends at index 2 with a counter of 2, so
    /// one rectangle covers x 2 to 6. Its height depends on whether the run's last index lies in a
    /// guard pattern, and it spans from the area's Y to Y plus that height.
    /// </summary>
    private void DrawBars(DrawingContextBase context, string _value, double _barWidth, Bounds _valueBounds, double _upperTextBottom, double _normalTextBottom, IList<GuardPattern> positions)
    {
        int _barWidthCounter = 0;
        for (int i = 0; i < _value.Length; i++)
        {
            if (_value[i] == '1')
            {
                _barWidthCounter++;
                // upper guard bars
                double _textBottom = positions.Any(b => b.Contains(i)) ? _upperTextBottom : _normalTextBottom;
                // draw only the end of a black bar
                if (_value.Length <= i + 1 || _value[i + 1] == '0')
                {
                    context.DrawRectangle(GetForeColor(), default(Pen2), new Bounds(PolygonGeometry2.CreateVector((i - _barWidthCounter + 1) * _barWidth + _valueBounds.GetX(), _valueBounds.GetY()), PolygonGeometry2.CreateVector((i + 1) * _barWidth + _valueBounds.GetX(), _valueBounds.GetY() + _textBottom)));
                }
            }
            else
            {
                _barWidthCounter = 0;
            }
        }
    }
    /// <summary>
    /// Centers the encoded text horizontally over the area, measured with the writer's own font,
    /// and places it at the area's bottom edge.
    /// </summary>
    private void DrawText(DrawingContextBase context, Bounds _valueBounds, GemBox.Drawing.FormattedText fmt, Paginator paginator)
    {
        double _width = fmt.MeasureStringWidth(GetEncodedText(), font, FeatureSet.Default, BidiDirection.LeftToRight, false);
        double _x = _valueBounds.GetX() + (_valueBounds.GetWidth() - _width) / 2;
        double _y = _valueBounds.GetBottom();
        context.DrawGlyphRun(paginator.CreateGlyphRun(GetEncodedText(), font, foreColor, BidiDirection.LeftToRight, CultureKey.GetInvariant()), PolygonGeometry2.CreateVector(_x, _y));
    }
    /// <summary>
    /// Caption groups are drawn with a font of size _extraHeight. Indices hold group starts in the
    /// encoded text and need at least as many entries as there are guard patterns, because the
    /// middle loop reads indices[j + 1] up to the last guard.
    /// </summary>
    private void DrawSplitText(DrawingContextBase context, Bounds _valueBounds, double _extraHeight, IBarcodeOptions _codeJAN, double _barWidth, GemBox.Drawing.FormattedText fmt, Paginator paginator, ClipState clipState)
    {
        IList<GuardPattern> _positions = _codeJAN.GetGuardPatterns();
        IList<int> _indices = _codeJAN.GetIndices();
        TextFont _font = paginator.CreateFont(GetFont(), _extraHeight);
        // Text before the first group is right-aligned in a box ending 1 unit left of the first
        // guard.
        if (_indices[0] > 0)
        {
            string _str = GetEncodedText().Substring(0, _indices[0]);
            TextRun4 _gr = paginator.CreateGlyphRun(_str, _font, GetForeColor(), BidiDirection.LeftToRight, CultureKey.GetInvariant());
            double _width = _gr.GetWidth();
            context.DrawGlyphRun(_gr, fmt.MeasureOrigin(_str, _font, new Bounds(_valueBounds.GetX() + _positions[0].GetStart() * _barWidth - _width - 1, _valueBounds.GetBottom() - _extraHeight, _width, _extraHeight), new System.Numerics.Vector2(1, 0.5f), clipState, ref _width));
        }
        // Each middle group is centered in the gap from the end of guard j to the start of guard j
        // + 1.
        for (int j = 0; (j < _positions.Count - 1); j++)
        {
            string _str = GetEncodedText().Substring(_indices[j], _indices[j + 1] - _indices[j]);
            TextRun4 _gr = paginator.CreateGlyphRun(_str, _font, GetForeColor(), BidiDirection.LeftToRight, CultureKey.GetInvariant());
            double _width = _gr.GetWidth();
            context.DrawGlyphRun(_gr, fmt.MeasureOrigin(_str, _font, new Bounds(_valueBounds.GetX() + _positions[j].GetEnd() * _barWidth, _valueBounds.GetBottom() - _extraHeight, (_positions[j + 1].GetStart() - _positions[j].GetEnd()) * _barWidth, _extraHeight), new System.Numerics.Vector2(0.5f, 0.5f), clipState, ref _width));
        }
        // Text after the last group start is left-aligned from 1 unit right of the last guard.
        if (_indices[_indices.Count - 1] < GetEncodedText().Length)
        {
            string _str = GetEncodedText().Substring(_indices[_indices.Count - 1]);
            TextRun4 _gr = paginator.CreateGlyphRun(_str, _font, GetForeColor(), BidiDirection.LeftToRight, CultureKey.GetInvariant());
            double _width = _gr.GetWidth();
            context.DrawGlyphRun(_gr, fmt.MeasureOrigin(_str, _font, new Bounds(_valueBounds.GetX() + _positions[_positions.Count - 1].GetEnd() * _barWidth + 1, _valueBounds.GetBottom() - _extraHeight, _width, _extraHeight), new System.Numerics.Vector2(0.0f, 0.5f), clipState, ref _width));
        }
    }
    /// <summary>
    /// Picks the gap whose width in modules, divided by its group's text width at the writer's
    /// font, is smallest, which is the tightest fit. The font is then sized so that group fills 90%
    /// of the gap: a 42-module gap with bar width 2 is 84 units wide, giving a target of 75.6.
    /// </summary>
    private int GetSplitFontSize(GemBox.Drawing.FormattedText fmt, Paginator paginator, IBarcodeOptions codeJAN, double _barWidth)
    {
        IList<GuardPattern> _positions = codeJAN.GetGuardPatterns();
        IList<int> _indices = codeJAN.GetIndices();
        int _biggestSpaceIndex = 0;
        // Each gap from index 1 on is compared with the best so far, so with fewer than three
        // guard patterns gap 0 is used without any comparison.
        for (int i = 1; i < _positions.Count - 1; i++)
        {
            if ((_positions[_biggestSpaceIndex + 1].GetStart() - _positions[_biggestSpaceIndex].GetEnd()) / fmt.MeasureStringWidth(GetEncodedText().Substring(_indices[_biggestSpaceIndex], _indices[_biggestSpaceIndex + 1] - _indices[_biggestSpaceIndex]), GetFont(), FeatureSet.Default, BidiDirection.LeftToRight, false) > (_positions[i + 1].GetStart() - _positions[i].GetEnd()) / fmt.MeasureStringWidth(GetEncodedText().Substring(_indices[i], _indices[i + 1] - _indices[i]), GetFont(), FeatureSet.Default, BidiDirection.LeftToRight, false))
            {
                _biggestSpaceIndex = i;
            }
        }
        string _str = GetEncodedText().Substring(_indices[_biggestSpaceIndex], _indices[_biggestSpaceIndex + 1] - _indices[_biggestSpaceIndex]);
        double _desiredWidth = (_positions[_biggestSpaceIndex + 1].GetStart() - _positions[_biggestSpaceIndex].GetEnd()) * _barWidth;
        return (this.FindFontSize(fmt, paginator, _str, _desiredWidth * 0.9));
    }
    private sealed class IndexHolder
    {
        public int Index;
    }
    /// <summary>
    /// Binary search over whole font sizes from 0 to 100 for the largest size whose text is no
    /// wider than the target; it stops when the midpoint no longer changes. If sizes up to 30 fit,
    /// it measures 50, 25, 37, 31, 28, 29 and 30, then returns 30. The result never exceeds 99, and
    /// it is -1 only when even size 0 is too wide.
    /// </summary>
    private int FindFontSize(GemBox.Drawing.FormattedText fmt, Paginator paginator, string _str, double _desiredWidth)
    {
        int upperLimit = 100;
        int lowerLimit = 0;
        int middleLimit = int.MinValue;
        int middle = (upperLimit + lowerLimit) / 2;
        double _width = 0;
        while (middleLimit != middle)
        {
            _width = fmt.MeasureStringWidth(_str, paginator.CreateFont(GetFont(), middle), FeatureSet.Default, BidiDirection.LeftToRight, false);
            if (_width > _desiredWidth)
            {
                upperLimit = middle;
            }
            else
            {
                lowerLimit = middle;
            }
            middleLimit = middle;
            middle = (upperLimit + lowerLimit) / 2;
        }
        // The last measurement is for the returned midpoint, and it can only be too wide once the
        // search has fallen to 0.
        if (_width > _desiredWidth)
        {
            return middle - 1;
        }
        else
        {
            return middle;
        }
    }
}
