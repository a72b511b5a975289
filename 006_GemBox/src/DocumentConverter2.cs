/*
 * Converts document-model settings into the layout and rendering types used by the layout builder:
 * page setup, character formatting, borders, tabs, floating positions, brushes, pens, fields and
 * arrow ends. Most members are stateless switches from one enum to another; unmapped values throw
 * the exception built by CreateUnsupportedError, while border style, tab alignment, underline and
 * text direction fall back to a default instead. The larger builders (ToSectionProperties,
 * ToRunPropertiesWithSize, ToFillValue, CreateFloatingPosition and ToFieldResult) are composed
 * from these smaller mappings. Shared state is limited to the static readonly tables and the
 * caller's WriterState, whose feature cache and scratch list GetFeatureSet reuses across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using External.Svg;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

internal static partial class DocumentConverter2
{
    /// <summary>
    /// Character layout with every flag false, zero for the integer argument, the ayjw color for
    /// all three color slots and no underline; ToTableContainer uses it as the character layout of
    /// the style that wraps a table.
    /// </summary>
    private static readonly CharacterLayout DefaultCharacterLayout;

    /// <summary>
    /// Static field initializers run before this body, so the dictionaries below already exist when
    /// DefaultCharacterLayout is assigned here.
    /// </summary>
    static DocumentConverter2() {
        DocumentConverter2.DefaultCharacterLayout = new CharacterLayout(false, false, false, false, false, 0, FontDescriptor2.bkvb(ResourceStrings.GetString(-1865297379), false, false), ColorValue2.ayjw, ColorValue2.ayjw, ColorValue2.ayjw, UnderlineKind.None, FeatureSet.asea);
    }

    /// <summary>
    /// Maps the text of a general field switch to the number format stored on a field result. Four
    /// keys map to themselves and one maps to an empty string. Four of the keys use the same
    /// resource ids that ToPageNumberFormat returns, so an explicit switch and a section's
    /// page-number style produce identical strings. Keys must be distinct, because a duplicate
    /// would make Add throw during type initialization.
    /// </summary>
    private static readonly Dictionary<string, string> NumberFormatSwitches = new Dictionary<string, string>
    {
        { ResourceStrings.GetString(-1865414317), ResourceStrings.GetString(-1865414317) },
        { ResourceStrings.GetString(-1865414334), ResourceStrings.GetString(-1865414334) },
        { ResourceStrings.GetString(-1864895312), string.Empty },
        { ResourceStrings.GetString(-1865414277), ResourceStrings.GetString(-1865414277) },
        { ResourceStrings.GetString(-1865414289), ResourceStrings.GetString(-1865414289) },
    };

    /// <summary>
    /// Multipliers for the arrow-head width in CreateLineEnds, applied to the outline width clamped
    /// to at least 2. For example, an outline of 1.5 with Large gives 2 × 5 = 10. A width value
    /// missing from this table makes the lookup throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<ArrowWidth, double> ArrowWidthFactors = new Dictionary<ArrowWidth, double>
    {
        { ArrowWidth.Small, 2 },
        { ArrowWidth.Medium, 3 },
        { ArrowWidth.Large, 5 },
    };
    /// <summary>
    /// Length multipliers for the arrow head, used the same way as the width table. For example, an
    /// outline of 4 with Medium gives 4 × 3 = 12.
    /// </summary>
    private static readonly Dictionary<SizeCategory, double> ArrowLengthFactors = new Dictionary<SizeCategory, double>
    {
        { SizeCategory.Small, 2 },
        { SizeCategory.Medium, 3 },
        { SizeCategory.Large, 5 },
    };

    /// <summary>
    /// Builds the section's render settings from a page setup: b and c become the locked and
    /// visible flags, followed by the page size, margins, header and footer distances, break kind,
    /// direction, borders, line numbering, columns, orientation, paper, background fill and
    /// page-number format. Optional values are written only when the page setup supplies them, so
    /// the returned object leaves them unset otherwise.
    /// </summary>
    public static RenderSettings ToSectionProperties(PageSetup a, bool b, bool c, DocumentLayoutBuilder d)
    {
        PageMargins e = a.PageMargins;

        RenderSettings h = new RenderSettings();
        h.SetIsLocked(b);
        h.SetIsVisible(c);
        h.SetMinX(a.PageWidth);
        h.SetMinY(a.PageHeight);
        h.SetWidth(a.clzx());
        h.SetHeight(e.Bottom);
        h.SetOffsetX(a.clzw());
        h.SetOffsetY(e.Right);
        h.SetSpacingBefore(e.Header);
        h.SetSpacingAfter(e.Footer);
        h.SetLayout(ToSectionBreakKind(a.SectionStart));
        h.SetIsClosed(a.RightToLeft);
        // Mirrored margins are read from the document settings only when the document's cjzv()
        // returns true; otherwise the flag is false.
        h.SetKeepTogether(a.clza().Document.cjzv() ? a.clza().Document.Settings.MirrorPageMargins : false);
        h.SetTabStops(bvqf(a.PageBorders));
        h.SetScale(a.LineNumberDistanceFromText);
        h.SetPaint(ToLineNumberRestart(a.LineNumberRestartSetting));
        h.SetStartIndex(a.LineStartingNumber);
        h.SetEndIndex(a.LineNumberCountBy);
        // The width available to columns is the page width minus clzw() and the right margin. For
        // example, 612 − 72 − 72 = 468 points, which ToColumnDimensions then divides among the
        // columns.
        h.SetItems(ToColumnDimensions(a.TextColumns, a.PageWidth - a.clzw() - e.Right));
        h.SetIsReadOnly(a.TextColumns.LineBetween);
        h.SetIsEnabled(a.Orientation == Orientation.Landscape);
        h.SetLevel((int)a.PaperType);
        h.SetFont(ToFillValue(a.czeh, d));
        h.SetDescription(ToPageNumberFormat(a.PageNumberStyle));

        RenderSettings f = h;
        // The line spacing is set only when clyo has a value and the grid mode is
        // LineAndCharacter; the value itself comes from PageSetup.clzh.
        if (a.clyo is not null and var i && a.GridMode == GridMode.LineAndCharacter)
            f.SetLineSpacing(new double?(PageSetup.clzh(i.Value, a)));
        // The starting page number is copied only when one is set; otherwise SetPageNumber is not
        // called.
        if (a.PageStartingNumber is not null and var j)
            f.SetPageNumber(new int?(j.Value));
        // The sequence value and the separator text are written as a pair, and only when clzp() is
        // true.
        if (a.clzp()) {
            f.SetSequence(a.clzr());
            f.SetTitle(ToSeparatorText(a.clzt()));
        }

        return f;
    }

    /// <summary>
    /// Square, Tight and Through all collapse to Square, so a contour-following wrap is laid out as
    /// rectangular. BehindText maps to None rather than to a behind-text mode, and any other value
    /// throws.
    /// </summary>
    public static ImageWrapMode ToTextWrapping(TextWrappingStyle a)
    {
        switch (a)
        {
            case TextWrappingStyle.BehindText:
                return ImageWrapMode.None;
            case TextWrappingStyle.InFrontOfText:
                return ImageWrapMode.InFrontOfText;
            case TextWrappingStyle.Square:
            case TextWrappingStyle.Tight:
            case TextWrappingStyle.Through:
                return ImageWrapMode.Square;
            case TextWrappingStyle.TopAndBottom:
                return ImageWrapMode.TopBottom;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// One-to-one mapping of the wrap side; any value outside the four listed throws.
    /// </summary>
    internal static WrapTextSide ToWrapText(WrapTextType a)
    {
        switch (a)
        {
            case WrapTextType.Left:
                return WrapTextSide.Left;
            case WrapTextType.Right:
                return WrapTextSide.Right;
            case WrapTextType.Both:
                return WrapTextSide.Both;
            case WrapTextType.Largest:
                return WrapTextSide.Largest;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Returns null when there are no columns. Evenly spaced columns share the width left after the
    /// gaps, for example (468 − 2 × 36) / 3 = 132 each for three columns with a 36-point gap.
    /// Otherwise each column keeps its own width and spacing. In both branches the last column gets
    /// a spacing of 0, so no trailing gap is added after it.
    /// </summary>
    private static Dimensions[] ToColumnDimensions(TextColumnCollection a, double b)
    {
        if (a.Count == 0)
            return null;

        Dimensions[] c = new Dimensions[a.Count];
        if (a.EvenlySpaced)
        {
            var d = (b - ((a.Count - 1) * a.SpaceAfter)) / a.Count;
            for (int e = 0; e < c.Length; e++)
                c[e] = new Dimensions(d, e == (c.Length - 1) ? 0 : a.SpaceAfter);
        }
        else
        {
            for (int f = 0; f < c.Length; f++)
                c[f] = new Dimensions(a[f].Width, f == (c.Length - 1) ? 0 : a[f].SpaceAfter);
        }

        return c;
    }

    /// <summary>
    /// One-to-one mapping of the line-number restart setting; unknown values throw.
    /// </summary>
    private static LineNumberRestart ToLineNumberRestart(LineNumberRestartSetting a)
    {
        switch (a)
        {
            case LineNumberRestartSetting.Continuous:
                return LineNumberRestart.Continuous;
            case LineNumberRestartSetting.NewPage:
                return LineNumberRestart.NewPage;
            case LineNumberRestartSetting.NewSection:
                return LineNumberRestart.NewSection;
            case LineNumberRestartSetting.None:
                return LineNumberRestart.None;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// NewPage becomes BreakNextPage and the even and odd variants map to their break kinds;
    /// unknown values throw.
    /// </summary>
    private static SectionBreakKind ToSectionBreakKind(SectionStart a)
    {
        switch (a)
        {
            case SectionStart.Continuous:
                return SectionBreakKind.Continuous;
            case SectionStart.NewPage:
                return SectionBreakKind.BreakNextPage;
            case SectionStart.EvenPage:
                return SectionBreakKind.BreakEvenPage;
            case SectionStart.OddPage:
                return SectionBreakKind.BreakOddPage;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Always sets cbmm to false, and sets cbkz to false only when b is false, so b keeps the cbkz
    /// value.
    /// </summary>
    private static void ClearStyleFlags(ElementStyle a, bool b)
    {
        a.cbmm(false);
        if (!b)
            a.cbkz(false);
    }

    /// <summary>
    /// The constructor receives the padding in the order left, top, right, bottom.
    /// </summary>
    public static AnchorLayer ToInsets(Padding a) {
        return new AnchorLayer(a.Left, a.Top, a.Right, a.Bottom);
    }

    /// <summary>
    /// Maps only Bottom, Center and Top; any other value throws.
    /// </summary>
    public static VerticalAlignmentKind ToVerticalAlignment(VerticalAlignment a)
    {
        switch (a)
        {
            case VerticalAlignment.Bottom:
                return VerticalAlignmentKind.Bottom;
            case VerticalAlignment.Center:
                return VerticalAlignmentKind.Center;
            case VerticalAlignment.Top:
                return VerticalAlignmentKind.Top;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// When b is true, Left and Right swap, so Left becomes Right; Center and Justify are never
    /// mirrored.
    /// </summary>
    public static HorizontalAlignmentKind ToHorizontalAlignment(HorizontalAlignment a, bool b)
    {
        switch (a)
        {
            case HorizontalAlignment.Center:
                return HorizontalAlignmentKind.Center;
            case HorizontalAlignment.Justify:
                return HorizontalAlignmentKind.Justify;
            case HorizontalAlignment.Left:
                return !b ? HorizontalAlignmentKind.Left : HorizontalAlignmentKind.Right;
            case HorizontalAlignment.Right:
                return !b ? HorizontalAlignmentKind.Right : HorizontalAlignmentKind.Left;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Writes one converted border into a for each type that b reports as supported, and leaves
    /// other sides of a untouched. It returns the same instance, so calls can be chained. A
    /// supported type that ToBorderSide does not know throws.
    /// </summary>
    public static TBorders ApplyBorders<TBorders>(TBorders a, MultipleBorders b) where TBorders : BorderLineSet
    {
        foreach (SingleBorderType supportedBorderType in b.SupportedBorderTypes)
            a[ToBorderSide(supportedBorderType)] = ToBorderSpec(b.clsm(supportedBorderType));
        return a;
    }

    /// <summary>
    /// InsideHorizontal and InsideVertical map to Horizontal and Vertical; the other six sides map
    /// by name, and anything else throws.
    /// </summary>
    private static BorderSide3 ToBorderSide(SingleBorderType a)
    {
        switch (a)
        {
            case SingleBorderType.Left:
                return BorderSide3.Left;
            case SingleBorderType.Top:
                return BorderSide3.Top;
            case SingleBorderType.Right:
                return BorderSide3.Right;
            case SingleBorderType.Bottom:
                return BorderSide3.Bottom;
            case SingleBorderType.DiagonalUp:
                return BorderSide3.DiagonalUp;
            case SingleBorderType.DiagonalDown:
                return BorderSide3.DiagonalDown;
            case SingleBorderType.InsideHorizontal:
                return BorderSide3.Horizontal;
            case SingleBorderType.InsideVertical:
                return BorderSide3.Vertical;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// A missing border, or one whose cmoe() equals the style value −1, becomes BorderLine.pex.
    /// Otherwise style, width, color and spacing are converted field by field.
    /// </summary>
    public static BorderLine ToBorderSpec(SingleBorder? a) {
        if (a is null || a.Value.cmoe() == (BorderStyle)(-1))
            return BorderLine.pex;
        return new BorderLine(ToBorderKind(a.Value.Style), a.Value.Width, ToColorValue(a.Value.Color), a.Value.Space);
    }

    /// <summary>
    /// Never throws: DashDotStroked, Emboss3D, Engrave3D and any unlisted style become Single.
    /// Dashed maps to DashLargeGap, while DashSmallGap keeps its own kind.
    /// </summary>
    private static BorderKind ToBorderKind(BorderStyle a)
    {
        switch (a)
        {
            case BorderStyle.None:
                return BorderKind.None;
            case BorderStyle.Single:
            case BorderStyle.DashDotStroked:
            case BorderStyle.Emboss3D:
            case BorderStyle.Engrave3D:
                return BorderKind.Single;
            case BorderStyle.Double:
                return BorderKind.Double;
            case BorderStyle.ThickThinSmallGap:
                return BorderKind.ThickThinSmallGap;
            case BorderStyle.ThickThinMediumGap:
                return BorderKind.ThickThinMediumGap;
            case BorderStyle.ThickThinLargeGap:
                return BorderKind.ThickThinLargeGap;
            case BorderStyle.ThinThickSmallGap:
                return BorderKind.ThinThickSmallGap;
            case BorderStyle.ThinThickMediumGap:
                return BorderKind.ThinThickMediumGap;
            case BorderStyle.ThinThickLargeGap:
                return BorderKind.ThinThickLargeGap;
            case BorderStyle.Dotted:
                return BorderKind.Dot;
            case BorderStyle.DotDash:
                return BorderKind.DashDot;
            case BorderStyle.DotDotDash:
                return BorderKind.DashDotDot;
            case BorderStyle.Dashed:
                return BorderKind.DashLargeGap;
            case BorderStyle.DashSmallGap:
                return BorderKind.DashSmallGap;
            default:
                return BorderKind.Single;
        }
    }

    /// <summary>
    /// Exactly is kept only for a positive spacing value b; for example, Exactly with b = 0 becomes
    /// AtLeast. AtLeast and Multiple pass through unchanged, and other rules throw.
    /// </summary>
    private static CountMatch ToLineSpacingRule(LineSpacingRule a, double b)
    {
        switch (a)
        {
            case LineSpacingRule.AtLeast:
                return CountMatch.AtLeast;
            case LineSpacingRule.Exactly:
                return b > 0 ? CountMatch.Exactly : CountMatch.AtLeast;
            case LineSpacingRule.Multiple:
                return CountMatch.Multiple;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// One-to-one mapping of body text and levels 1 to 9; any other value throws.
    /// </summary>
    private static OutlineLevelKind ToOutlineLevel(OutlineLevel a)
    {
        switch (a)
        {
            case OutlineLevel.BodyText:
                return OutlineLevelKind.BodyText;
            case OutlineLevel.Level1:
                return OutlineLevelKind.Level1;
            case OutlineLevel.Level2:
                return OutlineLevelKind.Level2;
            case OutlineLevel.Level3:
                return OutlineLevelKind.Level3;
            case OutlineLevel.Level4:
                return OutlineLevelKind.Level4;
            case OutlineLevel.Level5:
                return OutlineLevelKind.Level5;
            case OutlineLevel.Level6:
                return OutlineLevelKind.Level6;
            case OutlineLevel.Level7:
                return OutlineLevelKind.Level7;
            case OutlineLevel.Level8:
                return OutlineLevelKind.Level8;
            case OutlineLevel.Level9:
                return OutlineLevelKind.Level9;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Returns null for a null or empty list. Tabs with Clear alignment are skipped, so a list that
    /// holds only Clear tabs yields an empty, non-null collection.
    /// </summary>
    private static DecimalTabCollection ToTabStops(IList<GemBox.Document.TabStop> a) {
        if (a is null || a.Count == 0)
            return null;
        DecimalTabCollection b = new DecimalTabCollection();
        foreach (GemBox.Document.TabStop c in a) {
            if (c.Alignment != TabStopAlignment.Clear)
                b.Add(ToTabStop(c));
        }
        return b;
    }

    /// <summary>
    /// Keeps the position unchanged and converts the alignment and leader through the helpers
    /// below.
    /// </summary>
    private static TabStop2 ToTabStop(GemBox.Document.TabStop a)
    {
        return new TabStop2(a.Position, ToTabAlignment(a.Alignment), ToTabLeader(a.Leader));
    }

    /// <summary>
    /// None becomes Spaces and Underscore becomes Heavy; leaders other than the four listed throw.
    /// </summary>
    private static TabLeaderKind ToTabLeader(TabStopLeader a)
    {
        switch (a)
        {
            case TabStopLeader.None:
                return TabLeaderKind.Spaces;
            case TabStopLeader.Dot:
                return TabLeaderKind.Dots;
            case TabStopLeader.Underscore:
                return TabLeaderKind.Heavy;
            case TabStopLeader.Hyphen:
                return TabLeaderKind.Dashes;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Never throws: any alignment not listed, Clear included, falls back to Left.
    /// </summary>
    private static TabAlignment ToTabAlignment(TabStopAlignment a)
    {
        switch (a)
        {
            case TabStopAlignment.Center:
                return TabAlignment.Center;
            case TabStopAlignment.Decimal:
                return TabAlignment.Decimal;
            case TabStopAlignment.Left:
                return TabAlignment.Left;
            case TabStopAlignment.Right:
                return TabAlignment.Right;
            default:
                return TabAlignment.Left;
        }
    }

    /// <summary>
    /// Only Margin and Indent are accepted; other values throw.
    /// </summary>
    private static TabBaseKind ToTabBase(TabPositioningBase a)
    {
        switch (a)
        {
            case TabPositioningBase.Margin:
                return TabBaseKind.Margin;
            case TabPositioningBase.Indent:
                return TabBaseKind.Indent;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// The source tab itself is passed as the last argument alongside the converted alignment,
    /// leader and base.
    /// </summary>
    public static AlignmentTabSpec ToAlignmentTabSpec(AlignmentTab a) {
        return new AlignmentTabSpec(ToTabAlignment(a.Alignment), ToTabLeader(a.Leader), ToTabBase(a.RelativeTo), a);
    }

    /// <summary>
    /// The bookmark check runs first, so a bookmark link is Local even when clbo() would also be
    /// true. Links that are neither Local nor File are treated as Web.
    /// </summary>
    public static HyperlinkTarget ToHyperlinkTarget(Hyperlink a)
    {
        if (a.IsBookmarkLink)
            return HyperlinkTarget.Local;
        if (a.clbo())
            return HyperlinkTarget.File;

        return HyperlinkTarget.Web;
    }

    /// <summary>
    /// Same conversion as ToRunPropertiesWithSize, with 32 passed as the size argument e.
    /// </summary>
    public static CharacterLayout ToRunProperties(CharacterFormat a, FontSlot b, WriterState c, ConversionContext d)
    {
        return ToRunPropertiesWithSize(a, b, c, d, 32);
    }

    /// <summary>
    /// Superscript wins over subscript, and single strikethrough wins over double, so at most one
    /// flag of each pair is set. The underline color is converted only when an underline style is
    /// set. Kerning is enabled only when its threshold is positive and no larger than the font
    /// size; for example, kerning 12 with size 11 gives no kerning feature. The finished layout
    /// passes through c.Pending.udq before it is returned.
    /// </summary>
    public static CharacterLayout ToRunPropertiesWithSize(CharacterFormat a, FontSlot b, WriterState c, ConversionContext d, int e)
    {
        bool f = a.Superscript;
        bool g;
        bool h = !f && a.Subscript;
        g = a.Strikethrough;
        bool i = !g && a.DoubleStrikethrough;

        var j = a.UnderlineStyle;
        ColorValue2 k = j == UnderlineType.None ? ColorValue2.ayjw : ToColorValue(a.cjke());

        bool l = a.Kerning > 0 && a.Kerning <= a.Size;

        // The font name comes from the slot-specific name, falling back to a default resource
        // string when none is set. Scaling is converted from percent to a fraction, so 100 becomes
        // 1.0. An outline stroke is created only when czdg exists and its fill is not empty;
        // otherwise the stroke is null.
        return c.Pending.udq(new CharacterLayout(f, h, g, i, a.Fonts.GetActiveScript() == FontScript.EastAsia, a.cjka(), d.cvuz(GetFontName(a.Fonts, b) ?? ResourceStrings.GetString(-1865414398),
            a.Italic, a.Bold, e), ToColorValue(a.cjkb()), ToColorValue(a.cjkd()), k, ToUnderlineKind(j), a.Spacing, a.Scaling / 100d, a.Language, a.Position,
            a.czdg is null || a.czdg.Fill.IsEmpty ? (Pen2?)null : ToStrokeStyle(a.czdg), GetFeatureSet(a.NumberSpacing, l, c)));
    }

    /// <summary>
    /// Default number spacing without kerning shares FeatureSet.asea and touches no cache. Every
    /// other (spacing, kerning) pair is built once and then stored in c.FormatCache. c.Lists is a
    /// scratch list: it is filled, copied into an array and cleared again, so it must be empty when
    /// this method is entered.
    /// </summary>
    private static FeatureSet GetFeatureSet(NumberSpacing a, bool b, WriterState c)
    {
        if (a == NumberSpacing.Default && !b)
            return FeatureSet.asea;
        if (!c.FormatCache.TryGetValue((a, b), out var d))
        {
            var e = c.Lists;

            // Default spacing adds no figure feature, so the pair (Default, true) yields a set
            // that contains only kern.
            if (a == NumberSpacing.Proportional)
                e.Add(new FeatureSetting(OpenTypeFeature.ProportionalFigures));
            else if (a == NumberSpacing.Tabular)
                e.Add(new FeatureSetting(OpenTypeFeature.TabularFigures));

            if (b)
                e.Add(new FeatureSetting(OpenTypeFeature.kern));

            c.FormatCache.Add((a, b), d = new FeatureSet(e.ToArray()));
            e.Clear();
        }

        return d;
    }

    /// <summary>
    /// Uses the slot's own font name when one is set, and ScriptFontName otherwise. Any slot other
    /// than EastAsian, ComplexScript or HAnsi uses the Ascii name. The result can still be null,
    /// which the caller replaces with a default name.
    /// </summary>
    private static string GetFontName(CharacterFonts a, FontSlot b)
    {
        switch (b)
        {
            case FontSlot.EastAsian:
                return a.FontNameEastAsian ?? a.ScriptFontName;
            case FontSlot.ComplexScript:
                return a.FontNameComplexScript ?? a.ScriptFontName;
            case FontSlot.HAnsi:
                return a.FontNameHighAnsi ?? a.ScriptFontName;
            default:
                return a.FontNameAscii ?? a.ScriptFontName;
        }
    }

    /// <summary>
    /// Never throws: Dashed becomes Dash, UnderlineNonSpaceCharactersOnly becomes Words, and any
    /// unlisted style becomes Single.
    /// </summary>
    private static UnderlineKind ToUnderlineKind(UnderlineType a)
    {
        switch (a)
        {
            case UnderlineType.None:
                return UnderlineKind.None;
            case UnderlineType.Single:
                return UnderlineKind.Single;
            case UnderlineType.Dotted:
                return UnderlineKind.Dotted;
            case UnderlineType.Dashed:
                return UnderlineKind.Dash;
            case UnderlineType.DotDash:
                return UnderlineKind.DotDash;
            case UnderlineType.DotDotDash:
                return UnderlineKind.DotDotDash;
            case UnderlineType.UnderlineNonSpaceCharactersOnly:
                return UnderlineKind.Words;
            case UnderlineType.Double:
                return UnderlineKind.Double;
            default:
                return UnderlineKind.Single;
        }
    }

    /// <summary>
    /// Places the layout container a inside a new context that carries the table's floating
    /// position and three fixed state flags. That context is then added to a fresh item whose style
    /// uses DefaultCharacterLayout with cblo set to true. The ajck call copies a's ajcj() value
    /// onto the context.
    /// </summary>
    public static LayoutItem2 ToTableContainer(LayoutContainer a, Table b, int c) {
        var d = new LayoutContext(LayoutKind.cfsj);
        d.arbc(CreateTablePosition(b, c));
        d.GetState().cbrd(false);
        d.GetState().cbrf(true);
        d.GetState().cbrh(true);
        d.Items().Add(a);
        d.ajck(a.ajcj());

        var f = new LayoutItem2();
        var g = new ElementStyle();
        g.cbkv(DefaultCharacterLayout);
        g.cblo(true);
        f.SetStyle(g);
        f.Elements.cckp(d);

        return f;
    }

    /// <summary>
    /// The table is positioned with square wrapping on both sides and no transparent index, with
    /// the flags h, i and j false, so the vertical position is never collapsed. The follow-up
    /// correction applies only when the table belongs to a document whose cjzv() is true, whose
    /// compatibility mode is below 15, whose anchor is Margin and whose bijh() is 0. In that case
    /// the anchor changes to Page and the top margin is added to the offset, so 20 with a 72-point
    /// margin becomes 92.
    /// </summary>
    private static WriterState2 CreateTablePosition(Table a, int b)
    {
        var c = CreateFloatingPosition(a.TableFormat.Positioning.HorizontalPosition, a.TableFormat.Positioning.VerticalPosition,
            TextWrappingStyle.Square, WrapTextType.Both, a.TableFormat.Positioning.DistanceFromSurroundingText, default,
            b, false, false, false, a.TableFormat.Positioning.cmzn());

        if (a.ckqo() is { } d && d.Document?.cjzv() == true && d.Document.Settings.CompatibilityMode < 15 &&
            c.GetMetadataSettings() == VerticalAnchorKind.Margin && c.GetPaletteSettings().bijh() == 0)
        {
            c.SetMetadataSettings(VerticalAnchorKind.Page);
            c.SetPaletteSettings((PointOffset)(c.GetPaletteSettings().bijg() + d.PageSetup.PageMargins.Top));
        }

        return c;
    }

    /// <summary>
    /// Reads every positioning value from a FloatingLayout, including ckue() as the transparent
    /// index. b and c pass through to the shared overload.
    /// </summary>
    public static WriterState2 CreateFloatingPosition(FloatingLayout a, int b, bool c)
    {
        return CreateFloatingPosition(a.HorizontalPosition, a.VerticalPosition, a.WrappingStyle, a.WrapText, a.DistanceFromText, a.ckue(),
            b, c, a.ckug(), a.ckuc(), a.ckuk());
    }

    /// <summary>
    /// Each converted value is written to its own setter. When h and i are both true, vertical
    /// relative positions collapse to Top, margin-type vertical anchors collapse to Margin, and
    /// IsLocalPalette becomes false; when either flag is false, the position and anchor map
    /// one-to-one.
    /// </summary>
    private static WriterState2 CreateFloatingPosition(HorizontalPosition a, VerticalPosition b, TextWrappingStyle c, WrapTextType d, Padding e,
        int? f, int g, bool h, bool i, bool j, bool k)
    {
        var l = new WriterState2();
        l.SetFrameSettings(ToHorizontalPositionValue(a));
        l.SetPaletteSettings(ToVerticalPositionValue(b, h && i));
        l.SetDitherSettings(ToHorizontalAnchorKind(a.RelativeTo));
        l.SetMetadataSettings(ToVerticalAnchorKind(b.RelativeTo, h && i));
        l.SetTransparencySettings(ToTextWrapping(c));
        l.SetLoopSettings(ToWrapText(d));
        l.SetDisposalSettings(ToInsets(e));
        l.SetTransparentIndex(f);
        l.SetFrameDelay(g);
        l.SetIsLocalPalette(!h || !i);
        l.SetIsTransparent(j);
        l.SetIsInterlaced(k);
        return l;
    }

    /// <summary>
    /// A pen with an empty fill yields default(Pen2). Dash patterns are fixed arrays chosen per
    /// dash type, and Solid or an unknown type produces an empty pattern. The miter limit from
    /// ckjx() is kept only for Miter joins with a non-NaN value; otherwise it is 10. Width is
    /// clamped to at least 0.5, so 0.25 becomes 0.5. The cap is always Flat, and ToJoinKind throws
    /// for an unknown join type.
    /// </summary>
    public static Pen2 ToStrokeStyle(Pen a)
    {
        if (a.Fill.IsEmpty)
            return default;
        WeightedVector b =
            a.DashType switch {
                PenDashType.Solid => new WeightedVector(),
                PenDashType.Dash => new WeightedVector(new[] { 4.0, 3.0 }, 0.0),
                PenDashType.DashDot => new WeightedVector(new[] { 4.0, 3.0, 1.0, 3.0 }, 0.0),
                PenDashType.Dot => new WeightedVector(new[] { 1.0, 3.0 }, 0.0),
                PenDashType.LargeDash => new WeightedVector(new[] { 8.0, 3.0 }, 0.0),
                PenDashType.LargeDashDot => new WeightedVector(new[] { 8.0, 3.0, 1.0, 3.0 }, 0.0),
                PenDashType.LargeDashDotDot => new WeightedVector(new[] { 8.0, 3.0, 1.0, 3.0, 1.0, 3.0 }, 0.0),
                PenDashType.SystemDash => new WeightedVector(new[] { 3.0, 1.0 }, 0.0),
                PenDashType.SystemDashDot => new WeightedVector(new[] { 3.0, 1.0, 1.0, 1.0 }, 0.0),
                PenDashType.SystemDashDotDot => new WeightedVector(new[] { 3.0, 1.0, 1.0, 1.0, 1.0, 1.0 }, 0.0),
                PenDashType.SystemDot => new WeightedVector(new[] { 1.0, 1.0 }, 0.0),
                _ => new WeightedVector()
            };

        ColorValue2 d = ToSolidColor(!a.Fill.IsEmpty ? a.Fill.GetPrimaryColor() : Color.Empty);
        JoinKind e = ToJoinKind(a.JoinType);
        double c = a.ckjx();
        if (e != JoinKind.Miter || double.IsNaN(c))
            c = 10;

        return new Pen2(d, Math.Max(0.5, a.Width), CapKind.Flat, e, c, b);
    }

    /// <summary>
    /// Returns ayjw when a has no value; otherwise it returns the brush created from the contained
    /// pattern.
    /// </summary>
    public static ColorValue2 ToOptionalColor(PatternBrush2? a)
    {
        return a is var b && b.HasValue ? b.GetValueOrDefault().CreateBrush() : ColorValue2.ayjw;
    }

    /// <summary>
    /// Chooses the fill by the runtime brush type. A null or empty brush gives default. Gradient,
    /// pattern and picture fills build composite values; each can fall back to the brush's primary
    /// color when it cannot be built. Any other brush type uses its primary color, or ayjw when
    /// that color is empty.
    /// </summary>
    public static ColorValue2 ToFillValue(GemBox.Document.Drawing.Brush a, DocumentLayoutBuilder b)
    {
        if (a?.IsEmpty ?? true)
            return default;

        if (a is GemBox.Document.Drawing.SolidColorBrush v)
        {
            // A solid brush whose cjod() is 0 returns default rather than the ayjw value that
            // ToSolidColor would return.
            if (v.Color.cjod() == 0)
                return default;
            return ToSolidColor(v.Color);
        }
        else if (a is GemBox.Document.Drawing.GradientBrush d)
        {
            RenderableBase e = null;
            switch (d.GradientType)
            {
                case GemBox.Document.Drawing.GradientBrushType.Linear:
                    e = new dgn(d.Angle * 2 * Math.PI, d.Scaled, d.RotateWithShape);
                    break;
                case GemBox.Document.Drawing.GradientBrushType.PathRectangle or GemBox.Document.Drawing.GradientBrushType.PathCircle or
                         GemBox.Document.Drawing.GradientBrushType.PathShape:
                    e = new agn(d.FillRectangle.ToEdgeRectangle().ToIcp(), d.TileRectangle.ToEdgeRectangle().ToIcp(), d.RotateWithShape);
                    break;
            }

            // Gradient types other than Linear and the three Path kinds leave e null, so the brush
            // degrades to a solid fill of its primary color.
            if (e == null)
                return ToSolidColor(d.GetPrimaryColor());

            // Stops use ToRawColorValue, so a stop keeps its color even when its cjod() is 0.
            return new ColorValue2(new DrawingGroupNode(
                d.Stops.Select(a => new ChildDrawing(ToRawColorValue(a.Color), a.Position)).ToArray(), e, TileMode.Pad, true
            ));
        }
        else if (a is GemBox.Document.Drawing.PatternBrush c)
        {
            ColorValue2 f = ToSolidColor(c.BackgroundColor);
            // The foreground becomes PenColor.bnpb when cjof() is true. Nil, Clear and Solid
            // patterns return without building a grid.
            ColorValue2 g = c.ForegroundColor.cjof() ? PenColor.bnpb : ToSolidColor(c.ForegroundColor);

            switch (c.PatternType)
            {
                case GemBox.Document.Drawing.PatternBrushType.Nil:
                    return PenColor.bnph;
                case GemBox.Document.Drawing.PatternBrushType.Clear:
                    return f;
                case GemBox.Document.Drawing.PatternBrushType.Solid:
                    return g;
            }

            if (c.GetPatternData() is null)
                return f;

            // The integer value of the pattern type is used as both the width and the height of
            // the boolean grid. The mapping bounds cover that grid's own size, with an identity
            // transform.
            int h = ((int?)c.PatternType) ?? -1;
            var i = new BoolGridDrawable(h, h, c.GetPatternData(), g, f);

            return new ColorValue2(new CompositeFill(i, new BrushMapping(Alignment.None, Bounds.bahp, new Bounds(0, 0, i.Width(), i.Height()), default(BrushUnits), Matrix3x2.Identity)));
        }
        else if (a is GemBox.Document.Drawing.PictureBrush b2)
        {
            if (b2.PictureContent == null)
                return ToSolidColor(b2.GetPrimaryColor());

            // Stream.Null is the substitute stream when the image cannot be decoded; h then
            // reports that failure, and the brush falls back to its primary color.
            var g = CreateImageSource(b2, b.TrialMode, Stream.Null, b.GetStreamHolder(), null, out bool h);
            if (h)
                return ToSolidColor(b2.GetPrimaryColor());

            Brush4 j;
            // Without texture tiling, the picture is stretched into the four stretch insets. With
            // tiling, it uses the mirror type, scale, alignment and offset instead, and the
            // alignment vector stays zero when ono() returns false.
            if (!b2.TileAsTexture)
            {
                j = new StretchFill(new BoundingBox6(b2.StretchLeft, b2.StretchTop, b2.StretchRight, b2.StretchBottom), b2.RotateWithShape);
            }
            else
            {
                var e = b2.TilingMirrorType;
                var f = PolygonGeometry2.CreateVector(b2.TilingScaleX, b2.TilingScaleY);
                var i = PictureHelper.ono((dju)b2.TilingAlignment, out float k, out float l)
                    ? new Vector2(k, l)
                    : default;
                var m = PolygonGeometry2.CreateVector(b2.TilingOffsetX, b2.TilingOffsetY);

                j = new TileBrushSource((Alignment)e, f, i, m, b2.RotateWithShape);
            }

            // The finished fill is passed through aykq with the content provider's value, or 1
            // when the provider returns null.
            return new ColorValue2(new CompositeFill(g, j)).aykq(((PictureContentProvider)b2.PictureContent).__n6ca8c7ef25d60ee8de6d49b2() ?? 1);
        }
        else
        {
            if (!a.GetPrimaryColor().IsEmpty)
                return ToSolidColor(a.GetPrimaryColor());
            return ColorValue2.ayjw;
        }
    }

    /// <summary>
    /// Returns the fallback b for a missing or empty color, or one whose cjof() is true; other
    /// colors go through the single-argument overload.
    /// </summary>
    private static ColorValue2 ToSolidColor(Color? a, ColorValue2 b)
    {
        if (a is null || a.Value.IsEmpty || a.Value.cjof())
            return b;
        return ToSolidColor(a.Value);
    }

    /// <summary>
    /// An empty color, or one whose cjod() is 0, becomes ayjw; any other color keeps its cjod()
    /// value and its R, G and B channels.
    /// </summary>
    private static ColorValue2 ToSolidColor(Color a)
    {
        if (a.IsEmpty || a.cjod() == 0)
            return ColorValue2.ayjw;
        return new ColorValue2(a.cjod(), a.R, a.G, a.B);
    }

    /// <summary>
    /// Copies the four components without any empty or zero checks.
    /// </summary>
    private static ColorValue2 ToRawColorValue(Color a)
    {
        return new ColorValue2(a.cjod(), a.R, a.G, a.B);
    }

    /// <summary>
    /// PictureHelper.onn yields the content stream and its format. When b is set, DecodeWriter.cgir
    /// may replace the stream. On success with i set, the data is treated as PNG and rewound to its
    /// start; on failure, f is set and the substitute stream c is used. EMF, WMF and SVG get their
    /// own source types, with the crop rectangle passed through. Any other format becomes a
    /// PictureFillSource that is also registered with d.
    /// </summary>
    private static ImageSource2 CreateImageSource(GemBox.Document.Drawing.PictureBrush a, bool b, Stream c, BestFitIndex<Stream> d, DrawContext2 e, out bool f)
    {
        f = false;
        Stream g = PictureHelper.onn(a.PictureContent.Content, out FrameMetadata2 h);

        if (b)
        {
            if (DecodeWriter.cgir(g, ref g, h, out bool i))
            {
                if (i)
                {
                    h = FrameMetadata2.Png;
                    g.Seek(0, SeekOrigin.Begin);
                }
            }
            else
            {
                f = true;
                h = FrameMetadata2.Png;
                g = c;
            }
        }

        switch (h)
        {
            case FrameMetadata2.Emf:
                return new EmfPatternSource(a, g, a.GetCropRectangle().ToEdgeRectangle().ToIcp(), e);
            case FrameMetadata2.Wmf:
                return new WmfPatternSource(a, g, a.GetCropRectangle().ToEdgeRectangle().ToIcp(), e);
            case FrameMetadata2.Svg:
                return new SvgPatternSource(a, g, a.GetCropRectangle().ToEdgeRectangle().ToIcp(), e, SvgVersion.Svg11);
            default:
                var source = new PictureFillSource(a.PictureContent.Content.cjqz(), a.PictureContent.Content, h, g, a.GetCropRectangle().ToEdgeRectangle().ToIcp(), 0);
                d.__n63f151f6a2e5bd43e2182db5(source);
                return source;
        }
    }

    /// <summary>
    /// An absolute position passes its numeric value through; every relative position type maps to
    /// the matching BorderSide2 member, and unknown types throw.
    /// </summary>
    public static HorizontalPosition2 ToHorizontalPositionValue(HorizontalPosition a)
    {
        switch (a.PositionType)
        {
            case HorizontalPositionType.Absolute:
                return (HorizontalPosition2)a.Value;
            case HorizontalPositionType.Center:
                return (HorizontalPosition2)BorderSide2.Center;
            case HorizontalPositionType.Inside:
                return (HorizontalPosition2)BorderSide2.Inside;
            case HorizontalPositionType.Left:
                return (HorizontalPosition2)BorderSide2.Left;
            case HorizontalPositionType.Outside:
                return (HorizontalPosition2)BorderSide2.Outside;
            case HorizontalPositionType.Right:
                return (HorizontalPosition2)BorderSide2.Right;
            default:
                throw CreateUnsupportedError(a.PositionType);
        }
    }

    /// <summary>
    /// When b is true, every relative position type collapses to Top while Absolute keeps its
    /// value, so Bottom becomes Top. When b is false, each type maps to its own side.
    /// </summary>
    public static PointOffset ToVerticalPositionValue(VerticalPosition a, bool b) {
        if (b)
            return a.PositionType switch
            {
                VerticalPositionType.Absolute => (PointOffset)a.Value,
                VerticalPositionType.Bottom or VerticalPositionType.Center or VerticalPositionType.Inside or VerticalPositionType.Outside or
                    VerticalPositionType.Top => (PointOffset)BorderSide2.Top,
                _ => throw CreateUnsupportedError(a.PositionType)
            };

        return a.PositionType switch {
            VerticalPositionType.Absolute => (PointOffset)a.Value,
            VerticalPositionType.Bottom => (PointOffset)BorderSide2.Bottom,
            VerticalPositionType.Center => (PointOffset)BorderSide2.Center,
            VerticalPositionType.Inside => (PointOffset)BorderSide2.Inside,
            VerticalPositionType.Outside => (PointOffset)BorderSide2.Outside,
            VerticalPositionType.Top => (PointOffset)BorderSide2.Top,
            _ => throw CreateUnsupportedError(a.PositionType)
        };
    }

    /// <summary>
    /// LeftMargin and TopLeftCorner both map to LeftMargin; the other anchors map by name, and
    /// unknown anchors throw.
    /// </summary>
    public static MeasureUnit ToHorizontalAnchorKind(HorizontalPositionAnchor a)
    {
        switch (a)
        {
            case HorizontalPositionAnchor.Margin:
                return MeasureUnit.Margin;
            case HorizontalPositionAnchor.Page:
                return MeasureUnit.Page;
            case HorizontalPositionAnchor.Column:
                return MeasureUnit.Column;
            case HorizontalPositionAnchor.Character:
                return MeasureUnit.Character;
            case HorizontalPositionAnchor.LeftMargin or HorizontalPositionAnchor.TopLeftCorner:
                return MeasureUnit.LeftMargin;
            case HorizontalPositionAnchor.RightMargin:
                return MeasureUnit.RightMargin;
            case HorizontalPositionAnchor.InsideMargin:
                return MeasureUnit.InsideMargin;
            case HorizontalPositionAnchor.OutsideMargin:
                return MeasureUnit.OutsideMargin;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// TopLeftCorner is handled like TopMargin. When b is true, the four margin-type anchors all
    /// become Margin; for example, BottomMargin with b true gives Margin. Margin, Page, Paragraph
    /// and Line never change.
    /// </summary>
    public static VerticalAnchorKind ToVerticalAnchorKind(VerticalPositionAnchor a, bool b) {
        switch (a) {
            case VerticalPositionAnchor.Margin:
                return VerticalAnchorKind.Margin;
            case VerticalPositionAnchor.Page:
                return VerticalAnchorKind.Page;
            case VerticalPositionAnchor.Paragraph:
                return VerticalAnchorKind.Paragraph;
            case VerticalPositionAnchor.Line:
                return VerticalAnchorKind.Line;
            case VerticalPositionAnchor.TopMargin or VerticalPositionAnchor.TopLeftCorner:
                return b ? VerticalAnchorKind.Margin : VerticalAnchorKind.TopMargin;
            case VerticalPositionAnchor.BottomMargin:
                return b ? VerticalAnchorKind.Margin : VerticalAnchorKind.BottomMargin;
            case VerticalPositionAnchor.InsideMargin:
                return b ? VerticalAnchorKind.Margin : VerticalAnchorKind.InsideMargin;
            case VerticalPositionAnchor.OutsideMargin:
                return b ? VerticalAnchorKind.Margin : VerticalAnchorKind.OutsideMargin;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Only an empty color maps to ayjw. Unlike ToSolidColor, a cjod() value of 0 is kept as it is.
    /// </summary>
    public static ColorValue2 ToColorValue(Color a)
    {
        if (!a.IsEmpty)
            return new ColorValue2(a.cjod(), a.R, a.G, a.B);
        return ColorValue2.ayjw;
    }

    /// <summary>
    /// Creates the field result that matches the field type; any type not listed throws. The
    /// instruction text is parsed into FieldInstruction items at most once: PageRef and NoteRef
    /// parse it inside the switch, and other types parse it afterwards. Every result then receives
    /// its number format, its numeric switch value and the source field.
    /// </summary>
    public static FieldResult ToFieldResult(GemBox.Document.Field a, bool b, FieldContext c, NoteNumbering2 d)
    {
        FieldResult e;

        List<FieldInstruction> f = null;

        switch (a.FieldType)
        {
            case FieldType.NumPages:
                e = new NumPagesField();
                break;
            case FieldType.Page:
                e = new PageField();
                break;
            case FieldType.PageRef:
                f = new List<FieldInstruction>(FieldInstruction.cyce(a.GetInstructionText()));
                // The page reference target is the value of the first instruction whose kind is
                // None.
                e = new PageRefField(f.Find(a => a.cyck() == FieldKind.None).cycm());
                break;
            case FieldType.Section:
                e = new SectionField();
                break;
            case FieldType.SectionPages:
                e = new PlaceholderTextProvider();
                break;
            case FieldType.Seq:
                // c.bekk supplies both the sequence value and the flag passed to the rule.
                e = new ConditionalTextRule(c.bekk(a, out bool d2), d2);
                break;
            case FieldType.NoteRef:
                f = new List<FieldInstruction>(FieldInstruction.cyce(a.GetInstructionText()));
                // The note reference target is taken from the first parsed instruction. The new
                // field is also added to d's note references, so d can reach every NoteRef created
                // here.
                e = new NoteRefField(f.FirstOrDefault().cycm());

                d.GetNoteReferences().Add((NoteRefField)(object)e);
                break;
            default:
                throw CreateUnsupportedError(a.FieldType);
        }

        f ??= new List<FieldInstruction>(FieldInstruction.cyce(a.GetInstructionText()));
        // An explicit format switch wins. Without one, PageRef uses an empty format and every
        // other type inherits the page-number format of its section.
        e.asuh(FindNumberFormatSwitch(f) ?? (a.FieldType != FieldType.PageRef ? GetSectionNumberFormat(a) : string.Empty));
        // The numeric value comes from the first instruction whose kind is Numeric.
        e.asuj(f.Find(a => a.cyck() == FieldKind.Numeric).cycm());
        e.ajck(a);

        return e;
    }

    /// <summary>
    /// Returns the mapped format of the first General instruction whose text is a key in
    /// NumberFormatSwitches. A hit can legitimately be an empty string, so null is returned only
    /// when no switch matches, which lets the caller's ?? tell the two cases apart.
    /// </summary>
    private static string FindNumberFormatSwitch(IEnumerable<FieldInstruction> a) {
        string b = string.Empty;
        foreach (var c in a) {
            if (c.cyck() == FieldKind.General && NumberFormatSwitches.TryGetValue(c.cycm(), out b))
                return b;
        }

        return null;
    }

    /// <summary>
    /// Walks up the parent chain to the nearest Section and uses its page-number style. When there
    /// is no section ancestor, the format is empty.
    /// </summary>
    private static string GetSectionNumberFormat(GemBox.Document.Field a)
    {
        Element b = a.Parent;
        while (b != null && b.ElementType != ElementType.Section)
            b = b.Parent;

        if (b is not null)
            return ToPageNumberFormat(((Section)b).PageSetup.PageNumberStyle);

        return string.Empty;
    }

    /// <summary>
    /// Decimal and any unlisted style give an empty format; the four letter and Roman styles return
    /// the same resource strings used as keys in NumberFormatSwitches.
    /// </summary>
    internal static string ToPageNumberFormat(NumberStyle a)
    {
        switch (a)
        {
            case NumberStyle.Decimal:
                return string.Empty;
            case NumberStyle.LowerLetter:
                return ResourceStrings.GetString(-1865414334);
            case NumberStyle.UpperLetter:
                return ResourceStrings.GetString(-1865414317);
            case NumberStyle.LowerRoman:
                return ResourceStrings.GetString(-1865414289);
            case NumberStyle.UpperRoman:
                return ResourceStrings.GetString(-1865414277);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Each of the five separators has its own resource string, and any other value gives an empty
    /// string.
    /// </summary>
    private static string ToSeparatorText(NumberingSeparator a)
    {
        switch (a)
        {
            case NumberingSeparator.Hyphen:
                return ResourceStrings.GetString(-1865220544);
            case NumberingSeparator.Period:
                return ResourceStrings.GetString(-1865223385);
            case NumberingSeparator.Colon:
                return ResourceStrings.GetString(-1865223597);
            case NumberingSeparator.EmDash:
                return ResourceStrings.GetString(-1864895325);
            case NumberingSeparator.EnDash:
                return ResourceStrings.GetString(-1865222804);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Rotate90 becomes TopToBottom and Rotate270 becomes BottomToTop; every other direction is
    /// laid out LeftToRight.
    /// </summary>
    public static TextDirection4 ToTextDirectionKind(TextDirection a) {
        switch (a) {
            case TextDirection.Rotate90:
                return TextDirection4.TopToBottom;
            case TextDirection.Rotate270:
                return TextDirection4.BottomToTop;
            default:
                return TextDirection4.LeftToRight;
        }
    }

    /// <summary>
    /// Unknown join types throw an InvalidOperationException without a message, unlike the mappings
    /// that use CreateUnsupportedError.
    /// </summary>
    private static JoinKind ToJoinKind(PenJoinType a)
    {
        return a switch {
            PenJoinType.Round => JoinKind.Round,
            PenJoinType.Bevel => JoinKind.Bevel,
            PenJoinType.Miter => JoinKind.Miter,
            _ => throw new InvalidOperationException()
        };
    }

    /// <summary>
    /// Returns null when there is no cap or when its cfml() head value is 0. Otherwise both sizes
    /// scale the outline width, clamped to at least 2, by the factor tables. For example, width 1
    /// with Medium width and Large length gives an OffsetY of 6 and an OffsetX of 10.
    /// </summary>
    public static PositionAnchor CreateLineEnds(Shape a, ArrowCap b) {
        if (b is null || b.cfml() == 0)
            return null;

        var c = new PositionAnchor();
        c.SetOffsetY(Math.Max(a.Outline.Width, 2) * ArrowWidthFactors[b.cfmh()]);
        c.SetOffsetX(Math.Max(a.Outline.Width, 2) * ArrowLengthFactors[b.cfmj()]);
        c.SetAnchor(ToArrowAnchor(b.cfml()));
        return c;
    }

    /// <summary>
    /// The five head shapes map by name; any other value, including the zero case that
    /// CreateLineEnds screens out, throws.
    /// </summary>
    private static Anchor2 ToArrowAnchor(ArrowHead a)
    {
        switch (a)
        {
            case ArrowHead.Arrow:
                return Anchor2.Arrow;
            case ArrowHead.Diamond:
                return Anchor2.Diamond;
            case ArrowHead.Oval:
                return Anchor2.Oval;
            case ArrowHead.Stealth:
                return Anchor2.Stealth;
            case ArrowHead.Triangle:
                return Anchor2.Triangle;
            default:
                throw CreateUnsupportedError(a);
        }
    }

    /// <summary>
    /// Only builds the exception; every caller throws it. The message combines the value's text
    /// with its type name, so a must not be null.
    /// </summary>
    public static InvalidOperationException CreateUnsupportedError(object a)
    {
        return new InvalidOperationException(MessageFormatter.FormatMessage19(a.ToString(), a.GetType().Name));
    }
}
