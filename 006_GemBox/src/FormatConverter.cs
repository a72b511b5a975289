/*
 * Converts element trees read from markup (ElementNode2) into the document model's formatting
 * objects: paragraph, run, table, section, page and frame settings, plus colors, borders and
 * fields. Most readers walk a node's children once and compare the key returned by cvcj against
 * StringTable strings. Each match pushes a parsed value into a LengthSource, CharacterFormatView,
 * PageSetup or similar target. Small shared helpers parse lengths, hundredths, on/off values,
 * borders and colors; theme colors and fonts come from the optional ihw context. Revision-change
 * children recurse into the same readers to capture the earlier format, and frame data is later
 * merged and turned into floating text boxes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Document;
using GemBox.Document.Tables;
using GemBox.Document.Tracking;

internal static partial class FormatConverter
{
    /// <summary>
    /// Compiled once and shared by every EnumerateKeyValues call. Two of its named groups supply
    /// each returned key and value, so the pattern and the group names passed to Groups must stay
    /// in step.
    /// </summary>
    static readonly Regex parseFormatCodesRE = new Regex(
        StringTable.bmyr(1684888159),
        RegexOptions.Compiled | RegexOptions.CultureInvariant);

    /// <summary>
    /// Attribute keys that ReadPropertyValues reports to its callback. A HashSet keeps the
    /// per-attribute membership test cheap during the recursive walk.
    /// </summary>
    static readonly HashSet<string> formatTagNames = new HashSet<string>
        {
            StringTable.bmyr(1684886992), StringTable.bmyr(1684887005), StringTable.bmyr(1684886832),
            StringTable.bmyr(1684886820), StringTable.bmyr(1684886803), StringTable.bmyr(1684865393),
            StringTable.bmyr(1684886814), StringTable.bmyr(1684878526), StringTable.bmyr(1684865379),
            StringTable.bmyr(1684886795), StringTable.bmyr(1684893667), StringTable.bmyr(1684886902),
            StringTable.bmyr(1684886909), StringTable.bmyr(1684886893)
        };

    /// <summary>
    /// Both the space and the tab count as separators when CreateField trims and splits its
    /// instruction text.
    /// </summary>
    static readonly char[] spaceChars = { ' ', '\t' };

    /// <summary>
    /// Second-chance lookup for ResolveThemeColor: when the theme dictionary has no entry under the
    /// attribute's own name, the name is mapped through this table and the mapped key is tried
    /// instead.
    /// </summary>
    static readonly Dictionary<string, string> colorAliasMap = new Dictionary<string, string>
        {
            { StringTable.bmyr(1684886850), StringTable.bmyr(1684877779) },
            { StringTable.bmyr(1684886704), StringTable.bmyr(1684877767) },
            { StringTable.bmyr(1684886694), StringTable.bmyr(1684877809) },
            { StringTable.bmyr(1684886674), StringTable.bmyr(1684877797) },
            { StringTable.bmyr(1684886686), StringTable.bmyr(1684867472) },
            { StringTable.bmyr(1684914815), StringTable.bmyr(1684867459) },
            { StringTable.bmyr(1684886774), StringTable.bmyr(1684877785) },
            { StringTable.bmyr(1684886755), StringTable.bmyr(1684877773) },
            { StringTable.bmyr(1684549524), StringTable.bmyr(1684867471) },
            { StringTable.bmyr(1684886764), StringTable.bmyr(1684877707) },
            { StringTable.bmyr(1684886744), StringTable.bmyr(1684877823) }
        };

    /// <summary>
    /// Child filter for body walking. Two names yield ReturnChildren, one yields Skip, and every
    /// other name yields Return.
    /// </summary>
    public static readonly Func<ElementNode2, cqw> DefaultBodyNodeHandler = (child =>
        {
            string name = child.cvcj();

            return name == StringTable.bmyr(1684880749) || name == StringTable.bmyr(1684915873)
                ? cqw.ReturnChildren
                : name == StringTable.bmyr(1684915892)
                ? cqw.Skip
                : cqw.Return;
        });

    /// <summary>
    /// Reads the node through ReadParagraphFormat, which also fills listId and styleId, then
    /// applies the collected LengthSource to paragraphFormat through clhq.
    /// </summary>
    public static void ApplyParagraphProperties(ElementNode2 node, ParagraphFormat paragraphFormat, ihw context,
        out int? listId, out string styleId)
    {
        LengthSource properties = ReadParagraphFormat(node, context, out listId, out styleId);
        paragraphFormat.clhq(properties);
    }

    /// <summary>
    /// Core paragraph-property reader. Every out value is reset first, so a caller sees null or
    /// false for any child that is absent. sectionHandler may be null; the revision branch passes
    /// null when it recurses.
    /// </summary>
    static LengthSource ReadParagraphProperties(ElementNode2 node, Func<ElementNode2, bool> sectionHandler, ihw context,
        out string styleId, out int? listId, out int? listLevel, out CharacterFormatView markFormat,
        out string markStyleId, out bool hasSection, out guz frame, out ParagraphContext revision,
        out RunFormatInfo markRevision)
    {
        styleId = null;
        markStyleId = null;
        listId = null;
        listLevel = null;
        markFormat = null;
        hasSection = false;
        frame = null;
        revision = null;
        markRevision = null;

        // All plain paragraph settings land in this bag; list, style, mark, frame and revision
        // data travel through the out parameters instead.
        var properties = new LengthSource();

        // Single forward pass over the children. A child name that repeats replaces the earlier
        // value, and names that match no branch are ignored.
        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684764198))
                {
                    styleId = child[StringTable.bmyr(1684736735)];
                }
                else if (name == StringTable.bmyr(1684762207))
                {
                    properties.caly(ColorAndErrorHelpers.bgij(child[StringTable.bmyr(1684736735)]));
                }
                else if (name == StringTable.bmyr(1684761717))
                {
                    ReadParagraphIndentation(child, properties);
                }
                else if (name == StringTable.bmyr(1684886633))
                {
                    // cvcv is called with true as the fallback, so a child whose attribute is
                    // missing still switches the setting on. The same pattern repeats in the
                    // branches below.
                    properties.camo(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684760873))
                {
                    // hasSection is set only when a handler exists, so callers without a handler
                    // never see a section reported, even when one is present.
                    if (sectionHandler != null)
                    {
                        hasSection = true;
                        sectionHandler(child);
                    }
                }
                else if (name == StringTable.bmyr(1684760888))
                {
                    properties.cama(ColorAndErrorHelpers.bgil(child.cvcw(StringTable.bmyr(1684736735))));
                }
                else if (name == StringTable.bmyr(1684735210))
                {
                    ReadParagraphSpacing(child, properties);
                }
                else if (name == StringTable.bmyr(1684762538))
                {
                    properties.cang(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762610))
                {
                    properties.cani(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762498))
                {
                    properties.cank(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762563))
                {
                    properties.canm(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762454))
                {
                    properties.cano(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684765854))
                {
                    properties.canq(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684761711))
                {
                    properties.canu(ReadBorders(child, ParagraphFormat.clhi));
                }
                else if (name == StringTable.bmyr(1684761699))
                {
                    ReadNumberingProperties(child, out listId, out listLevel);
                }
                else if (name == StringTable.bmyr(1684761001))
                {
                    properties.canw(ReadTabStops(child));
                }
                else if (name == StringTable.bmyr(1684760955))
                {
                    properties.cany(ReadShading(child, context?.bxon()));
                }
                else if (name == StringTable.bmyr(1684736671))
                {
                    // The paragraph mark's run format is parsed with the same reader as ordinary
                    // runs. Its style id and revision data come back through separate outs.
                    markFormat = ReadRunFormat(child, context, out markStyleId, out markRevision, null);
                }
                else if (name == StringTable.bmyr(1684761611))
                {
                    // The frame child is re-read from its own markup by a fresh reader. When
                    // TryReadFrameProperties fails, the raw markup is stored through calw so it is
                    // kept rather than lost.
                    string frameXml = child.cvco();
                    using (var reader = new dwp(frameXml, false))
                    {
                        reader.arvw();
                        if (!TryReadFrameProperties(new ElementNode2(reader), out frame))
                            properties.calw(frameXml);
                    }
                }
                else if (name == StringTable.bmyr(1684887474))
                {
                    properties.calr = true;
                }
                else if (name == StringTable.bmyr(1684887458))
                {
                    // Records the author data of a paragraph-property change. The nested children
                    // then yield the earlier format into a new ParagraphContext.
                    var change = new cbg();
                    ReadRevisionAuthor(child, change);
                    properties.caoe(change);

                    revision = new ParagraphContext();
                    using (od changeChildren = child.cvcn().bwaa())
                    {
                        while (changeChildren.MoveNext())
                        {
                            ElementNode2 changeChild = changeChildren.Current;
                            if (changeChild.cvcj() == StringTable.bmyr(1684761629))
                            {
                                // Recursion with a null section handler, so a section inside the
                                // earlier-format snapshot is not dispatched a second time. Its own
                                // mark, frame and revision outs are discarded.
                                revision.Format = ReadParagraphProperties(changeChild, null, context,
                                    out revision.StyleId, out revision.ListId, out revision.ListLevel,
                                    out CharacterFormatView _, out string _, out bool _, out guz _,
                                    out ParagraphContext _, out RunFormatInfo _);
                            }
                        }
                    }
                }
                else if (name == StringTable.bmyr(1684762421))
                {
                    properties.caoa(true);
                }
                else if (name == StringTable.bmyr(1684762387))
                {
                    properties.caoc(true);
                }
                else if (name == StringTable.bmyr(1684886621))
                {
                    properties.caog(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762437))
                {
                    properties.caoi(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684761670))
                {
                    properties.caoo(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684762548))
                {
                    properties.caoq(child.cvcv(StringTable.bmyr(1684736735), true));
                }
            }
        }

        return properties;
    }

    /// <summary>
    /// Convenience overload that keeps only the style id and passes no section handler.
    /// </summary>
    public static LengthSource ReadParagraphProperties(ElementNode2 node, ihw context, out string styleId)
    {
        return ReadParagraphProperties(node, null, context, out styleId, out int? _, out int? _,
            out CharacterFormatView _, out string _, out bool _, out guz _, out ParagraphContext _, out RunFormatInfo _);
    }

    public static LengthSource ReadParagraphProperties(ElementNode2 node, ihw context)
    {
        string styleId;
        return ReadParagraphProperties(node, context, out styleId);
    }

    /// <summary>
    /// Overload for callers that need the list numbering, frame and revision data, but not the
    /// style or mark information.
    /// </summary>
    public static LengthSource ReadParagraphProperties(ElementNode2 node, ihw context, out int? listId,
        out int? listLevel, out guz frame, out ParagraphContext revision)
    {
        return ReadParagraphProperties(node, null, context, out string _, out listId, out listLevel,
            out CharacterFormatView _, out string _, out bool _, out frame, out revision, out RunFormatInfo _);
    }

    /// <summary>
    /// Reads the node, applies the properties to paragraphFormat and returns whether a section
    /// child was seen and handed to sectionHandler.
    /// </summary>
    public static bool ApplyParagraphFormat(ElementNode2 node, ParagraphFormat paragraphFormat,
        Func<ElementNode2, bool> sectionHandler, ihw context, out string styleId, out int? listId,
        out int? listLevel, out CharacterFormat markFormat, out string markStyleId, out guz frame,
        out ParagraphContext revision, out RunFormatInfo markRevision)
    {
        CharacterFormatView markFormatView;
        bool hasSection;
        LengthSource properties = ReadParagraphProperties(node, sectionHandler, context, out styleId, out listId,
            out listLevel, out markFormatView, out markStyleId, out hasSection, out frame, out revision, out markRevision);
        // The mark format is wrapped in a public CharacterFormat only when the node had a mark
        // child; otherwise the caller gets null.
        markFormat = markFormatView != null
            ? new CharacterFormat((ElementHolder<CharacterFormatView>)markFormatView)
            : null;
        paragraphFormat.clhq(properties);
        return hasSection;
    }

    /// <summary>
    /// Applies paragraph properties only, discarding everything else the full overload reports.
    /// </summary>
    public static void ApplyParagraphFormat(ElementNode2 node, ParagraphFormat paragraphFormat, ihw context)
    {
        ApplyParagraphFormat(node, paragraphFormat, null, context, out string _, out int? _, out int? _,
            out CharacterFormat _, out string _, out guz _, out ParagraphContext _, out RunFormatInfo _);
    }

    /// <summary>
    /// Wraps the attribute-based character reader in a public CharacterFormat.
    /// </summary>
    public static CharacterFormat ReadCharacterFormat(ElementNode2 node, ihw context)
    {
        return new CharacterFormat((ElementHolder<CharacterFormatView>)ReadCharacterAttributes(node, context));
    }

    /// <summary>
    /// Reads character settings stored as attributes on the node itself, then font and color
    /// children. context must be non-null when a color child is present, because bxon is called on
    /// it directly.
    /// </summary>
    static CharacterFormatView ReadCharacterAttributes(ElementNode2 node, ihw context)
    {
        var format = new CharacterFormatView();
        GemBox.Document.StyleImplementation.FontsData? fonts = null;

        // The attribute enumerator is disposed in finally, so a throwing parser still releases it.
        dwp.dwq attributes = node.cvcm().arwe();
        try
        {
            while (attributes.MoveNext())
            {
                KeyValuePair<string, string> attribute = attributes.Current;
                string key = attribute.Key;

                if (key == "b")
                {
                    bool bold;
                    // The parse result is ignored here; bold is set to whatever value avdg leaves
                    // in the out variable.
                    eis.avdg<bool>(attribute.Value, out bold);
                    format.bpnm(bold);
                }
                else if (key == "i")
                {
                    bool italic;
                    eis.avdg<bool>(attribute.Value, out italic);
                    format.bpno(italic);
                }
                else if (key == "u")
                {
                    // Attribute-form underline carries no color, so null is passed and
                    // ApplyUnderline leaves the underline color untouched.
                    ApplyUnderline(format, attribute.Value, null);
                }
                else if (key == StringTable.bmyr(1684611270))
                {
                    // Integer sizes here are in hundredths. For example, 1150 becomes 11.5 through
                    // FromHundredths, and the size is set only when the text parses as an int.
                    int value;
                    if (eis.avdg<int>(attribute.Value, out value))
                        format.bpmq(FromHundredths(value));
                }
                else if (key == StringTable.bmyr(1684736709))
                {
                    ApplyLanguage(format, attribute.Value, null, null);
                }
                else if (key == StringTable.bmyr(1684736573))
                {
                    bool flag;
                    eis.avdg<bool>(attribute.Value, out flag);
                    format.bpnq(flag);
                }
                else if (key == StringTable.bmyr(1684887442))
                {
                    int value;
                    if (eis.avdg<int>(attribute.Value, out value))
                        format.bpms(FromHundredths(value));
                }
                else if (key == StringTable.bmyr(1684735366))
                {
                    bool flag;
                    eis.avdg<bool>(attribute.Value, out flag);
                    format.bpmy(flag);
                }
                else if (key == StringTable.bmyr(1684735188))
                {
                    int value;
                    if (eis.avdg<int>(attribute.Value, out value))
                        format.bpmc(FromHundredths(value));
                }
            }
        }
        finally
        {
            attributes.Dispose();
        }

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684866760))
                {
                    format.bpmk(ReadColor(child, context.bxon()));
                }
                else if (name == StringTable.bmyr(1684877996))
                {
                    // Each font child builds a new FontsData holding the same attribute in all
                    // four name slots. The last font child in document order replaces any earlier
                    // one.
                    fonts = new GemBox.Document.StyleImplementation.FontsData((eey)0,
                        child[StringTable.bmyr(1684877953)], child[StringTable.bmyr(1684877953)],
                        child[StringTable.bmyr(1684877953)], child[StringTable.bmyr(1684877953)]);
                }
                else if (name == StringTable.bmyr(1684736540))
                {
                    fonts = new GemBox.Document.StyleImplementation.FontsData((eey)2,
                        child[StringTable.bmyr(1684877953)], child[StringTable.bmyr(1684877953)],
                        child[StringTable.bmyr(1684877953)], child[StringTable.bmyr(1684877953)]);
                }
                else if (name == StringTable.bmyr(1684734130))
                {
                    fonts = new GemBox.Document.StyleImplementation.FontsData(child[StringTable.bmyr(1684877953)]);
                }
            }
        }

        // bpmg runs even when no font child was found, so the format receives a null fonts value
        // in that case.
        format.bpmg(fonts);
        return format;
    }

    /// <summary>
    /// Returns the first child that ReadColorValue recognizes. Later children are ignored, and
    /// Color.Empty is returned when none matches.
    /// </summary>
    static Color ReadColor(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        Color? color = null;

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                color = ReadColorValue(children.Current, themeColors);
                if (color.HasValue)
                    break;
            }
        }

        return color ?? Color.Empty;
    }

    /// <summary>
    /// Dispatches on one of four color-node kinds. A null result means the node is not a color,
    /// which lets ReadColor keep scanning.
    /// </summary>
    public static Color? ReadColorValue(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        string name = node.cvcj();

        if (name == StringTable.bmyr(1684897105))
            return ReadRgbColor(node);
        if (name == StringTable.bmyr(1684887448))
            return ReadPresetColor(node);
        if (name == StringTable.bmyr(1684887434))
            return ReadSchemeColor(node, themeColors);
        if (name == StringTable.bmyr(1684887546))
            return ReadSystemColor(node);

        return null;
    }

    static Color ReadRgbColor(ElementNode2 node)
    {
        // bgiu is called with false here, whereas ResolveThemeColor and the border readers pass
        // true.
        Color color = ColorAndErrorHelpers.bgiu(node[StringTable.bmyr(1684736735)], false);
        return ApplyColorTransforms(node.cvcn(), color);
    }

    static Color ReadPresetColor(ElementNode2 node)
    {
        Color color = giu.bjlj(node[StringTable.bmyr(1684736735)]);
        return ApplyColorTransforms(node.cvcn(), color);
    }

    /// <summary>
    /// Scheme colors are looked up in the theme dictionary first. When the theme is absent or lacks
    /// the key, giu.bjkz supplies the color.
    /// </summary>
    static Color ReadSchemeColor(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        string value = node[StringTable.bmyr(1684736735)];
        Color color;

        if (themeColors == null || !themeColors.TryGetValue(value, out color))
        {
            color = giu.bjkz[value];
        }
        else if (color.ciup())
        {
            if (value == StringTable.bmyr(1684877707))
                color = Color.Black;
            else if (value == StringTable.bmyr(1684877785))
                color = Color.White;
        }

        return ApplyColorTransforms(node.cvcn(), color);
    }

    static Color ReadSystemColor(ElementNode2 node)
    {
        Color color;

        // One specific value maps directly to Black. Any other value depends on the second
        // attribute, and an empty one returns Color.Empty with no transforms applied.
        if (node[StringTable.bmyr(1684736735)] == StringTable.bmyr(1684887527))
        {
            color = Color.Black;
        }
        else
        {
            string lastColor = node[StringTable.bmyr(1684887508)];
            if (string.IsNullOrEmpty(lastColor))
                return Color.Empty;

            color = ColorAndErrorHelpers.bgiu(lastColor, false);
        }

        return ApplyColorTransforms(node.cvcn(), color);
    }

    /// <summary>
    /// Applies child transforms in document order, each working on the color the previous one
    /// produced, so reordering the children changes the result.
    /// </summary>
    static Color ApplyColorTransforms(ict transforms, Color color)
    {
        double hue, saturation, lightness;

        using (od children = transforms.bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684865101))
                {
                    // Scales the fraction to a byte and builds a new Color from it and the current
                    // color. For example, 0.5 gives Math.Round(127.5), which is 128.
                    color = new Color((byte)Math.Round(giu.bjmw(child[StringTable.bmyr(1684736735)]) * 255d), color);
                }
                else if (name == StringTable.bmyr(1684887494))
                {
                    // Multiplies lightness by the factor and clamps it to 0..1. For example,
                    // lightness 0.8 times 1.5 is 1.2, which is clamped to 1.
                    color.ciur(out hue, out saturation, out lightness);
                    lightness *= giu.bjmw(child[StringTable.bmyr(1684736735)]);
                    lightness = Math.Max(Math.Min(lightness, 1d), 0d);
                    color = Color.ciuq(hue, saturation, lightness);
                }
                else if (name == StringTable.bmyr(1684887347))
                {
                    // Adds an offset to lightness, clamps to 0..1, and rebuilds the color while
                    // carrying over the value from ciun.
                    color.ciur(out hue, out saturation, out lightness);
                    lightness += giu.bjmw(child[StringTable.bmyr(1684736735)]);
                    lightness = Math.Max(Math.Min(lightness, 1d), 0d);
                    color = new Color(color.ciun(), Color.ciuq(hue, saturation, lightness));
                }
                else if (name == StringTable.bmyr(1684887356))
                {
                    // Each channel goes through the ahm helper chain, is multiplied by the factor,
                    // and is converted back before being narrowed to a byte.
                    double factor = giu.bjmw(child[StringTable.bmyr(1684736735)]);
                    int red = ahm.ssf(ahm.ssa(ahm.srz(ahm.ssg(color.R)) * factor));
                    int green = ahm.ssf(ahm.ssa(ahm.srz(ahm.ssg(color.G)) * factor));
                    int blue = ahm.ssf(ahm.ssa(ahm.srz(ahm.ssg(color.B)) * factor));
                    color = new Color((byte)red, (byte)green, (byte)blue);
                }
                else if (name == StringTable.bmyr(1684865121))
                {
                    // Moves each channel toward 255 by (1 − value). For example, value 0.4 and R =
                    // 100 give 0.6 × 155 + 100 = 193; the cast to byte truncates fractions.
                    double amount = 1d - giu.bjmw(child[StringTable.bmyr(1684736735)]);
                    double red = amount * (255 - color.R) + color.R;
                    double green = amount * (255 - color.G) + color.G;
                    double blue = amount * (255 - color.B) + color.B;
                    color = new Color(color.ciun(), new Color((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        return color;
    }

    /// <summary>
    /// Core run-format reader. When target is non-null the parsed values are written into it, so
    /// callers can layer run settings over an existing format; otherwise a new view is created.
    /// </summary>
    public static CharacterFormatView ReadRunFormat(ElementNode2 node, ihw context, out string styleId,
        out RunFormatInfo revision, CharacterFormatView target)
    {
        styleId = null;
        revision = null;
        var format = target ?? new CharacterFormatView();

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684734394))
                {
                    // The four revision kinds share author parsing and differ only in the
                    // RevisionType passed to exv before bpoa stores the change.
                    var change = new exv(RevisionType.Delete);
                    ReadRevisionAuthor(child, change);
                    format.bpoa(change);
                }
                else if (name == StringTable.bmyr(1684734368))
                {
                    var change = new exv(RevisionType.Insert);
                    ReadRevisionAuthor(child, change);
                    format.bpoa(change);
                }
                else if (name == StringTable.bmyr(1684915941))
                {
                    var change = new exv(RevisionType.MoveFrom);
                    ReadRevisionAuthor(child, change);
                    format.bpoa(change);
                }
                else if (name == StringTable.bmyr(1684915911))
                {
                    var change = new exv(RevisionType.MoveTo);
                    ReadRevisionAuthor(child, change);
                    format.bpoa(change);
                }
                else if (name == StringTable.bmyr(1684736645))
                {
                    // A run-property change records its author on cyac. Each child then overwrites
                    // revision.Format, so only the last child's earlier format is kept.
                    var change = new eza();
                    ReadRevisionAuthor(child, change);
                    format.cyac = change;

                    revision = new RunFormatInfo();
                    using (od changeChildren = child.cvcn().bwaa())
                    {
                        while (changeChildren.MoveNext())
                        {
                            ElementNode2 changeChild = changeChildren.Current;
                            revision.Format = ReadRunFormat(changeChild, context, out revision.StyleId,
                                out RunFormatInfo _, null);
                        }
                    }
                }
                else if (name == StringTable.bmyr(1684736529))
                {
                    format.bpni(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == "b")
                {
                    format.bpnm(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684735452))
                {
                    format.bpnu(ReadBorder(child, false, false));
                }
                else if (name == StringTable.bmyr(1684736517))
                {
                    format.bpna(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684736723))
                {
                    // An empty color, when no theme or literal color is found, leaves any color
                    // already on the format untouched.
                    Color color = ReadTextColor(child, context?.bxon());
                    if (!color.IsEmpty)
                        format.bpmk(color);
                }
                else if (name == StringTable.bmyr(1684736742))
                {
                    format.bpmg(ReadFonts(child, context?.bxop()));
                }
                else if (name == StringTable.bmyr(1684735475))
                {
                    format.bpnk(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684735226))
                {
                    format.bpmm(ColorAndErrorHelpers.bgjk(child[StringTable.bmyr(1684736735)]));
                }
                else if (name == StringTable.bmyr(1684760955))
                {
                    format.bpny(ReadShading(child, context?.bxon()));
                }
                else if (name == "i")
                {
                    format.bpno(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684611270))
                {
                    // This value is stored in half units and divided by 2. For example, 24 becomes
                    // 12. The next branch uses the same scale.
                    format.bpmq(child.cvcw(StringTable.bmyr(1684736735)) / 2d);
                }
                else if (name == StringTable.bmyr(1684756157))
                {
                    format.bpmu(child.cvcw(StringTable.bmyr(1684736735)) / 2d);
                }
                else if (name == "w")
                {
                    // The parsed value, with 100 as the fallback, is multiplied by 100 and
                    // truncated to int before it is stored.
                    format.bpmw((int)(ColorAndErrorHelpers.bglr(child[StringTable.bmyr(1684736735)], 100d) * 100d));
                }
                else if (name == StringTable.bmyr(1684735188))
                {
                    double size;
                    // Parsed through bglx, which halves the number. On failure, bgls is called
                    // with the raw text and the size is left unchanged.
                    if (ColorAndErrorHelpers.bglx(child[StringTable.bmyr(1684736735)], x => x / 2d, LengthUnit.Point, out size))
                        format.bpmc(size);
                    else
                        ColorAndErrorHelpers.bgls(StringTable.bmyr(1684579765), child[StringTable.bmyr(1684736735)]);
                }
                else if (name == StringTable.bmyr(1684735197))
                {
                    double size;
                    if (ColorAndErrorHelpers.bglx(child[StringTable.bmyr(1684736735)], x => x / 2d, LengthUnit.Point, out size))
                        format.bpme(size);
                }
                else if (name == StringTable.bmyr(1684735393))
                {
                    format.bpng(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684735210))
                {
                    // Unlike most settings here, this one is read as a twip length through bglu
                    // rather than as a count.
                    format.bpms(ColorAndErrorHelpers.bglu(child[StringTable.bmyr(1684736735)], LengthUnit.Twip));
                }
                else if (name == StringTable.bmyr(1684735366))
                {
                    format.bpmy(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684736560))
                {
                    styleId = child[StringTable.bmyr(1684736735)];
                }
                else if (name == StringTable.bmyr(1684735468))
                {
                    ApplyVerticalAlignment(format, child[StringTable.bmyr(1684736735)]);
                }
                else if (name == "u")
                {
                    ApplyUnderline(format, child[StringTable.bmyr(1684736735)], child[StringTable.bmyr(1684736723)]);
                }
                else if (name == StringTable.bmyr(1684736573))
                {
                    format.bpnq(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684736540))
                {
                    format.bpns(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684736709))
                {
                    ApplyLanguage(format, child[StringTable.bmyr(1684736735)],
                        child[StringTable.bmyr(1684765854)], child[StringTable.bmyr(1684735176)]);
                }
                else if (name == StringTable.bmyr(1684887323))
                {
                    format.bpom(child.cvcp());
                }
                else if (name == StringTable.bmyr(1684735412))
                {
                    format.bpoo(child.cvcp());
                }
                else if (name == StringTable.bmyr(1684887408))
                {
                    format.bpoq(child.cvcp());
                }
                else if (name == StringTable.bmyr(1684887382))
                {
                    // The child's markup is parsed twice, once to store its raw node through bpos
                    // and once to build the structured value with theme colors. context must be
                    // non-null here, since bxon is called without ?.
                    string xml = child.cvco();
                    ElementNode2.cvdd(xml, n => format.bpos(n.cvcp()));
                    ElementNode2.cvdd(xml, n => format.cyad = gpg.bliw(n, context.bxon()));
                }
                else if (name == StringTable.bmyr(1684887336))
                {
                    string xml = child.cvco();
                    ElementNode2.cvdd(xml, n => format.bpou(n.cvcp()));
                    ElementNode2.cvdd(xml, n => format.cyae = gpg.blip(n, context.bxon()));
                }
                else if (name == StringTable.bmyr(1684887302))
                {
                    format.bpow(child.cvcp());
                }
                else if (name == StringTable.bmyr(1684736600))
                {
                    format.bpog(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684735377))
                {
                    format.bppc(child.cvcv(StringTable.bmyr(1684736735), true));
                }
                else if (name == StringTable.bmyr(1684887393))
                {
                    // Two specific values select Tabular and Proportional. Any other value,
                    // including a missing one, stores Default.
                    string value = child[StringTable.bmyr(1684736735)];
                    NumberSpacing spacing;
                    if (value == StringTable.bmyr(1684887364))
                        spacing = NumberSpacing.Tabular;
                    else if (value == StringTable.bmyr(1684887222))
                        spacing = NumberSpacing.Proportional;
                    else
                        spacing = NumberSpacing.Default;

                    format.bpoe(spacing);
                }
            }
        }

        return format;
    }

    /// <summary>
    /// Shortcut that drops the style id and always builds a fresh format.
    /// </summary>
    public static CharacterFormatView ReadRunFormat(ElementNode2 node, ihw context, out RunFormatInfo revision)
    {
        string styleId;
        return ReadRunFormat(node, context, out styleId, out revision, null);
    }

    /// <summary>
    /// Passes baseFormat's view (from ciqj) as the write target, so the returned format carries
    /// both the base values and the run's own settings.
    /// </summary>
    public static CharacterFormat ReadRunCharacterFormat(ElementNode2 node, ihw context, out string styleId,
        out RunFormatInfo revision, CharacterFormat baseFormat)
    {
        return new CharacterFormat((ElementHolder<CharacterFormatView>)ReadRunFormat(node, context, out styleId,
            out revision, baseFormat?.ciqj()));
    }

    public static CharacterFormat ReadRunCharacterFormat(ElementNode2 node, ihw context)
    {
        string styleId;
        RunFormatInfo revision;
        return ReadRunCharacterFormat(node, context, out styleId, out revision, null);
    }

    /// <summary>
    /// Overload that discards the style, metadata and earlier-format outputs of the full
    /// table-format reader.
    /// </summary>
    public static TableFormat ReadTableFormat(ElementNode2 node, bool isStyle, IDictionary<string, Color> themeColors)
    {
        string styleId;
        TableStyleOptions styleOptions;
        TableMetadata metadata;
        TableFormat previousFormat;
        string previousStyleId;
        TableStyleOptions previousStyleOptions;
        return ReadTableFormat(node, isStyle, themeColors, out styleId, out styleOptions, out metadata,
            out previousFormat, out previousStyleId, out previousStyleOptions);
    }

    /// <summary>
    /// A value attribute wins: it is read as a hex bit mask. Otherwise the individual boolean
    /// attributes decide.
    /// </summary>
    static TableStyleOptions ReadTableStyleOptions(ElementNode2 node)
    {
        if (node[StringTable.bmyr(1684736735)] != null)
            return ReadTableLongStyleOptions(node[StringTable.bmyr(1684736735)]);

        var opts = TableStyleOptions.None;
        bool flag;
        // The non-short-circuit & makes sure cvdg always runs. A flag is added only when the
        // attribute parses and is true.
        if (node.cvdg<bool>(StringTable.bmyr(1684887293), out flag) & flag) opts |= TableStyleOptions.FirstColumn;
        if (node.cvdg<bool>(StringTable.bmyr(1684887251), out flag) & flag) opts |= TableStyleOptions.FirstRow;
        if (node.cvdg<bool>(StringTable.bmyr(1684887234), out flag) & flag) opts |= TableStyleOptions.LastColumn;
        if (node.cvdg<bool>(StringTable.bmyr(1684887091), out flag) & flag) opts |= TableStyleOptions.LastRow;
        // The banding options are inverted: a missing, unparsable or false attribute adds banding,
        // and only an explicit true turns it off.
        if (!(node.cvdg<bool>(StringTable.bmyr(1684887101), out flag) & flag)) opts |= TableStyleOptions.BandedRows;
        if (!(node.cvdg<bool>(StringTable.bmyr(1684887087), out flag) & flag)) opts |= TableStyleOptions.BandedColumns;

        return opts;
    }

    /// <summary>
    /// Copies the author and id attributes onto the change. The date is set only when
    /// DateTime.TryParse, using the current culture, accepts the text; otherwise the date stays
    /// unset.
    /// </summary>
    public static void ReadRevisionAuthor(ElementNode2 node, exv revision)
    {
        revision.azgf(node[StringTable.bmyr(1684735968)]);
        revision.cxuj = node[StringTable.bmyr(1684736757)];

        DateTime date;
        if (DateTime.TryParse(node[StringTable.bmyr(1684735518)], out date))
            revision.azgj(date);

        revision.azgl(node[StringTable.bmyr(1684886009)]);
    }

    /// <summary>
    /// Overload that discards the conditional-format data and the earlier cell format.
    /// </summary>
    public static TableCellFormat ReadTableCellFormat(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        dht conditionalData;
        TableCellFormat previousFormat;
        return ReadTableCellFormat(node, themeColors, out conditionalData, out previousFormat);
    }

    public static void ApplyPageSetup(ElementNode2 node, PageSetup pageSetup)
    {
        // Orientation changes only when the attribute exists, so a missing one keeps the current
        // orientation.
        string orientation = node[StringTable.bmyr(1684759748)];
        if (orientation != null)
            pageSetup.Orientation = ColorAndErrorHelpers.bgje(orientation);

        // −1 is the sentinel for a missing code. It turns into null rather than being stored as a
        // paper code.
        int paperCode = node.cvcw(StringTable.bmyr(1684759601), -1);
        int? paperCodeValue = null;
        if (paperCode != -1)
            paperCodeValue = paperCode;
        pageSetup.cldx = paperCodeValue;

        // An empty attribute forces zero, a missing or unparsable one leaves the value unchanged,
        // and otherwise the parsed length is stored.
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684646937), v => pageSetup.cldv = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684648492), v => pageSetup.cldw = v);
    }

    /// <summary>
    /// Each of the seven margins is read independently, so a node listing only some of them leaves
    /// the rest as they were.
    /// </summary>
    public static void ApplyPageMargins(ElementNode2 node, PageMargins margins)
    {
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762180), v => margins.Top = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762342), v => margins.Right = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684761010), v => margins.Bottom = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762292), v => margins.Left = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684739716), v => margins.Header = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684739285), v => margins.Footer = v);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684759771), v => margins.Gutter = v);
    }

    /// <summary>
    /// Each flag is changed only away from its current value when the matching attribute is seen.
    /// The borders are read with ParagraphFormat.clhi as the set of allowed sides.
    /// </summary>
    public static void ApplyPageBorders(ElementNode2 node, PageSetup pageSetup)
    {
        if (node[StringTable.bmyr(1684885995)] == StringTable.bmyr(1684885972))
            pageSetup.PageBorders.AlwaysDisplayInFront = false;

        string display = node[StringTable.bmyr(1684708679)];
        if (display == StringTable.bmyr(1684885955))
            pageSetup.PageBorders.ApplyToFirstPageOnly = true;
        else if (display == StringTable.bmyr(1684885811))
            pageSetup.PageBorders.ApplyToAllExceptFirstPage = true;

        // Any value other than the one specific string, including a missing attribute, clears
        // MeasureFromEdgeOfPage.
        if (node[StringTable.bmyr(1684760493)] != StringTable.bmyr(1684734419))
            pageSetup.PageBorders.MeasureFromEdgeOfPage = false;

        pageSetup.cldy = ReadBorders(node, ParagraphFormat.clhi);
    }

    public static void ApplyLineNumbering(ElementNode2 node, PageSetup pageSetup)
    {
        // Numbering is switched on only by a positive count. With 0 or a missing attribute, every
        // line-numbering setting is left alone.
        int countBy = node.cvcw(StringTable.bmyr(1684759806), 0);
        if (countBy > 0)
        {
            pageSetup.LineNumberCountBy = countBy;
            // The stored start is one more than the attribute, so 0 gives a starting number of 1.
            pageSetup.LineStartingNumber = node.cvcw(StringTable.bmyr(1684585645), 0) + 1;
            AddLengthSetting(node, StringTable.bmyr(1684759784), v => pageSetup.LineNumberDistanceFromText = v);
            pageSetup.LineNumberRestartSetting = ColorAndErrorHelpers.bgjg(node[StringTable.bmyr(1684759692)]);
        }
    }

    public static void ApplyPageNumbering(ElementNode2 node, PageSetup pageSetup)
    {
        // −1 marks a missing start, so an explicit 0 is still applied.
        int startingNumber = node.cvcw(StringTable.bmyr(1684585645), -1);
        if (startingNumber > -1)
            pageSetup.PageStartingNumber = startingNumber;

        string numberStyle = node[StringTable.bmyr(1684760487)];
        if (!string.IsNullOrEmpty(numberStyle))
            pageSetup.PageNumberStyle = dii.aoej(numberStyle);

        // Only heading levels 1 through 9 are passed to clfm; 0, 10 or a missing value are
        // ignored.
        int headingLevel = node.cvcw(StringTable.bmyr(1684885798), -1);
        if (headingLevel > 0 && headingLevel < 10)
            pageSetup.clfm(headingLevel);

        string separator = node[StringTable.bmyr(1684885782)];
        if (!string.IsNullOrEmpty(separator))
            pageSetup.clfo(ColorAndErrorHelpers.bgji(separator));
    }

    /// <summary>
    /// Builds either equal columns or an explicit list of width and spacing pairs. LineBetween is
    /// set last because TextColumns may be replaced along the way, and a value set earlier would be
    /// lost.
    /// </summary>
    public static void ApplyTextColumns(ElementNode2 node, PageSetup pageSetup)
    {
        bool lineBetween = node.cvcv(StringTable.bmyr(1684759628), false);

        // The cvcv fallback is true, so a missing attribute selects the equal-width path.
        if (node.cvcv(StringTable.bmyr(1684760450), true))
        {
            int count = node.cvcw(StringTable.bmyr(1684764348), 1);
            // A count below 1 keeps the existing collection, and the spacing below is then applied
            // to it.
            if (count >= 1)
                pageSetup.TextColumns = new TextColumnCollection(count);

            AddLengthSetting(node, StringTable.bmyr(1684607129), v => pageSetup.TextColumns.SpaceAfter = v);
        }
        else
        {
            // Holds the column data flat as width, space, width, space, and so on; column i reads
            // indexes 2i and 2i+1.
            var values = new List<double>();

            using (od children = node.cvcn().bwaa())
            {
                while (children.MoveNext())
                {
                    ElementNode2 child = children.Current;
                    if (child.cvcj() == StringTable.bmyr(1684760563))
                    {
                        double width = 0d;
                        double space = 0d;
                        AddLengthSetting(child, StringTable.bmyr(1684646937), v => width = v);
                        AddLengthSetting(child, StringTable.bmyr(1684607129), v => space = v);
                        values.Add(width);
                        // Negative or missing spacing is stored as 0.
                        values.Add(space > 0d ? space : 0d);
                    }
                }
            }

            // With no column children, a single column is used: 9406 twips converted to points
            // (470.3) wide, with no spacing.
            if (values.Count == 0)
            {
                values.Add(LengthUnitConverter.Convert(9406d, LengthUnit.Twip, LengthUnit.Point));
                values.Add(0d);
            }

            var columns = new TextColumnCollection(values.Count / 2) { EvenlySpaced = false };
            pageSetup.TextColumns = columns;

            for (int i = 0; i < columns.Count; i++)
            {
                TextColumn column = columns[i];
                column.Width = values[i * 2];
                column.SpaceAfter = values[i * 2 + 1];
            }
        }

        pageSetup.TextColumns.LineBetween = lineBetween;
    }

    /// <summary>
    /// Scans the numbering children. A missing list id stays null, while a level child without a
    /// usable value falls back to 0.
    /// </summary>
    static void ReadNumberingProperties(ElementNode2 node, out int? listId, out int? listLevel)
    {
        listId = null;
        listLevel = null;

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684764292))
                    listId = child.cvcw(StringTable.bmyr(1684736735));
                else if (name == StringTable.bmyr(1684764330))
                    listLevel = child.cvcw(StringTable.bmyr(1684736735), 0);
            }
        }
    }

    /// <summary>
    /// Lazy iterator: the child enumerator stays open until the caller finishes or disposes the
    /// sequence, and only matching children become columns.
    /// </summary>
    public static IEnumerable<TableColumn> EnumerateTableColumns(ElementNode2 node)
    {
        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                if (child.cvcj() == StringTable.bmyr(1684757411))
                    yield return ReadTableColumn(child);
            }
        }
    }

    /// <summary>
    /// Lazily yields one pair per regex match, taken from the two named groups. An empty text
    /// yields nothing.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, string>> EnumerateKeyValues(string text)
    {
        foreach (Match match in parseFormatCodesRE.Matches(text))
        {
            if (match.Success)
            {
                yield return new KeyValuePair<string, string>(
                    match.Groups[StringTable.bmyr(1684613687)].Value,
                    match.Groups[StringTable.bmyr(1684633110)].Value);
            }
        }
    }

    /// <summary>
    /// Splits instruction text into a field type token and the remaining arguments. Leading and
    /// trailing spaces and tabs are removed first.
    /// </summary>
    public static Field CreateField(DocumentModel document, string instructionsText, bool isDirty, bool isLocked)
    {
        elx.awdk(instructionsText, StringTable.bmyr(1684885760));

        instructionsText = instructionsText.Trim(spaceChars);
        string[] parts;

        if (string.IsNullOrEmpty(instructionsText))
        {
            // Empty text yields a single empty token, so parts[0] is always present for gkb.bjuf.
            parts = new string[] { string.Empty };
        }
        else if (StringHelper.cwas(instructionsText, '='))
        {
            // When cwas matches '=', a fixed type token is used, and everything after the first
            // character, with leading blanks removed, becomes the arguments.
            parts = new string[] { StringTable.bmyr(1684649087), instructionsText.Substring(1).TrimStart(spaceChars) };
        }
        else
        {
            // The split stops at two parts. For example, "NAME arg1 arg2" gives "NAME" and "arg1
            // arg2", and a single word leaves the arguments null.
            parts = instructionsText.Split(spaceChars, 2, StringSplitOptions.RemoveEmptyEntries);
        }

        return new Field(document, gkb.bjuf(parts[0]),
            parts.Length > 1 ? parts[1] : null, Array.Empty<Element>())
        {
            IsDirty = isDirty,
            IsLocked = isLocked,
        };
    }

    /// <summary>
    /// Does nothing when the collection has no entry for the given type.
    /// </summary>
    public static void RemoveHeaderFooter(HeaderFooterCollection headersFooters, HeaderFooterType footerType)
    {
        var footer = headersFooters[footerType];
        if (footer != null)
            headersFooters.Remove(footer);
    }

    /// <summary>
    /// Creates and adds a cell only the first time. The ref parameter hands the new cell back so
    /// later calls reuse it.
    /// </summary>
    public static TableCell GetOrAddTableCell(TableCellCollection cells, ref TableCell lastCell)
    {
        if (lastCell == null)
        {
            lastCell = new TableCell(cells.cjxs().Document);
            cells.Add(lastCell);
        }

        return lastCell;
    }

    /// <summary>
    /// Fill falls back to Color.ciul and background to Color.Empty when neither a theme nor a
    /// literal color is present.
    /// </summary>
    static ShadingValue ReadShading(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        Color fill = ResolveThemeColor(node, StringTable.bmyr(1684885878), StringTable.bmyr(1684736723),
            StringTable.bmyr(1684885863), StringTable.bmyr(1684885849), themeColors, Color.ciul);
        Color background = ResolveThemeColor(node, StringTable.bmyr(1684885682), StringTable.bmyr(1684760929),
            StringTable.bmyr(1684885666), StringTable.bmyr(1684885655), themeColors, Color.Empty);

        return new ShadingValue(node[StringTable.bmyr(1684736735)], fill, background);
    }

    /// <summary>
    /// Text color has no default, so an unresolved color comes back as Color.Empty, which
    /// ReadRunFormat treats as absent.
    /// </summary>
    static Color ReadTextColor(ElementNode2 node, IDictionary<string, Color> themeColors)
    {
        return ResolveThemeColor(node, StringTable.bmyr(1684885878), StringTable.bmyr(1684736735),
            StringTable.bmyr(1684885643), StringTable.bmyr(1684885752), themeColors, null);
    }

    /// <summary>
    /// Theme resolution runs only when both a theme name and a dictionary exist. Otherwise, or when
    /// lookup fails, the literal color attribute is parsed, and the default is used last.
    /// </summary>
    static Color ResolveThemeColor(ElementNode2 node, string themeAttribute, string colorAttribute,
        string shadeAttribute, string tintAttribute, IDictionary<string, Color> themeColors, Color? defaultColor)
    {
        string themeName = node[themeAttribute];

        if (themeName != null && themeColors != null)
        {
            Color color;
            string alias;
            // The attribute's own name is tried first; only then is the colorAliasMap alias tried.
            if (themeColors.TryGetValue(themeName, out color) ||
                colorAliasMap.TryGetValue(themeName, out alias) && themeColors.TryGetValue(alias, out color))
            {
                cda adjusted = null;
                byte value;

                // Shade takes precedence over tint. Each attribute is a hex byte, so for example
                // "80" is 128 and gives a factor of 128/255 ≈ 0.502.
                if (byte.TryParse(node[shadeAttribute], NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out value))
                {
                    // When ciup reports true for the theme entry, a black or white fallback based
                    // on the name replaces it before the adjustment.
                    if (color.ciup())
                        color = GetThemeColorFallback(themeName);

                    adjusted = new cda();
                    adjusted.afxk(color.R);
                    adjusted.afxm(color.G);
                    adjusted.afxo(color.B);

                    double shade = value / 255d;
                    var transform = new bq(ps.LumMod, shade);
                    transform.lxc(adjusted);
                }
                else if (byte.TryParse(node[tintAttribute], NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out value))
                {
                    if (color.ciup())
                        color = GetThemeColorFallback(themeName);

                    adjusted = new cda();
                    adjusted.afxk(color.R);
                    adjusted.afxm(color.G);
                    adjusted.afxo(color.B);

                    // The tint passes two factors in order: value/255 under LumMod, then 1 −
                    // value/255 under LumOff. For example, "40" gives 0.251 and 0.749.
                    double tint = value / 255d;
                    var transform = new bq(ps.LumMod, tint);
                    transform.lxc(adjusted);
                    transform = new bq(ps.LumOff, 1d - tint);
                    transform.lxc(adjusted);
                }

                // Only an adjusted color is rebuilt from the cda; without shade or tint the theme
                // color is returned as found.
                if (adjusted != null)
                    color = new Color(adjusted.afxr());

                return color;
            }
        }

        string colorText = node[colorAttribute];
        if (!string.IsNullOrEmpty(colorText))
            return ColorAndErrorHelpers.bgiu(colorText, true);

        return defaultColor ?? Color.Empty;
    }

    /// <summary>
    /// Four names map to Black and four to White; any other name gets Color.ciul.
    /// </summary>
    static Color GetThemeColorFallback(string themeName)
    {
        if (themeName == StringTable.bmyr(1684886764) ||
            themeName == StringTable.bmyr(1684886694) ||
            themeName == StringTable.bmyr(1684877707) ||
            themeName == StringTable.bmyr(1684877809))
        {
            return Color.Black;
        }

        if (themeName == StringTable.bmyr(1684886850) ||
            themeName == StringTable.bmyr(1684886774) ||
            themeName == StringTable.bmyr(1684877779) ||
            themeName == StringTable.bmyr(1684877785))
        {
            return Color.White;
        }

        return Color.ciul;
    }

    /// <summary>
    /// Gathers the four font names plus the bgle value. Returns null instead of an empty FontsData
    /// so that the caller's bpmg clears the fonts.
    /// </summary>
    static GemBox.Document.StyleImplementation.FontsData? ReadFonts(ElementNode2 node, byn themeFonts)
    {
        var fonts = new GemBox.Document.StyleImplementation.FontsData(
            ColorAndErrorHelpers.bgle(node[StringTable.bmyr(1684735015)]),
            ReadFontName(node, StringTable.bmyr(1684666020), themeFonts),
            ReadFontName(node, StringTable.bmyr(1684735035), themeFonts),
            ReadFontName(node, StringTable.bmyr(1684735176), themeFonts),
            ReadFontName(node, StringTable.bmyr(1684736540), themeFonts));

        if (!fonts.IsEmpty)
            return fonts;

        return null;
    }

    /// <summary>
    /// With theme fonts, the attribute name plus a suffix is resolved through aehw. When that
    /// yields null, the plain attribute is used instead.
    /// </summary>
    static string ReadFontName(ElementNode2 node, string attributeName, byn themeFonts)
    {
        string fontName;

        if (themeFonts != null)
        {
            fontName = themeFonts.aehw(node[attributeName + StringTable.bmyr(1684885736)]);
            if (fontName == null)
                return node[attributeName];
        }
        else
        {
            fontName = node[attributeName];
        }

        return fontName;
    }

    /// <summary>
    /// One value clears both flags. The other two values each set only their own flag and leave the
    /// other as it was.
    /// </summary>
    static void ApplyVerticalAlignment(CharacterFormatView format, string value)
    {
        if (value == StringTable.bmyr(1684708504))
        {
            format.bpne(false);
            format.bpnc(false);
        }
        else if (value == StringTable.bmyr(1684885716))
        {
            format.bpne(true);
        }
        else if (value == StringTable.bmyr(1684885700))
        {
            format.bpnc(true);
        }
    }

    /// <summary>
    /// Style and color are independent: a null argument leaves that part of the format unchanged.
    /// </summary>
    static void ApplyUnderline(CharacterFormatView format, string style, string color)
    {
        if (style != null)
            format.bpmi(ColorAndErrorHelpers.bgiy(style));

        if (color != null)
            format.bpmo(ColorAndErrorHelpers.bgiu(color, true));
    }

    /// <summary>
    /// The primary language is set only when CultureHelper.cuny returns a culture; the other two
    /// are stored as raw strings when non-empty.
    /// </summary>
    static void ApplyLanguage(CharacterFormatView format, string language, string secondaryLanguage, string tertiaryLanguage)
    {
        System.Globalization.CultureInfo culture = !string.IsNullOrEmpty(language) ? CultureHelper.cuny(language) : null;
        if (culture != null)
            format.bpnw(culture);

        if (!string.IsNullOrEmpty(secondaryLanguage))
            format.bppa(secondaryLanguage);

        if (!string.IsNullOrEmpty(tertiaryLanguage))
            format.bpoy(tertiaryLanguage);
    }

    /// <summary>
    /// Every child becomes a tab stop, whatever its name.
    /// </summary>
    static eua ReadTabStops(ElementNode2 node)
    {
        var tabStops = new List<TabStop>();

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
                tabStops.Add(ReadTabStop(children.Current));
        }

        return new eua(tabStops);
    }

    static TabStop ReadTabStop(ElementNode2 node)
    {
        string leader = node[StringTable.bmyr(1684760974)];

        // Position is read as a twip length, alignment through bgke, and a missing or empty leader
        // means None.
        return new TabStop(
            ColorAndErrorHelpers.bglu(node[StringTable.bmyr(1684760960)], LengthUnit.Twip),
            ColorAndErrorHelpers.bgke(node[StringTable.bmyr(1684736735)]),
            string.IsNullOrEmpty(leader) ? TabStopLeader.None : ColorAndErrorHelpers.bgkg(leader));
    }

    /// <summary>
    /// Order matters: pairs of settings share a setter, with one form negated, so the later one in
    /// this list overwrites the earlier when both are present. The last two again write the same
    /// setters as the first two.
    /// </summary>
    static void ReadParagraphIndentation(ElementNode2 node, LengthSource format)
    {
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762292), v => format.camc(v));
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762342), v => format.came(v));
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762259), v => format.camg(-v));
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762243), v => format.camg(v));
        // These settings are in hundredths and are skipped when empty. For example, "250" becomes
        // 2.5.
        AddOnOffSetting(node, StringTable.bmyr(1684762275), v => format.cami(v), true);
        AddOnOffSetting(node, StringTable.bmyr(1684762322), v => format.camk(v), true);
        AddOnOffSetting(node, StringTable.bmyr(1684762253), v => format.camm(-v), true);
        AddOnOffSetting(node, StringTable.bmyr(1684885562), v => format.camm(v), true);
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684585645), v => format.camc(v));
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684734276), v => format.came(v));
    }

    /// <summary>
    /// Reads before/after spacing, their auto flags, and the line-spacing rule and value.
    /// </summary>
    static void ReadParagraphSpacing(ElementNode2 node, LengthSource format)
    {
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762307), v => format.camq(v));
        AddLengthOrZeroSetting(node, StringTable.bmyr(1684762316), v => format.cams(v));
        AddOnOffSetting(node, StringTable.bmyr(1684885545), v => format.camu(v), true);
        AddOnOffSetting(node, StringTable.bmyr(1684885535), v => format.camw(v), true);

        if (node[StringTable.bmyr(1684762131)] != null)
            format.camy(node.cvcv(StringTable.bmyr(1684762131)));

        if (node[StringTable.bmyr(1684762168)] != null)
            format.cana(node.cvcv(StringTable.bmyr(1684762168)));

        string ruleText = node[StringTable.bmyr(1684762230)];
        LineSpacingRule? rule = null;
        if (!string.IsNullOrEmpty(ruleText))
            rule = ColorAndErrorHelpers.bgin(ruleText);

        // double.MinValue marks a missing or unparsable line value. When a value exists but no
        // rule does, the rule defaults to Multiple.
        double line = ColorAndErrorHelpers.bglu(node[StringTable.bmyr(1684762123)], LengthUnit.Twip, double.MinValue);
        if (line != double.MinValue && !rule.HasValue)
            rule = LineSpacingRule.Multiple;

        // With neither a rule nor a line value, nothing is written.
        if (!rule.HasValue)
            return;

        format.cane(rule.Value);

        // Multiple spacing divides the parsed length by 12, so a parsed 24 becomes 2. Other rules
        // store the length unchanged.
        if (line != double.MinValue)
            format.canc(rule.Value == LineSpacingRule.Multiple ? line / 12d : line);
    }

    /// <summary>
    /// Starts from AtLeast with 0. A later matching child overwrites an earlier one, so the last
    /// percent or fixed child decides.
    /// </summary>
    static double ReadLineSpacing(ElementNode2 node, out LineSpacingRule rule)
    {
        double value = 0d;
        rule = LineSpacingRule.AtLeast;

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684885516))
                {
                    rule = LineSpacingRule.Multiple;
                    value = ReadPercentValue(child);
                }
                else if (name == StringTable.bmyr(1684885625))
                {
                    rule = LineSpacingRule.Exactly;
                    value = ReadFixedLineSpacing(child);
                }
            }
        }

        return value;
    }

    /// <summary>
    /// For example, 1250 becomes 12.5.
    /// </summary>
    static double FromHundredths(int value)
    {
        return value / 100d;
    }

    /// <summary>
    /// Returns the percentage of the last matching attribute, or 0 when there is none.
    /// </summary>
    static double ReadPercentValue(ElementNode2 node)
    {
        double value = 0d;

        dwp.dwq attributes = node.cvcm().arwe();
        try
        {
            while (attributes.MoveNext())
            {
                KeyValuePair<string, string> attribute = attributes.Current;
                if (attribute.Key == StringTable.bmyr(1684736735))
                    value = ParsePercentage(attribute.Value);
            }
        }
        finally
        {
            attributes.Dispose();
        }

        return value;
    }

    /// <summary>
    /// Text without '%' is read as an integer over 100000, and text with '%' as a number over 100.
    /// For example, "50000" and "50%" both give 0.5. The XmlConvert calls throw on malformed text.
    /// </summary>
    static double ParsePercentage(string text)
    {
        if (!StringHelper.cwaq(text, '%'))
            return System.Xml.XmlConvert.ToInt32(text) / 100000d;

        return System.Xml.XmlConvert.ToDouble(text.Substring(0, text.Length - 1)) / 100d;
    }

    /// <summary>
    /// Applies a child border only when bgip maps its name and the target supports every single
    /// side that type covers. preserveName is passed as the opposite of variant.
    /// </summary>
    static void ReadBorders(ElementNode2 node, MultipleBorders borders, bool variant)
    {
        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                MultipleBorderTypes borderType = ColorAndErrorHelpers.bgip(child.cvcj());
                if (borderType != MultipleBorderTypes.None && SupportsBorderTypes(borders, borderType))
                    borders.ckyh(borderType, ReadBorder(child, variant, !variant));
            }
        }
    }

    /// <summary>
    /// Builds an immutable border set sized to borderTypes. annl returns an updated set, so the
    /// result is reassigned. Sides outside borderTypes are dropped.
    /// </summary>
    static dgc ReadBorders(ElementNode2 node, SingleBorderType[] borderTypes)
    {
        var result = new dgc(borderTypes.Length);

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                SingleBorderType? borderType = ColorAndErrorHelpers.bgiq(child.cvcj());
                if (borderType.HasValue)
                {
                    int index = Array.IndexOf(borderTypes, borderType.Value);
                    if (index >= 0)
                        result = result.annl(index, ReadBorder(child, false, false));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true only when every side in borderTypes is in SupportedBorderTypes; one missing
    /// side rejects the whole type.
    /// </summary>
    static bool SupportsBorderTypes(MultipleBorders borders, MultipleBorderTypes borderTypes)
    {
        foreach (SingleBorderType borderType in MultipleBorders.ToSingleBorderTypes(borderTypes))
        {
            bool found = false;
            foreach (SingleBorderType supported in borders.SupportedBorderTypes)
            {
                if (supported == borderType)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Width is stored in eighths. For example, 4 gives 0.5. For real styles it is then clamped to
    /// 0.25..12, so 1 becomes 0.25 and 200 becomes 12.
    /// </summary>
    static SingleBorder ReadBorder(ElementNode2 node, bool variant, bool preserveName)
    {
        string styleName = node[StringTable.bmyr(1684736735)];
        bool isDerived;
        BorderStyle style = ColorAndErrorHelpers.bgis(styleName, variant, out isDerived);

        double width = node.cvcw(StringTable.bmyr(1684735188), 0) / 8d;
        if (style != (BorderStyle)(-1) && style != BorderStyle.None)
            width = GetDerivedBorderWidth(width);

        // The source style name is kept when bgis did not derive the style, or when preserveName
        // is set and the name equals one specific string. Otherwise it is null.
        string originalName = !isDerived || preserveName && styleName == StringTable.bmyr(1684549524) ? styleName : null;

        return new SingleBorder(style, ColorAndErrorHelpers.bgiu(node[StringTable.bmyr(1684736723)], true), width,
            node.cvcw(StringTable.bmyr(1684607129), 0), node.cvcv(StringTable.bmyr(1684735412), false),
            originalName, default(double?));
    }

    static double GetDerivedBorderWidth(double width)
    {
        return width < 0.25 ? 0.25 : width > 12 ? 12 : width;
    }

    /// <summary>
    /// Calls the setter only when bglw reports success, so a missing or malformed attribute leaves
    /// the target unchanged.
    /// </summary>
    static void AddLengthSetting(ElementNode2 node, string attrName, Action<double> setterAction)
    {
        double newValue;
        if (!ColorAndErrorHelpers.bglw(node[attrName], LengthUnit.Twip, out newValue))
            return;

        setterAction(newValue);
    }

    /// <summary>
    /// Distinguishes empty from missing: "" forces 0, while null falls through to AddLengthSetting
    /// and leaves the target unchanged.
    /// </summary>
    static void AddLengthOrZeroSetting(ElementNode2 node, string attrName, Action<double> setterAction)
    {
        if (node[attrName]?.Length == 0)
        {
            setterAction(0d);
            return;
        }

        AddLengthSetting(node, attrName, setterAction);
    }

    /// <summary>
    /// An empty or missing value is skipped when skipEmpty is true and writes 0 otherwise. Integer
    /// text is scaled from hundredths, and text that does not parse does nothing.
    /// </summary>
    static void AddOnOffSetting(ElementNode2 node, string attrName, Action<double> setterAction, bool skipEmpty)
    {
        string textual = node[attrName];

        if (string.IsNullOrEmpty(textual))
        {
            if (!skipEmpty)
                setterAction(0d);
            return;
        }

        int val;
        // NumberStyles.Float lets text such as "150.0" or "1.5E2" parse as 150.
        if (int.TryParse(textual, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            setterAction(FromHundredths(val));
    }

    /// <summary>
    /// NaN marks a side that was never set, and AdjustCellMargin keeps it. Two names each feed left
    /// and right, so the later child in document order wins.
    /// </summary>
    static Padding ReadCellMargin(ElementNode2 tblCellMarElem)
    {
        double top = double.NaN, right = double.NaN, bottom = double.NaN, left = double.NaN;

        using (od children = tblCellMarElem.cvcn().bwaa())
        {
            while (children.MoveNext())
            {
                ElementNode2 child = children.Current;
                string name = child.cvcj();

                if (name == StringTable.bmyr(1684762292) || name == StringTable.bmyr(1684585645))
                    AddCellMarginSetting(child, v => { left = v; });
                else if (name == StringTable.bmyr(1684762180))
                    AddCellMarginSetting(child, v => { top = v; });
                else if (name == StringTable.bmyr(1684734276) || name == StringTable.bmyr(1684762342))
                    AddCellMarginSetting(child, v => { right = v; });
                else if (name == StringTable.bmyr(1684761010))
                    AddCellMarginSetting(child, v => { bottom = v; });
            }
        }

        return new Padding(AdjustCellMargin(left), AdjustCellMargin(top), AdjustCellMargin(right), AdjustCellMargin(bottom));
    }

    /// <summary>
    /// Keeps NaN as the "unset" marker and clamps negative margins to 0.
    /// </summary>
    static double AdjustCellMargin(double value)
    {
        return double.IsNaN(value) ? value : Math.Max(value, 0);
    }

    static void AddCellMarginSetting(ElementNode2 tblCellMarElem, Action<double> setterAction)
    {
        // Only a margin whose type attribute equals one specific value is applied; any other type
        // leaves the side unset.
        if (tblCellMarElem[StringTable.bmyr(1684557837)] != StringTable.bmyr(1684760839))
            return;

        double width = ColorAndErrorHelpers.bglu(tblCellMarElem[StringTable.bmyr(1684646937)], LengthUnit.Twip, 0d);
        if (width > short.MaxValue)
            width = (short)width;

        setterAction(width);
    }

    /// <summary>
    /// The default unit means Auto. Point widths are parsed as twips. Percentages with a '%' suffix
    /// keep their number, so "50%" gives 50.
    /// </summary>
    static TableWidth ReadTableWidth(ElementNode2 element)
    {
        var type = ColorAndErrorHelpers.bgju(element[StringTable.bmyr(1684557837)]);
        if (type == default(TableWidthUnit))
            return TableWidth.Auto;

        string textual = element[StringTable.bmyr(1684646937)];
        if (type == TableWidthUnit.Point)
            return new TableWidth(ColorAndErrorHelpers.bglu(textual, LengthUnit.Twip, 0d), TableWidthUnit.Point);

        double widthValue;
        if (type == TableWidthUnit.Percentage && textual != null &&
            StringHelper.cwaq(textual, '%') &&
            eis.avdg<double>(textual.Substring(0, textual.Length - 1), out widthValue))
        {
            return new TableWidth(widthValue, TableWidthUnit.Percentage);
        }

        double rawWidth;
        // Other units divide the raw number by esk.ayfl for the unit; an unparsable value becomes
        // 0.
        return new TableWidth((element.cvdg<double>(StringTable.bmyr(1684646937), out rawWidth) ? rawWidth : 0d) / esk.ayfl(type), type);
    }

    static void ReadFloatingTableProperties(ElementNode2 element, TablePositioning positioning)
    {
        // When cvcl returns 0, the positioning is left untouched.
        if (element.cvcl() == 0)
            return;

        // Each distance defaults to 0 when its attribute is missing or unparsable.
        positioning.DistanceFromSurroundingText = new Padding(
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756691)], LengthUnit.Twip, 0d),
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756538)], LengthUnit.Twip, 0d),
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756678)], LengthUnit.Twip, 0d),
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756520)], LengthUnit.Twip, 0d));

        positioning.HorizontalPosition = new HorizontalPosition(
            ColorAndErrorHelpers.bgjm(element[StringTable.bmyr(1684756621)]),
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756493)], LengthUnit.Twip, 0d),
            ColorAndErrorHelpers.bgjo(element[StringTable.bmyr(1684756509)]));

        positioning.VerticalPosition = new VerticalPosition(
            ColorAndErrorHelpers.bgjq(element[StringTable.bmyr(1684756706)]),
            ColorAndErrorHelpers.bglu(element[StringTable.bmyr(1684756585)], LengthUnit.Twip, 0d),
            ColorAndErrorHelpers.bgjs(element[StringTable.bmyr(1684756601)]));
    }

    /// <summary>
    /// Column width is read in twips, with 0 when the attribute is missing.
    /// </summary>
    public static TableColumn ReadTableColumn(ElementNode2 gridCol)
    {
        return new TableColumn(ColorAndErrorHelpers.bglu(gridCol[StringTable.bmyr(1684646937)], LengthUnit.Twip, 0d));
    }

    /// <summary>
    /// The text is parsed as a 16-bit hex mask. For example, "04A0" is 0x4A0, which gives FirstRow,
    /// FirstColumn and BandedRows; BandedColumns is left out because 0x400 is set.
    /// </summary>
    static TableStyleOptions ReadTableLongStyleOptions(string longOptions)
    {
        var opts = TableStyleOptions.None;
        var intOptions = Convert.ToInt16(longOptions, 16);
        if ((intOptions & 0x020) != 0) opts |= TableStyleOptions.FirstRow;
        if ((intOptions & 0x040) != 0) opts |= TableStyleOptions.LastRow;
        if ((intOptions & 0x080) != 0) opts |= TableStyleOptions.FirstColumn;
        if ((intOptions & 0x100) != 0) opts |= TableStyleOptions.LastColumn;
        if ((intOptions & 0x200) == 0) opts |= TableStyleOptions.BandedRows;
        if ((intOptions & 0x400) == 0) opts |= TableStyleOptions.BandedColumns;

        return opts;
    }

    /// <summary>
    /// Fills only the target fields that still hold their "unset" value (null, empty, 0, default, 1
    /// for bmrj, or one specific string for bmrn) from source. Settings already present on target
    /// always win.
    /// </summary>
    public static void MergeFrameProperties(guz target, guz source)
    {
        if (!target.bmrp().HasValue && source.bmrp().HasValue)
            target.bmrq(source.bmrp());

        if (string.IsNullOrEmpty(target.bmrl()) && !string.IsNullOrEmpty(source.bmrl()))
            target.bmrm(source.bmrl());

        if (target.bmqr() == 0 && source.bmqr() != 0)
            target.bmqs(source.bmqr());

        // These two copy from source without checking it, so a null in source keeps target null.
        if (!target.bmqv().HasValue)
            target.bmqw(source.bmqv());

        if (target.bmrb() == default(TableRowHeightRule) && source.bmrb() != default(TableRowHeightRule))
            target.bmrc(source.bmrb());

        if (target.bmqz() == 0 && source.bmqz() != 0)
            target.bmra(source.bmqz());

        if (target.bmrj() == 1 && source.bmrj() != 1)
            target.bmrk(source.bmrj());

        if (!target.bmrd().HasValue)
            target.bmre(source.bmrd());

        if (target.bmrh() == 0 && source.bmrh() != 0)
            target.bmri(source.bmrh());

        if (target.bmqt() == 0 && source.bmqt() != 0)
            target.bmqu(source.bmqt());

        if (target.bmrn() == StringTable.bmyr(1684886298) && source.bmrn() != StringTable.bmyr(1684886298))
            target.bmro(source.bmrn());

        if (target.bmqn() == 0 && source.bmqn() != 0)
            target.bmqo(source.bmqn());

        if (!target.bmqx().HasValue && source.bmqx().HasValue)
            target.bmqy(source.bmqx());

        // Only when target's bmqp is 0: a missing bmrf is taken from source and the method stops
        // there; otherwise a non-zero bmqp from source is copied.
        if (target.bmqp() == 0)
        {
            if (!target.bmrf().HasValue && source.bmrf().HasValue)
            {
                target.bmrg(source.bmrf());
                return;
            }

            if (source.bmqp() != 0)
                target.bmqq(source.bmqp());
        }
    }

    /// <summary>
    /// Wraps a block in a floating text box laid out from frame data. An explicit position value
    /// wins over the numeric twip offset, and a missing anchor means Margin.
    /// </summary>
    public static TextBox CreateFloatingTextBox(Block block, guz frame)
    {
        var horizontalPosition = frame.bmqx().HasValue
            ? new HorizontalPosition(frame.bmqx().Value, frame.bmqv().GetValueOrDefault(HorizontalPositionAnchor.Margin))
            : new HorizontalPosition(frame.bmqn(), LengthUnit.Twip, frame.bmqv().GetValueOrDefault(HorizontalPositionAnchor.Margin));
        var verticalPosition = frame.bmrf().HasValue
            ? new VerticalPosition(frame.bmrf().Value, frame.bmrd().GetValueOrDefault(VerticalPositionAnchor.Margin))
            : new VerticalPosition(frame.bmqp(), LengthUnit.Twip, frame.bmrd().GetValueOrDefault(VerticalPositionAnchor.Margin));
        // Frame sizes are twips converted to points; for example, 2880 twips gives 144 points.
        var size = new Size(
            LengthUnitConverter.Convert(frame.bmqt(), LengthUnit.Twip, LengthUnit.Point),
            LengthUnitConverter.Convert(frame.bmqr(), LengthUnit.Twip, LengthUnit.Point));

        var layout = new FloatingLayout(horizontalPosition, verticalPosition, size)
        {
            WrappingStyle = ColorAndErrorHelpers.bgld(frame.bmrn())
        };
        layout.ckao(frame.bmrp().GetValueOrDefault());

        var textBox = new TextBox(block.Document, layout, frame, new Block[] { block });
        textBox.cmmx(true);
        textBox.TextBoxFormat.InternalMargin = new Padding(0d, 0d);
        // The box resizes to fit its content when no height is given or the height rule is not
        // Exact.
        textBox.TextBoxFormat.cjwa(frame.bmqr() == 0 || frame.bmrb() != TableRowHeightRule.Exact);
        // Fill and outline start cleared; ApplyFrameBorderAndShading may set them later.
        textBox.cjuy(null);
        textBox.cjva(null);

        var table = block as Table;
        if (table != null)
        {
            // For a table, ckaq(false) is applied unless both cmck and the positioning's cmey
            // report true.
            if (!table.TableFormat.cmck() || !table.TableFormat.Positioning.cmey())
                layout.ckaq(false);
        }

        return textBox;
    }

    /// <summary>
    /// Moves a shared paragraph background and border onto the text box. GetFirstParagraph must
    /// find a paragraph here, since its format is read without a null check.
    /// </summary>
    public static TextBox ApplyFrameBorderAndShading(TextBox textBox)
    {
        Paragraph paragraph = GetFirstParagraph(textBox);

        Color? background = null;
        if (!paragraph.ParagraphFormat.BackgroundColor.IsEmpty)
            background = paragraph.ParagraphFormat.BackgroundColor;

        SingleBorder? border = paragraph.ParagraphFormat.Borders?.ckyj(SingleBorderType.Top);
        // The top border is kept as a candidate only when esk.ayfn holds for it across all four
        // sides of the first paragraph.
        if (border.HasValue && !esk.ayfn(paragraph.ParagraphFormat.Borders, border.Value,
            new[] { SingleBorderType.Top, SingleBorderType.Right, SingleBorderType.Bottom, SingleBorderType.Left }))
        {
            border = null;
        }

        // Each paragraph whose background or four-sided border differs drops that candidate, so
        // only values shared by every paragraph survive.
        foreach (Block block in textBox.Blocks)
        {
            if (block.ElementType == ElementType.Paragraph)
            {
                paragraph = (Paragraph)block;

                if (background.HasValue && paragraph.ParagraphFormat.BackgroundColor != background.Value)
                    background = null;

                if (border.HasValue && !esk.ayfn(paragraph.ParagraphFormat.Borders, border.Value,
                    new[] { SingleBorderType.Top, SingleBorderType.Right, SingleBorderType.Bottom, SingleBorderType.Left }))
                {
                    border = null;
                }
            }
        }

        if (background.HasValue)
            textBox.cjuy(new GemBox.Document.Drawing.SolidColorBrush { Color = background.Value });

        if (border.HasValue)
        {
            var pen = new GemBox.Document.Drawing.Pen();
            pen.Width = border.Value.Width;
            pen.Fill = new GemBox.Document.Drawing.SolidColorBrush
            {
                Color = border.Value.Color != Color.Empty ? border.Value.Color : Color.Black
            };
            textBox.cjva(pen);
        }
        else
        {
            textBox.cjva(null);
        }

        // What moved to the box is removed from the paragraphs so it is not drawn twice.
        if (background.HasValue || border.HasValue)
        {
            foreach (Block block in textBox.Blocks)
            {
                if (block.ElementType == ElementType.Paragraph)
                {
                    paragraph = (Paragraph)block;

                    if (background.HasValue)
                        paragraph.ParagraphFormat.BackgroundColor = Color.Empty;

                    if (border.HasValue)
                        paragraph.ParagraphFormat.Borders.ClearBorders();
                }
            }
        }

        // The values that were lifted, or null, are recorded through cmmy as well.
        textBox.cmmy().bmrs(background);
        textBox.cmmy().bmru(border);
        return textBox;
    }

    /// <summary>
    /// Looks for the first direct paragraph, then the first paragraph of the first table's first
    /// cell; returns null when neither exists.
    /// </summary>
    static Paragraph GetFirstParagraph(TextBox textBox)
    {
        var paragraph = textBox.Blocks.FirstOrDefault<Block>(b => b.ElementType == ElementType.Paragraph) as Paragraph;
        if (paragraph != null)
            return paragraph;

        var table = textBox.Blocks.FirstOrDefault<Block>(b => b.ElementType == ElementType.Table) as Table;
        if (table == null)
            return null;

        if (table.Rows.Count <= 0 || table.Rows[0].Cells.Count <= 0)
            return null;

        return table.Rows[0].Cells[0].Blocks.FirstOrDefault<Block>(b => b.ElementType == ElementType.Paragraph) as Paragraph;
    }

    /// <summary>
    /// Null or empty markup does nothing. Any exception during the walk is swallowed, so the
    /// callback may already have received some values before a failure.
    /// </summary>
    public static void ReadDocumentProperties(string xml, Action<string, string> callback)
    {
        try
        {
            if (!string.IsNullOrEmpty(xml))
                ElementNode2.cvdd(xml, node => ReadPropertyValues(node, callback));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Depth-first walk that reports (element name, attribute value) for every attribute whose key
    /// is in formatTagNames, then recurses into each child.
    /// </summary>
    static void ReadPropertyValues(ElementNode2 node, Action<string, string> callback)
    {
        string name = node.cvcj();

        dwp.dwq attributes = node.cvcm().arwe();
        try
        {
            while (attributes.MoveNext())
            {
                KeyValuePair<string, string> attribute = attributes.Current;
                if (formatTagNames.Contains(attribute.Key))
                    callback(name, attribute.Value);
            }
        }
        finally
        {
            attributes.Dispose();
        }

        using (od children = node.cvcn().bwaa())
        {
            while (children.MoveNext())
                ReadPropertyValues(children.Current, callback);
        }
    }

    public sealed partial class ParagraphContext
    {
        public int? ListId;
        public int? ListLevel;
        public string StyleId;

        /// <summary>
        /// Starts with an empty LengthSource so the revision reader always has a format object,
        /// even if no earlier-properties child is found.
        /// </summary>
        public ParagraphContext()
        {
            Format = new LengthSource();
        }
    }

    public sealed partial class RunFormatInfo
    {
        public string StyleId;

        /// <summary>
        /// Starts with an empty view, so a change element with no children still yields a usable
        /// format.
        /// </summary>
        public RunFormatInfo()
        {
            Format = new CharacterFormatView();
        }
    }
}
