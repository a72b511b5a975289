/*
 * Converts between the library's enum values and the string keys or integer codes that the rest of
 * the program reads and writes. Most conversions come as a pair of static methods over one key
 * set: a writer (ToString, ToInt, ToKeyword, ToLabel, ToXmlName) and a reader (Parse or IntTo).
 * String keys come from ResourceStrings.GetString with a fixed integer argument, and readers
 * compare their input with ordinal, case-sensitive ==, so a writer and its reader agree only while
 * both quote the same argument. Most readers throw ArgumentOutOfRangeException on an unmatched
 * input, but several writers fold more than one member onto one key or code, so not every pair
 * round-trips. Field types differ from the rest: a case-insensitive dictionary and its inverse,
 * both built when the type initializes, serve both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Document;
using TableWidthUnit = GemBox.Document.Tables.TableWidthUnit;
using TableCellTextDirection = GemBox.Document.Tables.TableCellTextDirection;
using TableStyleFormatType = GemBox.Document.Tables.TableStyleFormatType;
using PenCompoundType = GemBox.Document.Drawing.PenCompoundType;
using PenDashType = GemBox.Document.Drawing.PenDashType;

/// <summary>
/// The only state is the two static dictionaries, and nothing here writes to them after they are
/// built, so the methods need no call order and share nothing that changes. Each reader and writer
/// in a pair must list the same keys; adding an enum member means adding it to both switch blocks
/// or if-chains, or the new member throws on one side.
/// </summary>
internal static class DocumentEnumMappings
{
    /// <summary>
    /// Maps each field name string to its FieldType. The OrdinalIgnoreCase comparer makes lookups
    /// through ParseFieldType ignore case. The collection initializer calls Add for each entry, so
    /// two names that are equal ignoring case would throw during type initialization, and every
    /// later use of the class would fail with TypeInitializationException.
    /// </summary>
    private static readonly Dictionary<string, FieldType> FieldTypesByName = new Dictionary<string, FieldType>(StringComparer.OrdinalIgnoreCase)
    {
        { ResourceStrings.GetString(-1865336307), FieldType.CreateDate },
        { ResourceStrings.GetString(-1865336196), FieldType.Date },
        { ResourceStrings.GetString(-1865336223), FieldType.EditTime },
        { ResourceStrings.GetString(-1865336238), FieldType.PrintDate },
        { ResourceStrings.GetString(-1865336254), FieldType.SaveDate },
        { ResourceStrings.GetString(-1865336141), FieldType.Time },
        { ResourceStrings.GetString(-1865336136), FieldType.Compare },
        { ResourceStrings.GetString(-1865336150), FieldType.DocVariable },
        { ResourceStrings.GetString(-1865336168), FieldType.GoToButton },
        { ResourceStrings.GetString(-1865336073), FieldType.If },
        { ResourceStrings.GetString(-1865336066), FieldType.MacroButton },
        { ResourceStrings.GetString(-1865336084), FieldType.Print },
        { ResourceStrings.GetString(-1865336112), FieldType.Author },
        { ResourceStrings.GetString(-1865336125), FieldType.Comments },
        { ResourceStrings.GetString(-1865336524), FieldType.DocProperty },
        { ResourceStrings.GetString(-1865336542), FieldType.FileName },
        { ResourceStrings.GetString(-1865336557), FieldType.FileSize },
        { ResourceStrings.GetString(-1865336572), FieldType.Info },
        { ResourceStrings.GetString(-1865336567), FieldType.Keywords },
        { ResourceStrings.GetString(-1865336454), FieldType.LastSavedBy },
        { ResourceStrings.GetString(-1865336472), FieldType.NumChars },
        { ResourceStrings.GetString(-1865336487), FieldType.NumPages },
        { ResourceStrings.GetString(-1865336502), FieldType.NumWords },
        { ResourceStrings.GetString(-1865336389), FieldType.Subject },
        { ResourceStrings.GetString(-1865336403), FieldType.Template },
        { ResourceStrings.GetString(-1865336418), FieldType.Title },
        { ResourceStrings.GetString(-1865223430), FieldType.Formula },
        { ResourceStrings.GetString(-1865336446), FieldType.Advance },
        { ResourceStrings.GetString(-1865336332), FieldType.Eq },
        { ResourceStrings.GetString(-1865414601), FieldType.Symbol },
        { ResourceStrings.GetString(-1865336325), FieldType.Index },
        { ResourceStrings.GetString(-1865336337), FieldType.RD },
        { ResourceStrings.GetString(-1865336362), FieldType.TA },
        { ResourceStrings.GetString(-1865336355), FieldType.TC },
        { ResourceStrings.GetString(-1865336380), FieldType.TOA },
        { ResourceStrings.GetString(-1865336374), FieldType.TOC },
        { ResourceStrings.GetString(-1865336784), FieldType.XE },
        { ResourceStrings.GetString(-1865336793), FieldType.AutoText },
        { ResourceStrings.GetString(-1865336792), FieldType.AutoTextList },
        { ResourceStrings.GetString(-1865336827), FieldType.Bibliography },
        { ResourceStrings.GetString(-1865336718), FieldType.Citation },
        { ResourceStrings.GetString(-1865336733), FieldType.Hyperlink },
        { ResourceStrings.GetString(-1865336749), FieldType.IncludePicture },
        { ResourceStrings.GetString(-1865336754), FieldType.IncludeText },
        { ResourceStrings.GetString(-1865336644), FieldType.Link },
        { ResourceStrings.GetString(-1865336671), FieldType.NoteRef },
        { ResourceStrings.GetString(-1865336685), FieldType.PageRef },
        { ResourceStrings.GetString(-1865336699), FieldType.Quote },
        { ResourceStrings.GetString(-1865336695), FieldType.Ref },
        { ResourceStrings.GetString(-1865336577), FieldType.StyleRef },
        { ResourceStrings.GetString(-1865336608), FieldType.AddressBlock },
        { ResourceStrings.GetString(-1865336611), FieldType.Ask },
        { ResourceStrings.GetString(-1865336637), FieldType.Database },
        { ResourceStrings.GetString(-1865334988), FieldType.FillIn },
        { ResourceStrings.GetString(-1865335001), FieldType.GreetingLine },
        { ResourceStrings.GetString(-1865335020), FieldType.MergeField },
        { ResourceStrings.GetString(-1865335037), FieldType.MergeRec },
        { ResourceStrings.GetString(-1865334924), FieldType.MergeSeq },
        { ResourceStrings.GetString(-1865334939), FieldType.Next },
        { ResourceStrings.GetString(-1865334934), FieldType.NextIf },
        { ResourceStrings.GetString(-1865334947), FieldType.Set },
        { ResourceStrings.GetString(-1865334973), FieldType.SkipIf },
        { ResourceStrings.GetString(-1865334858), FieldType.AutoNum },
        { ResourceStrings.GetString(-1865334856), FieldType.AutoNumLgl },
        { ResourceStrings.GetString(-1865334889), FieldType.AutoNumOut },
        { ResourceStrings.GetString(-1865334906), FieldType.BarCode },
        { ResourceStrings.GetString(-1865334904), FieldType.ListNum },
        { ResourceStrings.GetString(-1865334790), FieldType.Page },
        { ResourceStrings.GetString(-1865334801), FieldType.RevNum },
        { ResourceStrings.GetString(-1865334830), FieldType.Section },
        { ResourceStrings.GetString(-1865334844), FieldType.SectionPages },
        { ResourceStrings.GetString(-1865335247), FieldType.Seq },
        { ResourceStrings.GetString(-1865335257), FieldType.UserAddress },
        { ResourceStrings.GetString(-1865335275), FieldType.UserInitials },
        { ResourceStrings.GetString(-1865335294), FieldType.UserName },
        { ResourceStrings.GetString(-1865335181), FieldType.FormCheckBox },
        { ResourceStrings.GetString(-1865335200), FieldType.FormDropDown },
        { ResourceStrings.GetString(-1865335203), FieldType.FormText },
        { ResourceStrings.GetString(-1865335218), FieldType.DisplayBarcode },
        { ResourceStrings.GetString(-1865335111), FieldType.MergeBarcode }
    };

    /// <summary>
    /// Built by inverting FieldTypesByName, so the name FieldTypeToName returns keeps the casing it
    /// has in the table above. ToDictionary throws on a repeated key, so each FieldType may appear
    /// only once in that table. This initializer must stay below FieldTypesByName: static fields
    /// initialize in textual order, and moved above it, this line would read a null dictionary.
    /// </summary>
    private static readonly Dictionary<FieldType, string> FieldNamesByType = FieldTypesByName.ToDictionary(pair => pair.Value, pair => pair.Key);

    /// <summary>
    /// Writes the string key for a border style. Members without a case throw
    /// ArgumentOutOfRangeException. Each key here is also checked by ParseBorderStyle, so the two
    /// methods round-trip for every listed style.
    /// </summary>
    public static string BorderStyleToString(BorderStyle value)
    {
        switch (value)
        {
            case BorderStyle.None: return ResourceStrings.GetString(-1864903837);
            case BorderStyle.Single: return ResourceStrings.GetString(-1864903852);
            case BorderStyle.Double: return ResourceStrings.GetString(-1864903848);
            case BorderStyle.Triple: return ResourceStrings.GetString(-1864903861);
            case BorderStyle.Dotted: return ResourceStrings.GetString(-1864903750);
            case BorderStyle.Dashed: return ResourceStrings.GetString(-1864903764);
            case BorderStyle.DashSmallGap: return ResourceStrings.GetString(-1864903779);
            case BorderStyle.DotDash: return ResourceStrings.GetString(-1864903796);
            case BorderStyle.DotDotDash: return ResourceStrings.GetString(-1864903684);
            case BorderStyle.Wave: return ResourceStrings.GetString(-1864903701);
            case BorderStyle.DoubleWave: return ResourceStrings.GetString(-1864903716);
            case BorderStyle.Outset: return ResourceStrings.GetString(-1864903733);
            case BorderStyle.Inset: return ResourceStrings.GetString(-1864904134);
            case BorderStyle.DashDotStroked: return ResourceStrings.GetString(-1864904150);
            case BorderStyle.Emboss3D: return ResourceStrings.GetString(-1864904187);
            case BorderStyle.Engrave3D: return ResourceStrings.GetString(-1864904076);
            case BorderStyle.ThickThinLargeGap: return ResourceStrings.GetString(-1864904094);
            case BorderStyle.ThickThinMediumGap: return ResourceStrings.GetString(-1864904111);
            case BorderStyle.ThickThinSmallGap: return ResourceStrings.GetString(-1864904128);
            case BorderStyle.ThinThickLargeGap: return ResourceStrings.GetString(-1864904001);
            case BorderStyle.ThinThickMediumGap: return ResourceStrings.GetString(-1864904018);
            case BorderStyle.ThinThickSmallGap: return ResourceStrings.GetString(-1864904035);
            case BorderStyle.ThinThickThinLargeGap: return ResourceStrings.GetString(-1864904052);
            case BorderStyle.ThinThickThinMediumGap: return ResourceStrings.GetString(-1864903943);
            case BorderStyle.ThinThickThinSmallGap: return ResourceStrings.GetString(-1864903978);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reads a key written by BorderStyleToString. The ThinThick checks come before the ThickThin
    /// checks here, the reverse of the writer's order. Order matters only if two arguments resolve
    /// to equal strings, and then the earlier check wins. An input matching none of the keys throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static BorderStyle ParseBorderStyle(string value)
    {
        if (value == ResourceStrings.GetString(-1864903837)) return BorderStyle.None;
        if (value == ResourceStrings.GetString(-1864903852)) return BorderStyle.Single;
        if (value == ResourceStrings.GetString(-1864903848)) return BorderStyle.Double;
        if (value == ResourceStrings.GetString(-1864903861)) return BorderStyle.Triple;
        if (value == ResourceStrings.GetString(-1864903750)) return BorderStyle.Dotted;
        if (value == ResourceStrings.GetString(-1864903764)) return BorderStyle.Dashed;
        if (value == ResourceStrings.GetString(-1864903779)) return BorderStyle.DashSmallGap;
        if (value == ResourceStrings.GetString(-1864903796)) return BorderStyle.DotDash;
        if (value == ResourceStrings.GetString(-1864903684)) return BorderStyle.DotDotDash;
        if (value == ResourceStrings.GetString(-1864903701)) return BorderStyle.Wave;
        if (value == ResourceStrings.GetString(-1864903716)) return BorderStyle.DoubleWave;
        if (value == ResourceStrings.GetString(-1864903733)) return BorderStyle.Outset;
        if (value == ResourceStrings.GetString(-1864904134)) return BorderStyle.Inset;
        if (value == ResourceStrings.GetString(-1864904150)) return BorderStyle.DashDotStroked;
        if (value == ResourceStrings.GetString(-1864904187)) return BorderStyle.Emboss3D;
        if (value == ResourceStrings.GetString(-1864904076)) return BorderStyle.Engrave3D;
        if (value == ResourceStrings.GetString(-1864904001)) return BorderStyle.ThinThickLargeGap;
        if (value == ResourceStrings.GetString(-1864904018)) return BorderStyle.ThinThickMediumGap;
        if (value == ResourceStrings.GetString(-1864904035)) return BorderStyle.ThinThickSmallGap;
        if (value == ResourceStrings.GetString(-1864904094)) return BorderStyle.ThickThinLargeGap;
        if (value == ResourceStrings.GetString(-1864904111)) return BorderStyle.ThickThinMediumGap;
        if (value == ResourceStrings.GetString(-1864904128)) return BorderStyle.ThickThinSmallGap;
        if (value == ResourceStrings.GetString(-1864904052)) return BorderStyle.ThinThickThinLargeGap;
        if (value == ResourceStrings.GetString(-1864903943)) return BorderStyle.ThinThickThinMediumGap;
        if (value == ResourceStrings.GetString(-1864903978)) return BorderStyle.ThinThickThinSmallGap;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Writes the key for a built-in document property. Comments is written with the key that
    /// ParseBuiltInDocumentProperty checks second for that member. Any member without a case
    /// throws.
    /// </summary>
    public static string BuiltInDocumentPropertyToString(BuiltInDocumentProperty value)
    {
        switch (value)
        {
            case BuiltInDocumentProperty.Title: return ResourceStrings.GetString(-1865214050);
            case BuiltInDocumentProperty.Subject: return ResourceStrings.GetString(-1865214036);
            case BuiltInDocumentProperty.Author: return ResourceStrings.GetString(-1865397136);
            case BuiltInDocumentProperty.Manager: return ResourceStrings.GetString(-1865335489);
            case BuiltInDocumentProperty.Company: return ResourceStrings.GetString(-1865335091);
            case BuiltInDocumentProperty.LastSavedBy: return ResourceStrings.GetString(-1865288202);
            case BuiltInDocumentProperty.Category: return ResourceStrings.GetString(-1865215774);
            case BuiltInDocumentProperty.Keywords: return ResourceStrings.GetString(-1865214193);
            case BuiltInDocumentProperty.Comments: return ResourceStrings.GetString(-1864903997);
            case BuiltInDocumentProperty.HyperlinkBase: return ResourceStrings.GetString(-1864904395);
            case BuiltInDocumentProperty.DateContentCreated: return ResourceStrings.GetString(-1864904411);
            case BuiltInDocumentProperty.DateLastSaved: return ResourceStrings.GetString(-1864904425);
            case BuiltInDocumentProperty.DateLastPrinted: return ResourceStrings.GetString(-1864904422);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Checks keys in order and returns on the first match. Two different keys both yield Comments,
    /// so either spelling is accepted on input, but only one of them is ever produced on output.
    /// </summary>
    public static BuiltInDocumentProperty ParseBuiltInDocumentProperty(string value)
    {
        if (value == ResourceStrings.GetString(-1865214050)) return BuiltInDocumentProperty.Title;
        if (value == ResourceStrings.GetString(-1865214036)) return BuiltInDocumentProperty.Subject;
        if (value == ResourceStrings.GetString(-1865397136)) return BuiltInDocumentProperty.Author;
        if (value == ResourceStrings.GetString(-1865335489)) return BuiltInDocumentProperty.Manager;
        if (value == ResourceStrings.GetString(-1865335091)) return BuiltInDocumentProperty.Company;
        if (value == ResourceStrings.GetString(-1865288202)) return BuiltInDocumentProperty.LastSavedBy;
        if (value == ResourceStrings.GetString(-1865215774)) return BuiltInDocumentProperty.Category;
        if (value == ResourceStrings.GetString(-1865214193)) return BuiltInDocumentProperty.Keywords;
        // Key that only this reader checks. BuiltInDocumentPropertyToString never writes it, so a
        // document read with this key is saved with the key on the next line.
        if (value == ResourceStrings.GetString(-1865390548)) return BuiltInDocumentProperty.Comments;
        if (value == ResourceStrings.GetString(-1864903997)) return BuiltInDocumentProperty.Comments;
        if (value == ResourceStrings.GetString(-1864904395)) return BuiltInDocumentProperty.HyperlinkBase;
        if (value == ResourceStrings.GetString(-1864904411)) return BuiltInDocumentProperty.DateContentCreated;
        if (value == ResourceStrings.GetString(-1864904425)) return BuiltInDocumentProperty.DateLastSaved;
        if (value == ResourceStrings.GetString(-1864904422)) return BuiltInDocumentProperty.DateLastPrinted;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Writes the string form of an editing restriction. Members without a case throw.
    /// EditingRestrictionTypeToInt gives the integer form of the same four members.
    /// </summary>
    public static string EditingRestrictionTypeToString(EditingRestrictionType value)
    {
        switch (value)
        {
            case EditingRestrictionType.TrackedChanges: return ResourceStrings.GetString(-1864904436);
            case EditingRestrictionType.Comments: return ResourceStrings.GetString(-1864904322);
            case EditingRestrictionType.FillingForms: return ResourceStrings.GetString(-1864904338);
            case EditingRestrictionType.NoChanges: return ResourceStrings.GetString(-1864904353);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses EditingRestrictionTypeToString over the same four keys. Any other input throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static EditingRestrictionType ParseEditingRestrictionType(string value)
    {
        if (value == ResourceStrings.GetString(-1864904436)) return EditingRestrictionType.TrackedChanges;
        if (value == ResourceStrings.GetString(-1864904322)) return EditingRestrictionType.Comments;
        if (value == ResourceStrings.GetString(-1864904338)) return EditingRestrictionType.FillingForms;
        if (value == ResourceStrings.GetString(-1864904353)) return EditingRestrictionType.NoChanges;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Integer form of the four restrictions, 0 to 3, in the order of their cases.
    /// IntToEditingRestrictionType reverses it exactly. For example, FillingForms gives 2, and 2
    /// returns FillingForms.
    /// </summary>
    public static int EditingRestrictionTypeToInt(EditingRestrictionType value)
    {
        switch (value)
        {
            case EditingRestrictionType.TrackedChanges: return 0;
            case EditingRestrictionType.Comments: return 1;
            case EditingRestrictionType.FillingForms: return 2;
            case EditingRestrictionType.NoChanges: return 3;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only 0 to 3. A negative code or a code of 4 or more throws, and no default member is
    /// returned.
    /// </summary>
    public static EditingRestrictionType IntToEditingRestrictionType(int value)
    {
        switch (value)
        {
            case 0: return EditingRestrictionType.TrackedChanges;
            case 1: return EditingRestrictionType.Comments;
            case 2: return EditingRestrictionType.FillingForms;
            case 3: return EditingRestrictionType.NoChanges;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Writes the key for one of four section start kinds. Any other SectionStart member throws.
    /// </summary>
    public static string SectionStartToString(SectionStart value)
    {
        switch (value)
        {
            case SectionStart.Continuous: return ResourceStrings.GetString(-1864904384);
            case SectionStart.NewPage: return ResourceStrings.GetString(-1864904270);
            case SectionStart.EvenPage: return ResourceStrings.GetString(-1864904284);
            case SectionStart.OddPage: return ResourceStrings.GetString(-1864904298);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses SectionStartToString. An unmatched string throws rather than falling back to
    /// NewPage or Continuous.
    /// </summary>
    public static SectionStart ParseSectionStart(string value)
    {
        if (value == ResourceStrings.GetString(-1864904384)) return SectionStart.Continuous;
        if (value == ResourceStrings.GetString(-1864904270)) return SectionStart.NewPage;
        if (value == ResourceStrings.GetString(-1864904284)) return SectionStart.EvenPage;
        if (value == ResourceStrings.GetString(-1864904298)) return SectionStart.OddPage;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Covers only five number styles, while NumberStyleToInt also covers JapaneseCounting,
    /// DecimalZero, Bullet and None. Those four throw here, so callers must choose the integer form
    /// when they can hold such a style.
    /// </summary>
    public static string NumberStyleToString(NumberStyle value)
    {
        switch (value)
        {
            case NumberStyle.Decimal: return ResourceStrings.GetString(-1864904295);
            case NumberStyle.UpperRoman: return ResourceStrings.GetString(-1864904308);
            case NumberStyle.LowerRoman: return ResourceStrings.GetString(-1864904194);
            case NumberStyle.UpperLetter: return ResourceStrings.GetString(-1864904224);
            case NumberStyle.LowerLetter: return ResourceStrings.GetString(-1864904239);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reads back the five keys of NumberStyleToString. ParseNumberStyleShort accepts a separate
    /// set of keys for the same five styles; this method does not accept those keys.
    /// </summary>
    public static NumberStyle ParseNumberStyle(string value)
    {
        if (value == ResourceStrings.GetString(-1864904295)) return NumberStyle.Decimal;
        if (value == ResourceStrings.GetString(-1864904308)) return NumberStyle.UpperRoman;
        if (value == ResourceStrings.GetString(-1864904194)) return NumberStyle.LowerRoman;
        if (value == ResourceStrings.GetString(-1864904224)) return NumberStyle.UpperLetter;
        if (value == ResourceStrings.GetString(-1864904239)) return NumberStyle.LowerLetter;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Writes the key for a line-number restart setting. Each of the three members has its own key,
    /// and any other value throws.
    /// </summary>
    public static string LineNumberRestartSettingToString(LineNumberRestartSetting value)
    {
        switch (value)
        {
            case LineNumberRestartSetting.Continuous: return ResourceStrings.GetString(-1864904254);
            case LineNumberRestartSetting.NewPage: return ResourceStrings.GetString(-1864904653);
            case LineNumberRestartSetting.NewSection: return ResourceStrings.GetString(-1864904669);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses LineNumberRestartSettingToString key for key. An unknown string throws.
    /// </summary>
    public static LineNumberRestartSetting ParseLineNumberRestartSetting(string value)
    {
        if (value == ResourceStrings.GetString(-1864904254)) return LineNumberRestartSetting.Continuous;
        if (value == ResourceStrings.GetString(-1864904653)) return LineNumberRestartSetting.NewPage;
        if (value == ResourceStrings.GetString(-1864904669)) return LineNumberRestartSetting.NewSection;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// First of five string sets for SingleBorderType, and it covers only the four sides. Inside
    /// and diagonal borders throw here and need the keyword, table-keyword or XML-name writer
    /// instead.
    /// </summary>
    public static string SingleBorderTypeToString(SingleBorderType value)
    {
        switch (value)
        {
            case SingleBorderType.Top: return ResourceStrings.GetString(-1864904687);
            case SingleBorderType.Bottom: return ResourceStrings.GetString(-1864904701);
            case SingleBorderType.Left: return ResourceStrings.GetString(-1864904587);
            case SingleBorderType.Right: return ResourceStrings.GetString(-1864904601);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only this method's four side keys. A key written by another SingleBorderType writer
    /// throws here, even when it names the same side.
    /// </summary>
    public static SingleBorderType ParseSingleBorderType(string value)
    {
        if (value == ResourceStrings.GetString(-1864904687)) return SingleBorderType.Top;
        if (value == ResourceStrings.GetString(-1864904701)) return SingleBorderType.Bottom;
        if (value == ResourceStrings.GetString(-1864904587)) return SingleBorderType.Left;
        if (value == ResourceStrings.GetString(-1864904601)) return SingleBorderType.Right;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Writes one key per header or footer slot. The default header and default footer each have a
    /// second spelling that only ParseHeaderFooterType reads.
    /// </summary>
    public static string HeaderFooterTypeToString(HeaderFooterType value)
    {
        switch (value)
        {
            case HeaderFooterType.HeaderDefault: return ResourceStrings.GetString(-1865396223);
            case HeaderFooterType.HeaderEven: return ResourceStrings.GetString(-1864904599);
            case HeaderFooterType.HeaderFirst: return ResourceStrings.GetString(-1864904613);
            case HeaderFooterType.FooterDefault: return ResourceStrings.GetString(-1865395632);
            case HeaderFooterType.FooterEven: return ResourceStrings.GetString(-1864904627);
            case HeaderFooterType.FooterFirst: return ResourceStrings.GetString(-1864904513);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Eight checks for six members: HeaderDefault and FooterDefault each accept two keys. The
    /// first match wins, and output always uses the key checked first for each member.
    /// </summary>
    public static HeaderFooterType ParseHeaderFooterType(string value)
    {
        if (value == ResourceStrings.GetString(-1865396223)) return HeaderFooterType.HeaderDefault;
        // Key for the default header that is only read, never written. After a load and save,
        // input with this key comes out with the key on the previous line.
        if (value == ResourceStrings.GetString(-1864904543)) return HeaderFooterType.HeaderDefault;
        if (value == ResourceStrings.GetString(-1864904599)) return HeaderFooterType.HeaderEven;
        if (value == ResourceStrings.GetString(-1864904613)) return HeaderFooterType.HeaderFirst;
        if (value == ResourceStrings.GetString(-1865395632)) return HeaderFooterType.FooterDefault;
        // Key for the default footer that is only read. As with the header above, it is replaced
        // on output by the key checked just before it.
        if (value == ResourceStrings.GetString(-1864904557)) return HeaderFooterType.FooterDefault;
        if (value == ResourceStrings.GetString(-1864904627)) return HeaderFooterType.FooterEven;
        if (value == ResourceStrings.GetString(-1864904513)) return HeaderFooterType.FooterFirst;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Writes one key per underline type. Any other member throws.
    /// </summary>
    public static string UnderlineTypeToString(UnderlineType value)
    {
        switch (value)
        {
            case UnderlineType.None: return ResourceStrings.GetString(-1864904571);
            case UnderlineType.Single: return ResourceStrings.GetString(-1865340853);
            case UnderlineType.Double: return ResourceStrings.GetString(-1864904568);
            case UnderlineType.Dotted: return ResourceStrings.GetString(-1864904451);
            case UnderlineType.Dashed: return ResourceStrings.GetString(-1864904477);
            case UnderlineType.DotDash: return ResourceStrings.GetString(-1864904490);
            case UnderlineType.DotDotDash: return ResourceStrings.GetString(-1864904488);
            case UnderlineType.Wave: return ResourceStrings.GetString(-1864904503);
            case UnderlineType.DoubleWave: return ResourceStrings.GetString(-1864902852);
            case UnderlineType.UnderlineNonSpaceCharactersOnly: return ResourceStrings.GetString(-1864902869);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Fifteen checks for ten underline types. None, Single, Double, Dotted and
    /// UnderlineNonSpaceCharactersOnly each accept a second key that UnderlineTypeToString never
    /// writes. Each alias sits just after the key that member is written with.
    /// </summary>
    public static UnderlineType ParseUnderlineType(string value)
    {
        if (value == ResourceStrings.GetString(-1864904571)) return UnderlineType.None;
        // Second key for None, accepted on input only. The same pairing follows for Single,
        // Double, Dotted and, at the end, UnderlineNonSpaceCharactersOnly.
        if (value == ResourceStrings.GetString(-1864902895)) return UnderlineType.None;
        if (value == ResourceStrings.GetString(-1865340853)) return UnderlineType.Single;
        if (value == ResourceStrings.GetString(-1864902909)) return UnderlineType.Single;
        if (value == ResourceStrings.GetString(-1864904568)) return UnderlineType.Double;
        if (value == ResourceStrings.GetString(-1864902813)) return UnderlineType.Double;
        if (value == ResourceStrings.GetString(-1864904451)) return UnderlineType.Dotted;
        if (value == ResourceStrings.GetString(-1864902903)) return UnderlineType.Dotted;
        if (value == ResourceStrings.GetString(-1864904477)) return UnderlineType.Dashed;
        if (value == ResourceStrings.GetString(-1864904490)) return UnderlineType.DotDash;
        if (value == ResourceStrings.GetString(-1864904488)) return UnderlineType.DotDotDash;
        if (value == ResourceStrings.GetString(-1864904503)) return UnderlineType.Wave;
        if (value == ResourceStrings.GetString(-1864902852)) return UnderlineType.DoubleWave;
        if (value == ResourceStrings.GetString(-1864902869)) return UnderlineType.UnderlineNonSpaceCharactersOnly;
        if (value == ResourceStrings.GetString(-1864902786)) return UnderlineType.UnderlineNonSpaceCharactersOnly;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Zero-based code for the nine outline levels: Level1 gives 0 and Level9 gives 8. BodyText has
    /// no case and throws here, although IntToOutlineLevel can return it.
    /// </summary>
    public static int OutlineLevelToInt(OutlineLevel value)
    {
        switch (value)
        {
            case OutlineLevel.Level1: return 0;
            case OutlineLevel.Level2: return 1;
            case OutlineLevel.Level3: return 2;
            case OutlineLevel.Level4: return 3;
            case OutlineLevel.Level5: return 4;
            case OutlineLevel.Level6: return 5;
            case OutlineLevel.Level7: return 6;
            case OutlineLevel.Level8: return 7;
            case OutlineLevel.Level9: return 8;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Asymmetric with OutlineLevelToInt: any code outside 0 to 8 yields BodyText instead of
    /// throwing.
    /// </summary>
    public static OutlineLevel IntToOutlineLevel(int value)
    {
        switch (value)
        {
            case 0: return OutlineLevel.Level1;
            case 1: return OutlineLevel.Level2;
            case 2: return OutlineLevel.Level3;
            case 3: return OutlineLevel.Level4;
            case 4: return OutlineLevel.Level5;
            case 5: return OutlineLevel.Level6;
            case 6: return OutlineLevel.Level7;
            case 7: return OutlineLevel.Level8;
            case 8: return OutlineLevel.Level9;
            // Catches every unmatched code. For example, 9, 255 and -1 all return BodyText, so a
            // caller cannot tell an out-of-range code from a code that was meant as body text.
            default: return OutlineLevel.BodyText;
        }
    }

    /// <summary>
    /// Returns null, not an exception, for a null input and for any member other than the four
    /// listed. Callers must handle a null result. In a right-to-left context the keys for Left and
    /// Right swap, and Center and Justify are unaffected.
    /// </summary>
    public static string HorizontalAlignmentToString(HorizontalAlignment? value, bool isRightToLeft)
    {
        if (value.HasValue)
        {
            switch (value.GetValueOrDefault())
            {
                case HorizontalAlignment.Left:
                    // Left in left-to-right text uses the first key. In right-to-left text it uses
                    // the key that Right uses in left-to-right text. For example, Left with
                    // isRightToLeft true writes the same string as Right with isRightToLeft false.
                    return !isRightToLeft ? ResourceStrings.GetString(-1864900831) : ResourceStrings.GetString(-1864902825);
                case HorizontalAlignment.Center:
                    return ResourceStrings.GetString(-1864902818);
                case HorizontalAlignment.Right:
                    return !isRightToLeft ? ResourceStrings.GetString(-1864902825) : ResourceStrings.GetString(-1864900831);
                case HorizontalAlignment.Justify:
                    return ResourceStrings.GetString(-1864902843);
            }
        }
        // Reached when value is null or when its member has no case above, such as any alignment
        // besides Left, Center, Right and Justify.
        return null;
    }

    /// <summary>
    /// Mirrors the swap in HorizontalAlignmentToString, so a round trip needs the same
    /// isRightToLeft on both sides. For example, Left written with true produces the second key,
    /// and that key read with true gives Left again. Read with false, the same key gives Right. Any
    /// other string throws.
    /// </summary>
    public static HorizontalAlignment ParseHorizontalAlignment(string value, bool isRightToLeft)
    {
        if (value == ResourceStrings.GetString(-1864900831))
            return !isRightToLeft ? HorizontalAlignment.Left : HorizontalAlignment.Right;
        if (value == ResourceStrings.GetString(-1864902818))
            return HorizontalAlignment.Center;
        if (value == ResourceStrings.GetString(-1864902825))
            return !isRightToLeft ? HorizontalAlignment.Right : HorizontalAlignment.Left;
        if (value == ResourceStrings.GetString(-1864902843))
            return HorizontalAlignment.Justify;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// A separate key set for the four sides, distinct from both SingleBorderTypeToString and
    /// SingleBorderTypeToKeyword. Non-side borders throw.
    /// </summary>
    public static string SingleBorderTypeToLabel(SingleBorderType value)
    {
        switch (value)
        {
            case SingleBorderType.Top: return ResourceStrings.GetString(-1864902836);
            case SingleBorderType.Bottom: return ResourceStrings.GetString(-1864902736);
            case SingleBorderType.Left: return ResourceStrings.GetString(-1864902748);
            case SingleBorderType.Right: return ResourceStrings.GetString(-1864902744);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses SingleBorderTypeToLabel. Keys from other SingleBorderType writers are not accepted
    /// here.
    /// </summary>
    public static SingleBorderType ParseSingleBorderTypeLabel(string value)
    {
        if (value == ResourceStrings.GetString(-1864902836)) return SingleBorderType.Top;
        if (value == ResourceStrings.GetString(-1864902736)) return SingleBorderType.Bottom;
        if (value == ResourceStrings.GetString(-1864902748)) return SingleBorderType.Left;
        if (value == ResourceStrings.GetString(-1864902744)) return SingleBorderType.Right;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Folds two rules onto one code: AtLeast and Exactly both give 0, and Multiple gives 1.
    /// </summary>
    public static int LineSpacingRuleToInt(LineSpacingRule value)
    {
        switch (value)
        {
            // Because these two share code 0 and IntToLineSpacingRule maps 0 to AtLeast, a
            // paragraph set to Exactly comes back as AtLeast after passing through the integer
            // form.
            case LineSpacingRule.AtLeast:
            case LineSpacingRule.Exactly:
                return 0;
            case LineSpacingRule.Multiple:
                return 1;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Only 0 and 1 are valid codes. Code 0 is always read as AtLeast, for the reason given in
    /// LineSpacingRuleToInt. Any other integer throws.
    /// </summary>
    public static LineSpacingRule IntToLineSpacingRule(int value)
    {
        switch (value)
        {
            case 0: return LineSpacingRule.AtLeast;
            case 1: return LineSpacingRule.Multiple;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Only Right, Center and Decimal have keys. Any other alignment, including a left alignment if
    /// the enum defines one, throws. A caller must therefore decide beforehand whether to call this
    /// at all.
    /// </summary>
    public static string TabStopAlignmentToString(TabStopAlignment value)
    {
        switch (value)
        {
            case TabStopAlignment.Right: return ResourceStrings.GetString(-1864899200);
            case TabStopAlignment.Center: return ResourceStrings.GetString(-1864899082);
            case TabStopAlignment.Decimal: return ResourceStrings.GetString(-1864899076);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses TabStopAlignmentToString for its three keys. An unmatched string throws and is not
    /// treated as a default alignment.
    /// </summary>
    public static TabStopAlignment ParseTabStopAlignment(string value)
    {
        if (value == ResourceStrings.GetString(-1864899200)) return TabStopAlignment.Right;
        if (value == ResourceStrings.GetString(-1864899082)) return TabStopAlignment.Center;
        if (value == ResourceStrings.GetString(-1864899076)) return TabStopAlignment.Decimal;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Only Dot, Hyphen and Underscore have keys. Other leader values throw, so a caller that
    /// stores a missing leader must skip the call.
    /// </summary>
    public static string TabStopLeaderToString(TabStopLeader value)
    {
        switch (value)
        {
            case TabStopLeader.Dot: return ResourceStrings.GetString(-1864899104);
            case TabStopLeader.Hyphen: return ResourceStrings.GetString(-1864899116);
            case TabStopLeader.Underscore: return ResourceStrings.GetString(-1864899129);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses TabStopLeaderToString over the same three keys. Any other string throws.
    /// </summary>
    public static TabStopLeader ParseTabStopLeader(string value)
    {
        if (value == ResourceStrings.GetString(-1864899104)) return TabStopLeader.Dot;
        if (value == ResourceStrings.GetString(-1864899116)) return TabStopLeader.Hyphen;
        if (value == ResourceStrings.GetString(-1864899129)) return TabStopLeader.Underscore;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Integer codes with gaps, 0 to 4 then 10, 22, 23 and 255. The codes must stay identical to
    /// the cases in IntToNumberStyle, which inverts them exactly. Styles outside these nine throw.
    /// </summary>
    public static int NumberStyleToInt(NumberStyle value)
    {
        switch (value)
        {
            case NumberStyle.Decimal: return 0;
            case NumberStyle.UpperRoman: return 1;
            case NumberStyle.LowerRoman: return 2;
            case NumberStyle.UpperLetter: return 3;
            case NumberStyle.LowerLetter: return 4;
            case NumberStyle.JapaneseCounting: return 10;
            case NumberStyle.DecimalZero: return 22;
            case NumberStyle.Bullet: return 23;
            case NumberStyle.None: return 255;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts exactly the nine codes NumberStyleToInt produces. Any value in a gap, such as 5 or
    /// 24, throws.
    /// </summary>
    public static NumberStyle IntToNumberStyle(int value)
    {
        switch (value)
        {
            case 0: return NumberStyle.Decimal;
            case 1: return NumberStyle.UpperRoman;
            case 2: return NumberStyle.LowerRoman;
            case 3: return NumberStyle.UpperLetter;
            case 4: return NumberStyle.LowerLetter;
            case 10: return NumberStyle.JapaneseCounting;
            case 22: return NumberStyle.DecimalZero;
            case 23: return NumberStyle.Bullet;
            case 255: return NumberStyle.None;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Three codes only. Justify and any other alignment throw here, unlike
    /// HorizontalAlignmentToString, which maps Justify to a key.
    /// </summary>
    public static int HorizontalAlignmentToInt(HorizontalAlignment value)
    {
        switch (value)
        {
            case HorizontalAlignment.Left: return 0;
            case HorizontalAlignment.Center: return 1;
            case HorizontalAlignment.Right: return 2;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Inverse of HorizontalAlignmentToInt. Codes other than 0, 1 and 2 throw.
    /// </summary>
    public static HorizontalAlignment IntToHorizontalAlignment(int value)
    {
        switch (value)
        {
            case 0: return HorizontalAlignment.Left;
            case 1: return HorizontalAlignment.Center;
            case 2: return HorizontalAlignment.Right;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Zero-based code for what follows a list number: Tab gives 0, Space 1, and Nothing 2. It
    /// round-trips with IntToListTrailingCharacter.
    /// </summary>
    public static int ListTrailingCharacterToInt(ListTrailingCharacter value)
    {
        switch (value)
        {
            case ListTrailingCharacter.Tab: return 0;
            case ListTrailingCharacter.Space: return 1;
            case ListTrailingCharacter.Nothing: return 2;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Any integer outside 0 to 2 throws. No default trailing character is returned.
    /// </summary>
    public static ListTrailingCharacter IntToListTrailingCharacter(int value)
    {
        switch (value)
        {
            case 0: return ListTrailingCharacter.Tab;
            case 1: return ListTrailingCharacter.Space;
            case 2: return ListTrailingCharacter.Nothing;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Read-only second key set for the five basic number styles. This class writes these keys
    /// nowhere. NumberStyleToString writes a different set that this method rejects.
    /// </summary>
    public static NumberStyle ParseNumberStyleShort(string value)
    {
        if (value == ResourceStrings.GetString(-1864898383)) return NumberStyle.Decimal;
        if (value == ResourceStrings.GetString(-1864898407)) return NumberStyle.UpperRoman;
        if (value == ResourceStrings.GetString(-1864898420)) return NumberStyle.LowerRoman;
        if (value == ResourceStrings.GetString(-1864898395)) return NumberStyle.UpperLetter;
        if (value == ResourceStrings.GetString(-1864898409)) return NumberStyle.LowerLetter;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Read-only key set for Left, Center and Right, unrelated to the right-to-left handling in
    /// ParseHorizontalAlignment. There is no Justify entry, so such input throws.
    /// </summary>
    public static HorizontalAlignment ParseHorizontalAlignmentShort(string value)
    {
        if (value == ResourceStrings.GetString(-1864898356)) return HorizontalAlignment.Left;
        if (value == ResourceStrings.GetString(-1864898361)) return HorizontalAlignment.Center;
        if (value == ResourceStrings.GetString(-1864896719)) return HorizontalAlignment.Right;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Read-only key set for underline types. DoubleWave has no entry here, so this method can
    /// never return it, and its key from UnderlineTypeToString throws.
    /// </summary>
    public static UnderlineType ParseUnderlineTypeShort(string value)
    {
        if (value == ResourceStrings.GetString(-1864902756)) return UnderlineType.None;
        if (value == ResourceStrings.GetString(-1864902673)) return UnderlineType.Single;
        if (value == ResourceStrings.GetString(-1864902700)) return UnderlineType.Double;
        if (value == ResourceStrings.GetString(-1864902713)) return UnderlineType.Dotted;
        if (value == ResourceStrings.GetString(-1864902771)) return UnderlineType.Dashed;
        if (value == ResourceStrings.GetString(-1864903105)) return UnderlineType.DotDash;
        if (value == ResourceStrings.GetString(-1864903121)) return UnderlineType.DotDotDash;
        if (value == ResourceStrings.GetString(-1864902658)) return UnderlineType.Wave;
        if (value == ResourceStrings.GetString(-1864902709)) return UnderlineType.UnderlineNonSpaceCharactersOnly;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Codes start at 1, with Auto 1, Percentage 2 and Point 3. A unit not listed throws rather
    /// than receiving 0.
    /// </summary>
    public static int TableWidthUnitToInt(TableWidthUnit value)
    {
        switch (value)
        {
            case TableWidthUnit.Auto: return 1;
            case TableWidthUnit.Percentage: return 2;
            case TableWidthUnit.Point: return 3;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Code 0 and anything above 3 throw, matching the one-based range of TableWidthUnitToInt.
    /// </summary>
    public static TableWidthUnit IntToTableWidthUnit(int value)
    {
        switch (value)
        {
            case 1: return TableWidthUnit.Auto;
            case 2: return TableWidthUnit.Percentage;
            case 3: return TableWidthUnit.Point;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Keyword set for the three basic alignments, separate from the strings
    /// HorizontalAlignmentToString uses. Justify throws.
    /// </summary>
    public static string HorizontalAlignmentToKeyword(HorizontalAlignment value)
    {
        switch (value)
        {
            case HorizontalAlignment.Left: return ResourceStrings.GetString(-1864903138);
            case HorizontalAlignment.Center: return ResourceStrings.GetString(-1864903165);
            case HorizontalAlignment.Right: return ResourceStrings.GetString(-1864903160);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses HorizontalAlignmentToKeyword. Keys from the other alignment writers are not
    /// recognized.
    /// </summary>
    public static HorizontalAlignment ParseHorizontalAlignmentKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1864903138)) return HorizontalAlignment.Left;
        if (value == ResourceStrings.GetString(-1864903165)) return HorizontalAlignment.Center;
        if (value == ResourceStrings.GetString(-1864903160)) return HorizontalAlignment.Right;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Keyword set covering the four sides and the two inside borders. The diagonal borders have no
    /// keyword here and throw.
    /// </summary>
    public static string SingleBorderTypeToKeyword(SingleBorderType value)
    {
        switch (value)
        {
            case SingleBorderType.Top: return ResourceStrings.GetString(-1864903043);
            case SingleBorderType.Bottom: return ResourceStrings.GetString(-1864903057);
            case SingleBorderType.Left: return ResourceStrings.GetString(-1864903087);
            case SingleBorderType.Right: return ResourceStrings.GetString(-1864903101);
            case SingleBorderType.InsideHorizontal: return ResourceStrings.GetString(-1864902987);
            case SingleBorderType.InsideVertical: return ResourceStrings.GetString(-1864903001);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses SingleBorderTypeToKeyword over its six keys. A diagonal-border or unrelated key
    /// throws.
    /// </summary>
    public static SingleBorderType ParseSingleBorderTypeKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1864903043)) return SingleBorderType.Top;
        if (value == ResourceStrings.GetString(-1864903057)) return SingleBorderType.Bottom;
        if (value == ResourceStrings.GetString(-1864903087)) return SingleBorderType.Left;
        if (value == ResourceStrings.GetString(-1864903101)) return SingleBorderType.Right;
        if (value == ResourceStrings.GetString(-1864902987)) return SingleBorderType.InsideHorizontal;
        if (value == ResourceStrings.GetString(-1864903001)) return SingleBorderType.InsideVertical;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// String form for three horizontal anchors only. Character and the margin variants throw here,
    /// though HorizontalPositionAnchorToInt covers them.
    /// </summary>
    public static string HorizontalPositionAnchorToString(HorizontalPositionAnchor value)
    {
        switch (value)
        {
            case HorizontalPositionAnchor.Margin: return ResourceStrings.GetString(-1864897015);
            case HorizontalPositionAnchor.Page: return ResourceStrings.GetString(-1864896900);
            case HorizontalPositionAnchor.Column: return ResourceStrings.GetString(-1864896928);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses HorizontalPositionAnchorToString. Only Margin, Page and Column can be returned.
    /// </summary>
    public static HorizontalPositionAnchor ParseHorizontalPositionAnchor(string value)
    {
        if (value == ResourceStrings.GetString(-1864897015)) return HorizontalPositionAnchor.Margin;
        if (value == ResourceStrings.GetString(-1864896900)) return HorizontalPositionAnchor.Page;
        if (value == ResourceStrings.GetString(-1864896928)) return HorizontalPositionAnchor.Column;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Absolute is not in this set and throws. Callers must write absolute positions another way,
    /// such as through HorizontalPositionTypeToInt, where Absolute is code 0.
    /// </summary>
    public static string HorizontalPositionTypeToString(HorizontalPositionType value)
    {
        switch (value)
        {
            case HorizontalPositionType.Left: return ResourceStrings.GetString(-1864896941);
            case HorizontalPositionType.Center: return ResourceStrings.GetString(-1864896954);
            case HorizontalPositionType.Right: return ResourceStrings.GetString(-1864896951);
            case HorizontalPositionType.Inside: return ResourceStrings.GetString(-1864896836);
            case HorizontalPositionType.Outside: return ResourceStrings.GetString(-1864896849);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses HorizontalPositionTypeToString. It can never return Absolute.
    /// </summary>
    public static HorizontalPositionType ParseHorizontalPositionType(string value)
    {
        if (value == ResourceStrings.GetString(-1864896941)) return HorizontalPositionType.Left;
        if (value == ResourceStrings.GetString(-1864896954)) return HorizontalPositionType.Center;
        if (value == ResourceStrings.GetString(-1864896951)) return HorizontalPositionType.Right;
        if (value == ResourceStrings.GetString(-1864896836)) return HorizontalPositionType.Inside;
        if (value == ResourceStrings.GetString(-1864896849)) return HorizontalPositionType.Outside;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// String form for Margin, Page and Paragraph only. Line and the margin variants throw.
    /// </summary>
    public static string VerticalPositionAnchorToString(VerticalPositionAnchor value)
    {
        switch (value)
        {
            case VerticalPositionAnchor.Margin: return ResourceStrings.GetString(-1864896777);
            case VerticalPositionAnchor.Page: return ResourceStrings.GetString(-1864896774);
            case VerticalPositionAnchor.Paragraph: return ResourceStrings.GetString(-1864896786);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses VerticalPositionAnchorToString for its three keys. Any other string throws.
    /// </summary>
    public static VerticalPositionAnchor ParseVerticalPositionAnchor(string value)
    {
        if (value == ResourceStrings.GetString(-1864896777)) return VerticalPositionAnchor.Margin;
        if (value == ResourceStrings.GetString(-1864896774)) return VerticalPositionAnchor.Page;
        if (value == ResourceStrings.GetString(-1864896786)) return VerticalPositionAnchor.Paragraph;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Absolute has no string key here and throws. It is code 0 in VerticalPositionTypeToInt.
    /// </summary>
    public static string VerticalPositionTypeToString(VerticalPositionType value)
    {
        switch (value)
        {
            case VerticalPositionType.Top: return ResourceStrings.GetString(-1864896816);
            case VerticalPositionType.Center: return ResourceStrings.GetString(-1864896829);
            case VerticalPositionType.Bottom: return ResourceStrings.GetString(-1864897226);
            case VerticalPositionType.Inside: return ResourceStrings.GetString(-1864897223);
            case VerticalPositionType.Outside: return ResourceStrings.GetString(-1864897237);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses VerticalPositionTypeToString. Absolute is never returned.
    /// </summary>
    public static VerticalPositionType ParseVerticalPositionType(string value)
    {
        if (value == ResourceStrings.GetString(-1864896816)) return VerticalPositionType.Top;
        if (value == ResourceStrings.GetString(-1864896829)) return VerticalPositionType.Center;
        if (value == ResourceStrings.GetString(-1864897226)) return VerticalPositionType.Bottom;
        if (value == ResourceStrings.GetString(-1864897223)) return VerticalPositionType.Inside;
        if (value == ResourceStrings.GetString(-1864897237)) return VerticalPositionType.Outside;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// One of two string sets for VerticalAlignment; VerticalAlignmentToLabel is the other. Each
    /// covers Top, Center and Bottom and throws for anything else.
    /// </summary>
    public static string VerticalAlignmentToString(VerticalAlignment value)
    {
        switch (value)
        {
            case VerticalAlignment.Top: return ResourceStrings.GetString(-1864902999);
            case VerticalAlignment.Center: return ResourceStrings.GetString(-1864903015);
            case VerticalAlignment.Bottom: return ResourceStrings.GetString(-1864903031);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only the keys of VerticalAlignmentToString. Label keys throw.
    /// </summary>
    public static VerticalAlignment ParseVerticalAlignment(string value)
    {
        if (value == ResourceStrings.GetString(-1864902999)) return VerticalAlignment.Top;
        if (value == ResourceStrings.GetString(-1864903015)) return VerticalAlignment.Center;
        if (value == ResourceStrings.GetString(-1864903031)) return VerticalAlignment.Bottom;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Second key set for the same three vertical alignments. A key from this method must be read
    /// back with ParseVerticalAlignmentLabel.
    /// </summary>
    public static string VerticalAlignmentToLabel(VerticalAlignment value)
    {
        switch (value)
        {
            case VerticalAlignment.Top: return ResourceStrings.GetString(-1864902919);
            case VerticalAlignment.Center: return ResourceStrings.GetString(-1864902935);
            case VerticalAlignment.Bottom: return ResourceStrings.GetString(-1864902951);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses VerticalAlignmentToLabel. An unmatched string throws.
    /// </summary>
    public static VerticalAlignment ParseVerticalAlignmentLabel(string value)
    {
        if (value == ResourceStrings.GetString(-1864902919)) return VerticalAlignment.Top;
        if (value == ResourceStrings.GetString(-1864902935)) return VerticalAlignment.Center;
        if (value == ResourceStrings.GetString(-1864902951)) return VerticalAlignment.Bottom;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Table keyword set: the four sides plus both diagonals. The inside borders throw here, though
    /// SingleBorderTypeToKeyword and SingleBorderTypeToXmlName accept them.
    /// </summary>
    public static string SingleBorderTypeToTableKeyword(SingleBorderType value)
    {
        switch (value)
        {
            case SingleBorderType.Top: return ResourceStrings.GetString(-1864902967);
            case SingleBorderType.Bottom: return ResourceStrings.GetString(-1864903365);
            case SingleBorderType.Left: return ResourceStrings.GetString(-1864903379);
            case SingleBorderType.Right: return ResourceStrings.GetString(-1864903393);
            case SingleBorderType.DiagonalDown: return ResourceStrings.GetString(-1864903423);
            case SingleBorderType.DiagonalUp: return ResourceStrings.GetString(-1864903308);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses SingleBorderTypeToTableKeyword over its six keys. Anything else throws.
    /// </summary>
    public static SingleBorderType ParseSingleBorderTypeTableKeyword(string value)
    {
        if (value == ResourceStrings.GetString(-1864902967)) return SingleBorderType.Top;
        if (value == ResourceStrings.GetString(-1864903365)) return SingleBorderType.Bottom;
        if (value == ResourceStrings.GetString(-1864903379)) return SingleBorderType.Left;
        if (value == ResourceStrings.GetString(-1864903393)) return SingleBorderType.Right;
        if (value == ResourceStrings.GetString(-1864903423)) return SingleBorderType.DiagonalDown;
        if (value == ResourceStrings.GetString(-1864903308)) return SingleBorderType.DiagonalUp;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// The widest SingleBorderType set, covering all eight members listed: sides, inside borders
    /// and both diagonals. Any other member still throws.
    /// </summary>
    public static string SingleBorderTypeToXmlName(SingleBorderType value)
    {
        switch (value)
        {
            case SingleBorderType.Top: return ResourceStrings.GetString(-1864903321);
            case SingleBorderType.Bottom: return ResourceStrings.GetString(-1864903319);
            case SingleBorderType.Left: return ResourceStrings.GetString(-1864903333);
            case SingleBorderType.Right: return ResourceStrings.GetString(-1864903347);
            case SingleBorderType.InsideHorizontal: return ResourceStrings.GetString(-1864903233);
            case SingleBorderType.InsideVertical: return ResourceStrings.GetString(-1864903263);
            case SingleBorderType.DiagonalDown: return ResourceStrings.GetString(-1864903277);
            case SingleBorderType.DiagonalUp: return ResourceStrings.GetString(-1864903293);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses SingleBorderTypeToXmlName key for key. Unmatched input throws.
    /// </summary>
    public static SingleBorderType ParseSingleBorderTypeXmlName(string value)
    {
        if (value == ResourceStrings.GetString(-1864903321)) return SingleBorderType.Top;
        if (value == ResourceStrings.GetString(-1864903319)) return SingleBorderType.Bottom;
        if (value == ResourceStrings.GetString(-1864903333)) return SingleBorderType.Left;
        if (value == ResourceStrings.GetString(-1864903347)) return SingleBorderType.Right;
        if (value == ResourceStrings.GetString(-1864903233)) return SingleBorderType.InsideHorizontal;
        if (value == ResourceStrings.GetString(-1864903263)) return SingleBorderType.InsideVertical;
        if (value == ResourceStrings.GetString(-1864903277)) return SingleBorderType.DiagonalDown;
        if (value == ResourceStrings.GetString(-1864903293)) return SingleBorderType.DiagonalUp;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// One key for each of five cell text directions. Any other member throws.
    /// </summary>
    public static string TableCellTextDirectionToString(TableCellTextDirection value)
    {
        switch (value)
        {
            case TableCellTextDirection.LeftToRight: return ResourceStrings.GetString(-1864903181);
            case TableCellTextDirection.BottomToTop: return ResourceStrings.GetString(-1864903196);
            case TableCellTextDirection.TopToBottom: return ResourceStrings.GetString(-1864903211);
            case TableCellTextDirection.TopToBottomEastAsian: return ResourceStrings.GetString(-1864903226);
            case TableCellTextDirection.TopToBottomEastAsianLeft: return ResourceStrings.GetString(-1864903626);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses TableCellTextDirectionToString for all five keys. An unmatched string throws.
    /// </summary>
    public static TableCellTextDirection ParseTableCellTextDirection(string value)
    {
        if (value == ResourceStrings.GetString(-1864903181)) return TableCellTextDirection.LeftToRight;
        if (value == ResourceStrings.GetString(-1864903196)) return TableCellTextDirection.BottomToTop;
        if (value == ResourceStrings.GetString(-1864903211)) return TableCellTextDirection.TopToBottom;
        if (value == ResourceStrings.GetString(-1864903226)) return TableCellTextDirection.TopToBottomEastAsian;
        if (value == ResourceStrings.GetString(-1864903626)) return TableCellTextDirection.TopToBottomEastAsianLeft;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Only two merge states have keys. A cell that is not merged must not be passed here, because
    /// any value outside the two cases throws.
    /// </summary>
    public static string CellMergeStateToString(CellMergeState value)
    {
        switch (value)
        {
            case CellMergeState.FirstCellInMergeRange: return ResourceStrings.GetString(-1864897005);
            case CellMergeState.MergedWithPrecedingCell: return ResourceStrings.GetString(-1864897018);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses CellMergeStateToString. Any other string throws; no unmerged state is returned.
    /// </summary>
    public static CellMergeState ParseCellMergeState(string value)
    {
        if (value == ResourceStrings.GetString(-1864897005)) return CellMergeState.FirstCellInMergeRange;
        if (value == ResourceStrings.GetString(-1864897018)) return CellMergeState.MergedWithPrecedingCell;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// One key for each of twelve conditional table style regions. Any member not listed, such as a
    /// whole-table entry if the enum has one, throws.
    /// </summary>
    public static string TableStyleFormatTypeToString(TableStyleFormatType value)
    {
        switch (value)
        {
            case TableStyleFormatType.OddBandedRows: return ResourceStrings.GetString(-1864903642);
            case TableStyleFormatType.EvenBandedRows: return ResourceStrings.GetString(-1864903663);
            case TableStyleFormatType.OddBandedColumns: return ResourceStrings.GetString(-1864903669);
            case TableStyleFormatType.EvenBandedColumns: return ResourceStrings.GetString(-1864903578);
            case TableStyleFormatType.FirstColumn: return ResourceStrings.GetString(-1864903600);
            case TableStyleFormatType.LastColumn: return ResourceStrings.GetString(-1864903602);
            case TableStyleFormatType.FirstRow: return ResourceStrings.GetString(-1864903491);
            case TableStyleFormatType.LastRow: return ResourceStrings.GetString(-1864903509);
            case TableStyleFormatType.TopLeftCell: return ResourceStrings.GetString(-1864903526);
            case TableStyleFormatType.TopRightCell: return ResourceStrings.GetString(-1864903542);
            case TableStyleFormatType.BottomLeftCell: return ResourceStrings.GetString(-1864903430);
            case TableStyleFormatType.BottomRightCell: return ResourceStrings.GetString(-1864903446);
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Reverses TableStyleFormatTypeToString over the same twelve keys. Unmatched input throws.
    /// </summary>
    public static TableStyleFormatType ParseTableStyleFormatType(string value)
    {
        if (value == ResourceStrings.GetString(-1864903642)) return TableStyleFormatType.OddBandedRows;
        if (value == ResourceStrings.GetString(-1864903663)) return TableStyleFormatType.EvenBandedRows;
        if (value == ResourceStrings.GetString(-1864903669)) return TableStyleFormatType.OddBandedColumns;
        if (value == ResourceStrings.GetString(-1864903578)) return TableStyleFormatType.EvenBandedColumns;
        if (value == ResourceStrings.GetString(-1864903600)) return TableStyleFormatType.FirstColumn;
        if (value == ResourceStrings.GetString(-1864903602)) return TableStyleFormatType.LastColumn;
        if (value == ResourceStrings.GetString(-1864903491)) return TableStyleFormatType.FirstRow;
        if (value == ResourceStrings.GetString(-1864903509)) return TableStyleFormatType.LastRow;
        if (value == ResourceStrings.GetString(-1864903526)) return TableStyleFormatType.TopLeftCell;
        if (value == ResourceStrings.GetString(-1864903542)) return TableStyleFormatType.TopRightCell;
        if (value == ResourceStrings.GetString(-1864903430)) return TableStyleFormatType.BottomLeftCell;
        if (value == ResourceStrings.GetString(-1864903446)) return TableStyleFormatType.BottomRightCell;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Zero-based code, in case order: Both 0, Left 1, Right 2, Largest 3. It round-trips with
    /// IntToWrapTextType.
    /// </summary>
    public static int WrapTextTypeToInt(WrapTextType value)
    {
        switch (value)
        {
            case WrapTextType.Both: return 0;
            case WrapTextType.Left: return 1;
            case WrapTextType.Right: return 2;
            case WrapTextType.Largest: return 3;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only 0 to 3. Any other code throws.
    /// </summary>
    public static WrapTextType IntToWrapTextType(int value)
    {
        switch (value)
        {
            case 0: return WrapTextType.Both;
            case 1: return WrapTextType.Left;
            case 2: return WrapTextType.Right;
            case 3: return WrapTextType.Largest;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Codes 1, 2, 4 and 5 for four styles. Every other style falls through to 3 without throwing.
    /// </summary>
    public static int TextWrappingStyleToInt(TextWrappingStyle value)
    {
        switch (value)
        {
            case TextWrappingStyle.TopAndBottom: return 1;
            case TextWrappingStyle.Square: return 2;
            case TextWrappingStyle.Tight: return 4;
            case TextWrappingStyle.Through: return 5;
            // Catch-all code for any style not named above. IntToTextWrappingStyle has no case for
            // 3 and throws on it, so a style that reaches this line cannot be read back through
            // that method.
            default: return 3;
        }
    }

    /// <summary>
    /// Accepts only 1, 2, 4 and 5, the codes TextWrappingStyleToInt gives its four named styles.
    /// Everything else, including 3 and 0, throws.
    /// </summary>
    public static TextWrappingStyle IntToTextWrappingStyle(int value)
    {
        switch (value)
        {
            case 1: return TextWrappingStyle.TopAndBottom;
            case 2: return TextWrappingStyle.Square;
            case 4: return TextWrappingStyle.Tight;
            case 5: return TextWrappingStyle.Through;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Codes 0 to 7, with two anchors folded together. Both LeftMargin and TopLeftCorner give 4.
    /// </summary>
    public static int HorizontalPositionAnchorToInt(HorizontalPositionAnchor value)
    {
        switch (value)
        {
            case HorizontalPositionAnchor.Margin: return 0;
            case HorizontalPositionAnchor.Page: return 1;
            case HorizontalPositionAnchor.Column: return 2;
            case HorizontalPositionAnchor.Character: return 3;
            // Because LeftMargin and TopLeftCorner share 4 and IntToHorizontalPositionAnchor reads
            // 4 as LeftMargin, TopLeftCorner comes back as LeftMargin after a round trip through
            // the integer form.
            case HorizontalPositionAnchor.LeftMargin:
            case HorizontalPositionAnchor.TopLeftCorner:
                return 4;
            case HorizontalPositionAnchor.RightMargin: return 5;
            case HorizontalPositionAnchor.InsideMargin: return 6;
            case HorizontalPositionAnchor.OutsideMargin: return 7;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts 0 to 7, and code 4 is always LeftMargin. TopLeftCorner is never returned. Codes
    /// outside 0 to 7 throw.
    /// </summary>
    public static HorizontalPositionAnchor IntToHorizontalPositionAnchor(int value)
    {
        switch (value)
        {
            case 0: return HorizontalPositionAnchor.Margin;
            case 1: return HorizontalPositionAnchor.Page;
            case 2: return HorizontalPositionAnchor.Column;
            case 3: return HorizontalPositionAnchor.Character;
            case 4: return HorizontalPositionAnchor.LeftMargin;
            case 5: return HorizontalPositionAnchor.RightMargin;
            case 6: return HorizontalPositionAnchor.InsideMargin;
            case 7: return HorizontalPositionAnchor.OutsideMargin;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Zero-based code, with Absolute at 0 followed by the five relative positions in case order.
    /// It round-trips with IntToHorizontalPositionType.
    /// </summary>
    public static int HorizontalPositionTypeToInt(HorizontalPositionType value)
    {
        switch (value)
        {
            case HorizontalPositionType.Absolute: return 0;
            case HorizontalPositionType.Left: return 1;
            case HorizontalPositionType.Center: return 2;
            case HorizontalPositionType.Right: return 3;
            case HorizontalPositionType.Inside: return 4;
            case HorizontalPositionType.Outside: return 5;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only 0 to 5. For example, 4 returns Inside, and 6 throws.
    /// </summary>
    public static HorizontalPositionType IntToHorizontalPositionType(int value)
    {
        switch (value)
        {
            case 0: return HorizontalPositionType.Absolute;
            case 1: return HorizontalPositionType.Left;
            case 2: return HorizontalPositionType.Center;
            case 3: return HorizontalPositionType.Right;
            case 4: return HorizontalPositionType.Inside;
            case 5: return HorizontalPositionType.Outside;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Vertical counterpart of HorizontalPositionAnchorToInt: codes 0 to 7, with TopMargin and
    /// TopLeftCorner both giving 4.
    /// </summary>
    public static int VerticalPositionAnchorToInt(VerticalPositionAnchor value)
    {
        switch (value)
        {
            case VerticalPositionAnchor.Margin: return 0;
            case VerticalPositionAnchor.Page: return 1;
            case VerticalPositionAnchor.Paragraph: return 2;
            case VerticalPositionAnchor.Line: return 3;
            // Shared code 4 means TopLeftCorner is read back as TopMargin by
            // IntToVerticalPositionAnchor.
            case VerticalPositionAnchor.TopMargin:
            case VerticalPositionAnchor.TopLeftCorner:
                return 4;
            case VerticalPositionAnchor.BottomMargin: return 5;
            case VerticalPositionAnchor.InsideMargin: return 6;
            case VerticalPositionAnchor.OutsideMargin: return 7;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts 0 to 7. Code 4 always returns TopMargin, and other codes throw.
    /// </summary>
    public static VerticalPositionAnchor IntToVerticalPositionAnchor(int value)
    {
        switch (value)
        {
            case 0: return VerticalPositionAnchor.Margin;
            case 1: return VerticalPositionAnchor.Page;
            case 2: return VerticalPositionAnchor.Paragraph;
            case 3: return VerticalPositionAnchor.Line;
            case 4: return VerticalPositionAnchor.TopMargin;
            case 5: return VerticalPositionAnchor.BottomMargin;
            case 6: return VerticalPositionAnchor.InsideMargin;
            case 7: return VerticalPositionAnchor.OutsideMargin;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Zero-based code: Absolute 0, then Top, Center, Bottom, Inside and Outside as 1 to 5. It
    /// matches IntToVerticalPositionType exactly.
    /// </summary>
    public static int VerticalPositionTypeToInt(VerticalPositionType value)
    {
        switch (value)
        {
            case VerticalPositionType.Absolute: return 0;
            case VerticalPositionType.Top: return 1;
            case VerticalPositionType.Center: return 2;
            case VerticalPositionType.Bottom: return 3;
            case VerticalPositionType.Inside: return 4;
            case VerticalPositionType.Outside: return 5;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Only codes 0 to 5 are valid. Any other value throws.
    /// </summary>
    public static VerticalPositionType IntToVerticalPositionType(int value)
    {
        switch (value)
        {
            case 0: return VerticalPositionType.Absolute;
            case 1: return VerticalPositionType.Top;
            case 2: return VerticalPositionType.Center;
            case 3: return VerticalPositionType.Bottom;
            case 4: return VerticalPositionType.Inside;
            case 5: return VerticalPositionType.Outside;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Collapses anchors into three labels and never throws. Every margin-based anchor and
    /// TopLeftCorner share the first label, Page gets the second, and anything else, such as Column
    /// or Character, gets the default.
    /// </summary>
    public static string HorizontalPositionAnchorToLabel(HorizontalPositionAnchor value)
    {
        switch (value)
        {
            case HorizontalPositionAnchor.Margin:
            case HorizontalPositionAnchor.LeftMargin:
            case HorizontalPositionAnchor.RightMargin:
            case HorizontalPositionAnchor.InsideMargin:
            case HorizontalPositionAnchor.OutsideMargin:
            case HorizontalPositionAnchor.TopLeftCorner:
                return ResourceStrings.GetString(-1864900840);
            case HorizontalPositionAnchor.Page:
                return ResourceStrings.GetString(-1864900824);
            // Reached by every anchor not listed above, including values outside the enum, so a
            // new margin-type anchor silently receives this label unless it is added to the first
            // group.
            default:
                return ResourceStrings.GetString(-1864902481);
        }
    }

    /// <summary>
    /// Vertical counterpart of HorizontalPositionAnchorToLabel: the margin anchors and
    /// TopLeftCorner share one label, Page has its own, and everything else falls to the default
    /// without throwing.
    /// </summary>
    public static string VerticalPositionAnchorToLabel(VerticalPositionAnchor value)
    {
        switch (value)
        {
            case VerticalPositionAnchor.Margin:
            case VerticalPositionAnchor.TopMargin:
            case VerticalPositionAnchor.BottomMargin:
            case VerticalPositionAnchor.InsideMargin:
            case VerticalPositionAnchor.OutsideMargin:
            case VerticalPositionAnchor.TopLeftCorner:
                return ResourceStrings.GetString(-1864900762);
            case VerticalPositionAnchor.Page:
                return ResourceStrings.GetString(-1864900746);
            // Catch-all for Paragraph, Line and any other value not listed above.
            default:
                return ResourceStrings.GetString(-1864902517);
        }
    }

    /// <summary>
    /// Unpacks a packed color: the low byte is the first constructor argument, bits 8 to 15 the
    /// second, and bits 16 to 23 the third. In the default unchecked context each cast keeps only
    /// the low eight bits, so bits 24 to 31 are discarded. For example, 0x0A1B2C passes 0x2C, 0x1B,
    /// then 0x0A.
    /// </summary>
    public static Color IntToColor(int value)
    {
        return new Color((byte)value, (byte)(value >> 8), (byte)(value >> 16));
    }

    /// <summary>
    /// Packs R into bits 0 to 7, G into 8 to 15 and B into 16 to 23, leaving the top byte zero.
    /// This is the inverse of IntToColor's byte order. For example, R 0x2C, G 0x1B and B 0x0A give
    /// 0x0A1B2C, and any alpha is not stored.
    /// </summary>
    public static int ColorToInt(Color value)
    {
        return value.B << 16 | value.G << 8 | value.R;
    }

    /// <summary>
    /// Zero-based code for five pen compound types in case order. Codes outside 0 to 4 throw.
    /// </summary>
    public static PenCompoundType IntToPenCompoundType(int value)
    {
        switch (value)
        {
            case 0: return PenCompoundType.Simple;
            case 1: return PenCompoundType.Double;
            case 2: return PenCompoundType.ThickThin;
            case 3: return PenCompoundType.ThinThick;
            case 4: return PenCompoundType.Triple;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Inverse of IntToPenCompoundType. The codes must stay in step with it for pens to round-trip.
    /// </summary>
    public static int PenCompoundTypeToInt(PenCompoundType value)
    {
        switch (value)
        {
            case PenCompoundType.Simple: return 0;
            case PenCompoundType.Double: return 1;
            case PenCompoundType.ThickThin: return 2;
            case PenCompoundType.ThinThick: return 3;
            case PenCompoundType.Triple: return 4;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Codes 0 to 10 map to eleven dash styles in case order. Any other code throws.
    /// </summary>
    public static PenDashType IntToPenDashType(int value)
    {
        switch (value)
        {
            case 0: return PenDashType.Solid;
            case 1: return PenDashType.SystemDash;
            case 2: return PenDashType.SystemDot;
            case 3: return PenDashType.SystemDashDot;
            case 4: return PenDashType.SystemDashDotDot;
            case 5: return PenDashType.Dot;
            case 6: return PenDashType.Dash;
            case 7: return PenDashType.LargeDash;
            case 8: return PenDashType.DashDot;
            case 9: return PenDashType.LargeDashDot;
            case 10: return PenDashType.LargeDashDotDot;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Exact inverse of IntToPenDashType. For example, LargeDash gives 7, and 7 reads back as
    /// LargeDash.
    /// </summary>
    public static int PenDashTypeToInt(PenDashType value)
    {
        switch (value)
        {
            case PenDashType.Solid: return 0;
            case PenDashType.SystemDash: return 1;
            case PenDashType.SystemDot: return 2;
            case PenDashType.SystemDashDot: return 3;
            case PenDashType.SystemDashDotDot: return 4;
            case PenDashType.Dot: return 5;
            case PenDashType.Dash: return 6;
            case PenDashType.LargeDash: return 7;
            case PenDashType.DashDot: return 8;
            case PenDashType.LargeDashDot: return 9;
            case PenDashType.LargeDashDotDot: return 10;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Only two directions get a nonzero code: Rotate90 gives 3 and Rotate270 gives 2. Every other
    /// value, Horizontal included, gives 0 without throwing.
    /// </summary>
    public static int TextDirectionToInt(TextDirection value)
    {
        if (value == TextDirection.Rotate90)
            return 3;
        if (value == TextDirection.Rotate270)
            return 2;
        return 0;
    }

    /// <summary>
    /// Accepts more codes than TextDirectionToInt writes. Both 0 and 4 read as Horizontal; 1, 3 and
    /// 5 read as Rotate90; 2 reads as Rotate270. Codes outside 0 to 5 throw. A written Rotate90 (3)
    /// or Rotate270 (2) round-trips, and 1, 4 and 5 are only ever read.
    /// </summary>
    public static TextDirection IntToTextDirection(int value)
    {
        switch (value)
        {
            case 0:
            case 4:
                return TextDirection.Horizontal;
            case 1:
            case 3:
            case 5:
                return TextDirection.Rotate90;
            case 2:
                return TextDirection.Rotate270;
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Ignores case because of the dictionary's comparer, and a name missing from the table gives
    /// FieldType.Unknown instead of throwing. Dictionary.TryGetValue throws ArgumentNullException
    /// for a null key, so callers must not pass null.
    /// </summary>
    public static FieldType ParseFieldType(string value)
    {
        FieldType fieldType;
        if (!FieldTypesByName.TryGetValue(value, out fieldType))
            return FieldType.Unknown;
        return fieldType;
    }

    /// <summary>
    /// Returns the name with the casing stored in FieldTypesByName, whatever casing the field was
    /// read with. FieldType.Unknown and any type not in the table throw, so an unknown field must
    /// be written by other means.
    /// </summary>
    public static string FieldTypeToName(FieldType value)
    {
        string name;
        if (FieldNamesByType.TryGetValue(value, out name))
            return name;
        throw new ArgumentOutOfRangeException(nameof(value));
    }

    /// <summary>
    /// Zero-based code for six form text kinds, in case order from RegularText 0 to Calculation 5.
    /// It round-trips with IntToFormTextType.
    /// </summary>
    public static int FormTextTypeToInt(FormTextType value)
    {
        switch (value)
        {
            case FormTextType.RegularText: return 0;
            case FormTextType.Number: return 1;
            case FormTextType.Date: return 2;
            case FormTextType.CurrentDate: return 3;
            case FormTextType.CurrentTime: return 4;
            case FormTextType.Calculation: return 5;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }

    /// <summary>
    /// Accepts only 0 to 5. Any other code throws, and RegularText is not used as a default.
    /// </summary>
    public static FormTextType IntToFormTextType(int value)
    {
        switch (value)
        {
            case 0: return FormTextType.RegularText;
            case 1: return FormTextType.Number;
            case 2: return FormTextType.Date;
            case 3: return FormTextType.CurrentDate;
            case 4: return FormTextType.CurrentTime;
            case 5: return FormTextType.Calculation;
            default: throw new ArgumentOutOfRangeException(nameof(value));
        }
    }
}
