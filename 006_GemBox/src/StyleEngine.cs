/*
 * Builds computed styles for document elements by layering several sources in a fixed order. The
 * first source is a static table of per-element default declarations, keyed case-insensitively by
 * element name. Table cells also get declarations from their matching column. Last come rules from
 * the document's style elements, linked sheets and the element's inline style. The constructor
 * collects document rules once, and ComputeStyle then matches them per element, orders them by
 * selector specificity and passes each declaration to ApplyDeclaration. ApplyDeclaration routes a
 * property name to a specialised applier or stores it generically. The default table is static, so
 * edits made through ReplaceElementDefaults affect every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Computes element styles from default element rules, the document's style sheets and inline styles.
/// </summary>
internal sealed class StyleEngine
{
    /// <summary>
    /// Shared empty result returned by the parsing and loading helpers when there is nothing to
    /// parse or loading fails.
    /// </summary>
    private static readonly WritableNode[] EmptyNodes;

    /// <summary>
    /// Gets a style engine without document style sheets.
    /// </summary>
    public static readonly StyleEngine Instance;

    /// <summary>
    /// Rules in the order they were collected from the document. Rules of equal specificity keep
    /// this order when matched, so document order decides their relative position.
    /// </summary>
    private readonly ChildList rules;

    /// <summary>
    /// Shared declaration instances reused across many entries of the element default table below.
    /// </summary>
    private static readonly CssDeclaration DisplayNone;
    private static readonly CssDeclaration DisplayBlock;
    private static readonly CssDeclaration ItalicStyle;
    private static readonly CssDeclaration BoldWeight;
    private static readonly CssDeclaration LeftMarginDefault;
    private static readonly CssDeclaration RightMarginDefault;
    private static readonly CssDeclaration MonospaceFont;
    private static readonly CssDeclaration SmallerFont;
    private static readonly CssDeclaration Underline;
    /// <summary>
    /// Single-purpose default arrays, shared by every element key that maps to them.
    /// </summary>
    private static readonly CssDeclaration[] SmallerFontDefaults;
    private static readonly CssDeclaration[] HiddenDefaults;
    private static readonly CssDeclaration[] BlockDefaults;
    private static readonly CssDeclaration[] ItalicDefaults;
    private static readonly CssDeclaration[] MonospaceDefaults;
    private static readonly CssDeclaration[] BoldDefaults;
    private static readonly CssDeclaration[] UnderlineDefaults;
    private static readonly CssDeclaration[] IndentedBlockDefaults;
    private static readonly CssDeclaration[] StrikethroughDefaults;
    private static readonly CssDeclaration[] AlternateDisplayDefaults;
    /// <summary>
    /// Maps an element name, case-insensitively, to the declarations applied with the default flag
    /// before any document rule.
    /// </summary>
    private static readonly Dictionary<string, CssDeclaration[]> ElementDefaults;

    /// <summary>
    /// Property keys that count as background settings on a column's style. When one of them is
    /// present, the column's background attribute is not turned into a declaration.
    /// </summary>
    private static readonly int[] BackgroundKeyIds = new int[]
    {
        -1865042244, -1865343748, -1865344425, -1865341638, -1865042324,
        -1865042364, -1865343786, -1865042282, -1865045477
    };

    /// <summary>
    /// Further property keys copied from a column's computed style to its cells. Keys outside this
    /// list and the special cases are skipped.
    /// </summary>
    private static readonly int[] CopiedKeyIds = new int[]
    {
        -1865410891, -1865344039, -1865344009, -1865344032, -1865344911,
        -1865344919, -1865344959, -1865344614, -1865344527, -1865344536,
        -1865344561, -1865344987, -1865344997, -1865042294, -1865042195,
        -1865042642, -1865042225
    };

    /// <summary>
    /// Lookup of previously computed styles keyed by parent node and element name. ComputeStyle
    /// reads it to skip rebuilding defaults.
    /// </summary>
    private readonly Dictionary<Tuple<DomNode, string>, ComputedStyle> styleCache = new Dictionary<Tuple<DomNode, string>, ComputedStyle>();

    private StyleEngine()
    {
        // Starts with no rules. Only the public constructor fills the list.
        rules = new ChildList();
    }

    static StyleEngine()
    {
        // Assigned before Instance is created so that the field is ready for any code that runs
        // during type initialisation.
        EmptyNodes = Array.Empty<WritableNode>();
        Instance = new StyleEngine();

        DisplayNone = Declare(-1865294910, -1865193199);
        DisplayBlock = Declare(-1865294910, -1865271907);
        ItalicStyle = Declare(-1865412240, -1865412241);
        BoldWeight = Declare(-1865412270, -1865412288);
        LeftMarginDefault = Declare(-1865410578, -1865221961);
        RightMarginDefault = Declare(-1865344357, -1865221961);
        MonospaceFont = Declare(-1865411899, -1865047223);
        SmallerFont = Declare(-1865295346, -1865042703);
        Underline = Declare(-1865295234, -1865344509);

        SmallerFontDefaults = new CssDeclaration[] { SmallerFont };
        HiddenDefaults = new CssDeclaration[] { DisplayNone };
        BlockDefaults = new CssDeclaration[] { DisplayBlock };
        ItalicDefaults = new CssDeclaration[] { ItalicStyle };
        MonospaceDefaults = new CssDeclaration[] { MonospaceFont };
        BoldDefaults = new CssDeclaration[] { BoldWeight };
        UnderlineDefaults = new CssDeclaration[] { Underline };
        IndentedBlockDefaults = new CssDeclaration[] { DisplayBlock, Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), Declare(-1865410578, -1865047111), Declare(-1865344357, -1865047111) };
        StrikethroughDefaults = new CssDeclaration[] { Declare(-1865295234, -1865344462) };
        AlternateDisplayDefaults = new CssDeclaration[] { Declare(-1865294910, -1865409267) };

        // Built with a case-insensitive comparer. Dictionary.Add throws on a duplicate key, so
        // every key string must differ from the others ignoring case, or type initialisation
        // fails.
        var defaults = new Dictionary<string, CssDeclaration[]>(StringComparer.OrdinalIgnoreCase);
        // Some entries share arrays such as HiddenDefaults or BlockDefaults, while others build
        // their own arrays inline by mixing shared declarations with one-off ones.
        defaults.Add(ResourceStrings.GetString(-1865222754), new CssDeclaration[] { Declare(-1865397162, -1865047122), Underline });
        defaults.Add(ResourceStrings.GetString(-1865347318), new CssDeclaration[] { DisplayBlock, ItalicStyle });
        defaults.Add(ResourceStrings.GetString(-1865040413), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040843), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865338903), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865222661), BoldDefaults);
        defaults.Add(ResourceStrings.GetString(-1865047152), new CssDeclaration[] { Declare(-1865295763, -1865047162) });
        defaults.Add(ResourceStrings.GetString(-1865040867), IndentedBlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865404068), new CssDeclaration[] { DisplayBlock, Declare(-1865411092, -1865047054) });
        defaults.Add(ResourceStrings.GetString(-1865341364), new CssDeclaration[] { Declare(-1865294910, -1865047048), Declare(-1865341290, -1865404513) });
        defaults.Add(ResourceStrings.GetString(-1865404513), new CssDeclaration[] { Declare(-1865341290, -1865404513) });
        defaults.Add(ResourceStrings.GetString(-1865047084), ItalicDefaults);
        defaults.Add(ResourceStrings.GetString(-1865407820), MonospaceDefaults);
        defaults.Add(ResourceStrings.GetString(-1865408138), new CssDeclaration[] { Declare(-1865294910, -1864976985) });
        defaults.Add(ResourceStrings.GetString(-1865341227), new CssDeclaration[] { Declare(-1865294910, -1865047079) });
        defaults.Add(ResourceStrings.GetString(-1865047504), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1864960383), new CssDeclaration[] { DisplayBlock, Declare(-1865410578, -1865047111) });
        defaults.Add(ResourceStrings.GetString(-1865398465), StrikethroughDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040857), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865047519), ItalicDefaults);
        defaults.Add(ResourceStrings.GetString(-1865338980), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040800), new CssDeclaration[] { DisplayBlock, Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault });
        defaults.Add(ResourceStrings.GetString(-1865040809), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865289408), ItalicDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040650), new CssDeclaration[] { DisplayBlock, Declare(-1865410578, -1865045286), Declare(-1865344357, -1865045286), Declare(-1865343183, -1865047529), Declare(-1865343205, -1865047526), Declare(-1865343114, -1865047540), Declare(-1865343185, -1865047540), Declare(-1865344681, -1865047425) });
        defaults.Add(ResourceStrings.GetString(-1865040884), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040729), IndentedBlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865395632), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040773), new CssDeclaration[] { DisplayBlock, Declare(-1865410596, -1865047442) });
        defaults.Add(ResourceStrings.GetString(-1865341582), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865047468), Declare(-1865410596, -1865047462), Declare(-1865344337, -1865047462), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865341575), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865047475), Declare(-1865410596, -1865047375), Declare(-1865344337, -1865047375), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865341600), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865047388), Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865341609), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865297252), Declare(-1865410596, -1865047401), Declare(-1865344337, -1865047401), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865341602), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865047375), Declare(-1865410596, -1865047398), Declare(-1865344337, -1865047398), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865341627), new CssDeclaration[] { DisplayBlock, Declare(-1865295346, -1865047462), Declare(-1865410596, -1865047411), Declare(-1865344337, -1865047411), LeftMarginDefault, RightMarginDefault, BoldWeight });
        defaults.Add(ResourceStrings.GetString(-1865270888), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865396223), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865286437), new CssDeclaration[] { DisplayBlock, Declare(-1865410596, -1865047312), Declare(-1865344337, -1865047312), Declare(-1865410578, -1865215395), Declare(-1865344357, -1865215395), Declare(-1865045312, -1865405041), Declare(-1865045716, -1865047324) });
        defaults.Add(ResourceStrings.GetString(-1865345997), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865222922), ItalicDefaults);
        defaults.Add(ResourceStrings.GetString(-1865040739), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865339486), new CssDeclaration[] { Declare(-1865294910, -1865047318) });
        defaults.Add(ResourceStrings.GetString(-1865398491), UnderlineDefaults);
        defaults.Add(ResourceStrings.GetString(-1865320082), MonospaceDefaults);
        defaults.Add(ResourceStrings.GetString(-1865047353), new CssDeclaration[] { Declare(-1865295362, -1865399657) });
        defaults.Add(ResourceStrings.GetString(-1865047349), new CssDeclaration[] { DisplayBlock, Declare(-1865343114, -1865045286), Declare(-1865343185, -1865045286), Declare(-1865344681, -1865193199) });
        defaults.Add(ResourceStrings.GetString(-1865319199), new CssDeclaration[] { Declare(-1865294910, -1865047746) });
        defaults.Add(ResourceStrings.GetString(-1865410160), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865260619), AlternateDisplayDefaults);
        defaults.Add(ResourceStrings.GetString(-1865259551), new CssDeclaration[] { Declare(-1865344425, -1865293538), Declare(-1865397162, -1865293641) });
        defaults.Add(ResourceStrings.GetString(-1865292855), new CssDeclaration[] { DisplayBlock, Declare(-1865341494, -1865339124), Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault, Declare(-1865343114, -1865047111) });
        defaults.Add(ResourceStrings.GetString(-1865040768), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865340750), new CssDeclaration[] { DisplayBlock, Declare(-1865341494, -1865402565), Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault, Declare(-1865343114, -1865047111) });
        defaults.Add(ResourceStrings.GetString(-1865040831), AlternateDisplayDefaults);
        defaults.Add(ResourceStrings.GetString(-1865225343), new CssDeclaration[] { DisplayBlock, Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault });
        defaults.Add(ResourceStrings.GetString(-1865040419), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865341440), new CssDeclaration[] { DisplayBlock, MonospaceFont, Declare(-1865341422, -1865341440), Declare(-1865411092, -1865047762) });
        defaults.Add(ResourceStrings.GetString(-1865225234), AlternateDisplayDefaults);
        defaults.Add(ResourceStrings.GetString(-1865047790), new CssDeclaration[] { Declare(-1865341481, -1865341620) });
        defaults.Add(ResourceStrings.GetString(-1865225688), StrikethroughDefaults);
        defaults.Add(ResourceStrings.GetString(-1865047783), MonospaceDefaults);
        defaults.Add(ResourceStrings.GetString(-1865341641), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865263874), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865297278), SmallerFontDefaults);
        defaults.Add(ResourceStrings.GetString(-1865399549), new CssDeclaration[] { Declare(-1865344110, -1865344462) });
        defaults.Add(ResourceStrings.GetString(-1865047794), BoldDefaults);
        defaults.Add(ResourceStrings.GetString(-1865410237), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865342546), new CssDeclaration[] { Declare(-1865344089, -1865342546), SmallerFont });
        defaults.Add(ResourceStrings.GetString(-1865340980), BlockDefaults);
        defaults.Add(ResourceStrings.GetString(-1865342536), new CssDeclaration[] { Declare(-1865344089, -1865341867), SmallerFont });
        defaults.Add(ResourceStrings.GetString(-1865410443), new CssDeclaration[] { Declare(-1865294910, -1865410443), Declare(-1865344870, -1865398320), Declare(-1865344813, -1865045286), Declare(-1865045415, -1865293310) });
        defaults.Add(ResourceStrings.GetString(-1865341215), new CssDeclaration[] { Declare(-1865294910, -1865047695), Declare(-1865344089, -1865411326), Declare(-1865045415, -1865416032) });
        defaults.Add(ResourceStrings.GetString(-1865341011), new CssDeclaration[] { Declare(-1865294910, -1864976901), Declare(-1865344089, -1865416032) });
        defaults.Add(ResourceStrings.GetString(-1865341278), new CssDeclaration[] { Declare(-1865294910, -1865047701), Declare(-1865344089, -1865411326), Declare(-1865045415, -1865416032) });
        defaults.Add(ResourceStrings.GetString(-1865288775), new CssDeclaration[] { Declare(-1865294910, -1864976901), Declare(-1865344089, -1865416032), BoldWeight, Declare(-1865341290, -1865404513) });
        defaults.Add(ResourceStrings.GetString(-1865341250), new CssDeclaration[] { Declare(-1865294910, -1865047742), Declare(-1865344089, -1865411326), Declare(-1865045415, -1865416032) });
        defaults.Add(ResourceStrings.GetString(-1865214050), HiddenDefaults);
        defaults.Add(ResourceStrings.GetString(-1865400074), new CssDeclaration[] { Declare(-1865294910, -1864977018), Declare(-1865344089, -1865416032), Declare(-1865045415, -1865416032) });
        defaults.Add(ResourceStrings.GetString(-1865225646), UnderlineDefaults);
        defaults.Add(ResourceStrings.GetString(-1865340853), new CssDeclaration[] { DisplayBlock, Declare(-1865341494, -1865339124), Declare(-1865410596, -1865297252), Declare(-1865344337, -1865297252), LeftMarginDefault, RightMarginDefault, Declare(-1865343114, -1865047111) });
        defaults.Add(ResourceStrings.GetString(-1865047623), ItalicDefaults);
        // Copied into a new dictionary that keeps the same case-insensitive comparer, so lookups
        // by element name ignore case.
        ElementDefaults = new Dictionary<string, CssDeclaration[]>(defaults, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Creates a style engine and adds the rules of the document's style elements and linked style sheets to it.
    /// </summary>
    /// <param name="document">The document.</param>
    public StyleEngine(DocumentSource document) : this()
    {
        // Walks the document's nodes once. Each node whose name matches one of two resource
        // strings contributes rules, and all other nodes are ignored.
        foreach (ConfigNode node in document.crou().GetChildren().cvzc())
        {
            string nodeName = node.GetName();

            if (nodeName == ResourceStrings.GetString(-1865410237))
            {
                // A style element is parsed only when its media attribute applies. Its rules are
                // appended in document order.
                if (IsForCurrentMedia(node))
                    foreach (WritableNode rule in ParseStyleElement(node))
                        rules.Add(rule);
            }
            else if (nodeName == ResourceStrings.GetString(-1865410160))
            {
                // A link node must pass both the link-type check and the media check before its
                // sheet is loaded. If loading fails, nothing is added.
                if (IsStyleSheetLink(node) && IsForCurrentMedia(node))
                    foreach (WritableNode rule in LoadLinkedStyleSheet(node))
                        rules.Add(rule);
            }
        }
    }

    /// <summary>
    /// Both the property name and its value are looked up as resource strings by id, so each
    /// default declaration is a pair of ids.
    /// </summary>
    private static CssDeclaration Declare(int nameId, int valueId)
    {
        return new CssDeclaration(ResourceStrings.GetString(nameId), ResourceStrings.GetString(valueId));
    }

    /// <summary>
    /// Returns the collected style rules.
    /// </summary>
    public ReadOnlyCollection<WritableNode> GetRules()
    {
        // Wraps the live rule list rather than copying it, so later additions show through any
        // collection already returned.
        return new ReadOnlyCollection<WritableNode>(this.rules);
    }

    /// <summary>
    /// Finds the starting column index of a cell by summing the span attribute of each preceding
    /// sibling of the two cell kinds, with 1 when the attribute is missing. For example, siblings
    /// with spans 2 and 1 before the cell give index 3. Returns -1 if the cell is not among the
    /// filtered siblings.
    /// </summary>
    private static int GetColumnIndex(ConfigNode cell)
    {
        int index = 0;

        foreach (ConfigNode sibling in ((ConfigNode)cell.GetParent()).GetChildren().cvze(new string[] { ResourceStrings.GetString(-1865288775), ResourceStrings.GetString(-1865341011) }))
        {
            if (ReferenceEquals(sibling, cell))
                return index;
            else
                index += (int)sibling.GetAttributeOr(ResourceStrings.GetString(-1865341378), 1d);
        }

        return -1;
    }

    private static ConfigNode FindColumn(ConfigNode cell)
    {
        // The table is taken to be the cell's great-grandparent. Any missing ancestor yields null,
        // and so does a node whose name does not match.
        var table = cell.GetParent()?.GetParent()?.GetParent() as ConfigNode;

        if (table == null || table.GetName() != ResourceStrings.GetString(-1865410443))
            return null;

        var remaining = GetColumnIndex(cell);

        if (remaining < 0)
            return null;

        // Consumes the cell's index group by group. Inside a group with column children, each
        // column's span is subtracted, and the column that pushes the remainder below zero is
        // returned. For example, index 3 with column spans 2 and 2 gives 3-2=1, then 1-2=-1, which
        // selects the second column.
        foreach (ConfigNode group in table.GetChildren().cvzd(ResourceStrings.GetString(-1865341227)))
        {
            IEnumerable<ConfigNode> columns = group.GetChildren().cvzd(ResourceStrings.GetString(-1865408138));

            if (columns.Any())
            {
                foreach (ConfigNode column in columns)
                {
                    remaining = remaining - (int)column.GetAttributeOr(ResourceStrings.GetString(-1865339459), 1d);

                    if (remaining < 0)
                        return column;
                }

                // A group that has column children never uses its own span attribute. The loop
                // moves straight to the next group.
                continue;
            }

            // A group with no column children counts as its own column of the given span, 1 by
            // default.
            remaining = remaining - (int)group.GetAttributeOr(ResourceStrings.GetString(-1865339459), 1d);

            if (remaining < 0)
                return group;
        }

        // The index lies past every column, so the cell gets no column declarations.
        return null;
    }

    /// <summary>
    /// Compares the key with each resolved resource string in turn using ordinal equality. This is
    /// a linear scan on every call.
    /// </summary>
    private static bool IsAnyOf(string key, int[] ids)
    {
        foreach (int id in ids)
            if (key == ResourceStrings.GetString(id))
                return true;

        return false;
    }

    /// <summary>
    /// Lazily yields declarations that a table cell takes from its column. It first yields
    /// properties already on the column's computed style, keeping their important flag. Then it
    /// falls back to the column's plain attributes for width, background, text-align and
    /// vertical-align, but only where the style did not already supply that property.
    /// </summary>
    private static IEnumerable<CssDeclaration> GetColumnDeclarations(ConfigNode cell)
    {
        ConfigNode column = FindColumn(cell);

        if (column == null)
            yield break;

        bool hasWidth = false;
        bool hasBackground = false;
        bool hasTextAlign = false;
        bool hasVerticalAlign = false;
        ComputedStyle columnStyle = column.GetBinder();

        foreach (KeyValuePair<string, string> property in columnStyle)
        {
            string key = property.Key;

            // Entries with a null key are skipped before any comparison.
            if (key == null)
                continue;

            if (key == ResourceStrings.GetString(-1865258715))
                hasWidth = true;
            else if (key == ResourceStrings.GetString(-1865341290))
                hasTextAlign = true;
            else if (key == ResourceStrings.GetString(-1865344089))
                hasVerticalAlign = true;
            else if (IsAnyOf(key, BackgroundKeyIds))
                hasBackground = true;
            else if (!IsAnyOf(key, CopiedKeyIds))
                continue;

            // The important flag is read back from the column style's per-property context, so an
            // important column rule stays important on the cell.
            yield return new CssDeclaration(property.Key, property.Value, (columnStyle.cxcf(property.Key) & ParseContext.Important) != 0);
        }

        if (!hasWidth && column.HasAttribute(ResourceStrings.GetString(-1865258715)))
        {
            string width = column.GetAttribute(ResourceStrings.GetString(-1865258715));
            // An empty width is treated as ending in '*', so it gets no unit suffix.
            char last = width.Length > 0 ? width[width.Length - 1] : '*';

            // A width ending in '*' or '%' is kept as written, and any other width gets the unit
            // suffix appended. For example, "120" gains the suffix, while "50%" stays as it is.
            if (last != '*' && last != '%')
                width = string.Concat(width, ResourceStrings.GetString(-1865289307));

            yield return new CssDeclaration(ResourceStrings.GetString(-1865258715), width);
        }

        // The attribute is turned into a background declaration only when no key from
        // BackgroundKeyIds appeared on the column style.
        if (!hasBackground && column.HasAttribute(ResourceStrings.GetString(-1865344678)))
            yield return new CssDeclaration(ResourceStrings.GetString(-1865344425), column.GetAttribute(ResourceStrings.GetString(-1865344678)));

        if (!hasTextAlign && column.HasAttribute(ResourceStrings.GetString(-1865339493)))
            yield return new CssDeclaration(ResourceStrings.GetString(-1865341290), column.GetAttribute(ResourceStrings.GetString(-1865339493)));

        if (!hasVerticalAlign && column.HasAttribute(ResourceStrings.GetString(-1865344818)))
            yield return new CssDeclaration(ResourceStrings.GetString(-1865344089), column.GetAttribute(ResourceStrings.GetString(-1865344818)));
    }

    /// <summary>
    /// Computes the style of the specified element.
    /// </summary>
    public ComputedStyle ComputeStyle(ConfigNode element)
    {
        // Builds the style in three layers. The base is either a cached style adapted to the
        // element or fresh defaults plus column declarations. On top of that, all matched rules,
        // including the inline style, are applied in list order.
        ComputedStyle style;
        var matched = new List<KeyValuePair<Selector, RuleBlock>>();

        var inlineStyle = element.GetTextQuaternary();

        // A non-empty inline style is parsed into a rule block under a fixed selector. It is added
        // before any sheet rule, and InsertBySpecificity then places sheet rules around it by
        // specificity.
        if (!string.IsNullOrEmpty(inlineStyle))
        {
            matched.Add(new KeyValuePair<Selector, RuleBlock>(SelectorSource.bsfy, new RuleBlock(SelectorSource.bsfy, new CssParser(new CssTokenizer(inlineStyle)).asna())));
        }

        // Uses GetRules, so matching sees every rule collected so far.
        CollectMatchingRules(element, GetRules(), matched);

        // On a cache hit, the defaults and column declarations are skipped. The cached style is
        // adapted to this element through cxcg.
        if (styleCache.TryGetValue(Tuple.Create(element.GetParent(), element.GetName()), out style))
            style = style.cxcg(element);
        else
        {
            style = new ComputedStyle(element);

            CssDeclaration[] defaults;
            // Element defaults are skipped when IsAnchorWithoutHref holds, so that element gets no
            // built-in defaults at all.
            if (!IsAnchorWithoutHref(element) && ElementDefaults.TryGetValue(element.GetName(), out defaults))
                foreach (var declaration in defaults)
                    ApplyDeclaration(declaration, style, true);

            // Only the two cell element names draw declarations from their table column. These
            // declarations are not flagged as defaults.
            if (element.GetName() == ResourceStrings.GetString(-1865341011) || element.GetName() == ResourceStrings.GetString(-1865288775))
                foreach (CssDeclaration declaration in GetColumnDeclarations(element))
                    ApplyDeclaration(declaration, style, false);
        }

        // Matched rules are applied last and in ascending specificity, so for any property they
        // set, they follow both the defaults and the column values.
        foreach (var match in matched)
            foreach (CssDeclaration declaration in match.Value.ahip())
                ApplyDeclaration(declaration, style, false);

        return style;
    }

    /// <summary>
    /// Appends every rule whose selector matches the element, keeping the list ordered by
    /// specificity. Group nodes are entered recursively only when their header qualifies, and nodes
    /// of any other kind are ignored.
    /// </summary>
    private static void CollectMatchingRules(ConfigNode element, IEnumerable<WritableNode> nodes, List<KeyValuePair<Selector, RuleBlock>> matched)
    {
        foreach (WritableNode node in nodes)
        {
            switch (node.GetKind())
            {
                case ElementKind.Rule:
                    Selector selector;
                    // The match call reports which selector of the rule matched through its out
                    // parameter, and that selector's specificity decides the insert position.
                    if (node.GetSource().__nde32337f22569dc7cd952780(element, out selector))
                        InsertBySpecificity(selector, (RuleBlock)node, matched);
                    break;

                case ElementKind.Group:
                    // Group rules are considered only when the root element reports a non-empty
                    // value from croo().
                    if (!string.IsNullOrEmpty(element.FindRootElement().croo()))
                    {
                        string groupText = node.GetSource().ToString();

                        // The group text must start with a fixed prefix and contain the root's
                        // value after position 0. A match at index 0 is rejected.
                        if (groupText.StartsWith(ResourceStrings.GetString(-1865047633), StringComparison.OrdinalIgnoreCase) && groupText.IndexOf(element.FindRootElement().croo(), StringComparison.OrdinalIgnoreCase) > 0)
                            CollectMatchingRules(element, ((GroupItem)node).Children(), matched);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Inserts the entry before the first existing entry with strictly higher specificity,
    /// otherwise at the end. Equal specificities therefore keep arrival order. For example,
    /// inserting specificity 2 into [1, 2, 3] gives [1, 2, 2new, 3].
    /// </summary>
    private static void InsertBySpecificity(Selector selector, RuleBlock rule, List<KeyValuePair<Selector, RuleBlock>> matched)
    {
        var entry = new KeyValuePair<Selector, RuleBlock>(selector, rule);

        for (int i = 0; i < matched.Count; i++)
        {
            // The new selector's specificity does not change inside the loop. It is only compared
            // against each existing entry's selector.
            PackedVersion specificity = selector.__n09bfc07dd196d7a697c0bd0c();

            if (specificity.CompareTo(matched[i].Key.__n09bfc07dd196d7a697c0bd0c()) < 0)
            {
                matched.Insert(i, entry);
                return;
            }
        }

        matched.Add(entry);
    }

    private static bool IsAnchorWithoutHref(ConfigNode element)
    {
        // A missing attribute is read as an empty string, so absent and empty values are treated
        // alike.
        return element.GetName() == ResourceStrings.GetString(-1865222754) && string.IsNullOrEmpty(element.GetAttributeOr(ResourceStrings.GetString(-1865291000), string.Empty));
    }

    private static bool IsForCurrentMedia(ConfigNode element)
    {
        // Reads the media attribute with null as the fallback when it is absent.
        string media = element.GetAttributeOr(ResourceStrings.GetString(-1865388505), null);

        // Applies when no media is given, when it equals a fixed keyword, or when it equals the
        // root element's croo() value, all compared ignoring case.
        return string.IsNullOrEmpty(media) || media.Equals(ResourceStrings.GetString(-1865017228), StringComparison.OrdinalIgnoreCase) || media.Equals(element.FindRootElement().croo(), StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsStyleSheetLink(ConfigNode element)
    {
        // When the relation attribute is present it alone decides, and the type attribute is not
        // consulted.
        string relation = element.GetAttributeOr(ResourceStrings.GetString(-1865047662), null);

        if (relation != null)
            return string.Equals(relation, ResourceStrings.GetString(-1864906663), StringComparison.OrdinalIgnoreCase);

        // Used only when no relation attribute exists. The link qualifies if its type attribute
        // ends with a fixed suffix, ignoring case.
        string type = element.GetAttributeOr(ResourceStrings.GetString(-1865214328), null);

        return type != null && type.EndsWith(ResourceStrings.GetString(-1865047656), StringComparison.OrdinalIgnoreCase);
    }

    private static IList<WritableNode> ParseStyleElement(ConfigNode styleElement)
    {
        // A style element without children yields no rules. Otherwise its first child is cast to a
        // text node, and only that child's text is parsed.
        if (styleElement.GetChildren().Count == 0)
            return EmptyNodes;

        string css = ((TextStringObject)styleElement.GetChildren()[0]).GetText().Trim();
        int start = 0;
        int length = css.Length;

        // The text is already trimmed. A leading marker removes 4 characters and a trailing marker
        // removes 3, both matched ordinally.
        if (css.StartsWith(ResourceStrings.GetString(-1865288730), StringComparison.Ordinal))
        {
            start = 4;
            length -= 4;
        }

        if (css.EndsWith(ResourceStrings.GetString(-1865288720), StringComparison.Ordinal))
            length -= 3;

        // The string is cut only when a marker was found, so plain text is parsed as is.
        if (start > 0 || length < css.Length)
            css = css.Substring(start, length);

        // Text that was empty or consisted only of the markers produces no rules instead of an
        // empty parse.
        if (css.Length == 0)
            return EmptyNodes;

        return new CssParser(new CssTokenizer(css)).asnb();
    }

    /// <summary>
    /// Loads a linked sheet through the root element's resource loader using the link's address
    /// attribute. A null stream yields no rules, and so does any exception thrown while loading or
    /// parsing.
    /// </summary>
    private static IList<WritableNode> LoadLinkedStyleSheet(ConfigNode link)
    {
        string href = link.GetAttributeOr(ResourceStrings.GetString(-1865291000), null);

        try
        {
            MemoryStream stream = link.FindRootElement().cron().__nf5147081492306ff8137df00(href, ResourceKind.StyleSheet);

            if (stream == null)
                return EmptyNodes;

            // The loaded stream is read as UTF-8 and parsed inside the using block, so the reader
            // is disposed once parsing finishes.
            using (StreamTextReader reader = new StreamTextReader(stream, Encoding.UTF8, false))
                return new CssParser(reader).asnb();
        }
        catch
        {
            return EmptyNodes;
        }
    }

    /// <summary>
    /// Applies the declaration to the style.
    /// </summary>
    public static void ApplyDeclaration(CssDeclaration declaration, ComputedStyle style, bool isDefault)
    {
        // Builds the flags stored with the value: the important flag comes from the declaration
        // and the default flag from the caller. Both can be set together.
        ParseContext context = ParseContext.None;

        if (declaration.atza())
            context |= ParseContext.Important;

        if (isDefault)
            context |= ParseContext.Default;

        string name = declaration.atyy();

        // Each listed property name is handed to its own applier, which receives the raw value and
        // the flags. The first match returns. A null name skips this dispatch and falls through to
        // the generic handling.
        if (name != null)
        {
            if (name == ResourceStrings.GetString(-1865045069)) { GeneralApplier.bjui(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865343571)) { CacheControlParser.ParseDirectives(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865344681)) { BoxApplier.tqy(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045395)) { BoxApplier.trb(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045373)) { BoxApplier.trc(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045267)) { BoxApplier.tra(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045699)) { BoxApplier.tqz(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045415)) { BoxApplier.trd(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045322)) { BoxApplier.tre(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045263)) { BoxApplier.trf(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045312)) { BoxApplier.trg(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045716)) { BoxApplier.trh(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045597)) { OptionValidator.ValidateBlockArguments(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865258434)) { OptionValidator.ValidateFormatArguments(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045961)) { ShorthandValidator.ExpandBorderShorthand(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865045971)) { ShorthandValidator.ExpandSpacingShorthand(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865398723)) { FloatApplier.auqf(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865044064)) { TextApplier.bygn(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865341494)) { TextApplier.bygo(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865411092)) { ValueSplitter.ProcessValues(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865397041)) { ListApplier.axod(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1864896291)) { PositionApplier.sxr(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865295234)) { OptionStringParser.Parse(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865044599)) { ParameterParser.ParseParameters(declaration.atyz(), style, context); return; }
            if (name == ResourceStrings.GetString(-1865161936)) { FontWeightApplier.byvx(declaration.atyz(), style, context); return; }
        }

        // The generic path checks the value against two fixed keywords, each handled by its own
        // style method. Any other value is stored as the property's value under the same flags.
        string value = declaration.atyz();

        if (value == ResourceStrings.GetString(-1865416032))
            style.cxbv(declaration.atyy(), context);
        else if (value == ResourceStrings.GetString(-1865041933))
            style.cxbu(declaration.atyy(), context);
        else
            style.cxbs(declaration.atyy(), declaration.atyz(), context);
    }

    /// <summary>
    /// Writes the collected rules to the specified file.
    /// </summary>
    public void WriteToFile(string path, WriteOptions options)
    {
        // File.Create truncates an existing file. The stream is disposed after writing.
        using (FileStream stream = File.Create(path))
        {
            WriteToStream(stream, options);
        }
    }

    /// <summary>
    /// Writes the collected rules to the specified stream.
    /// </summary>
    public void WriteToStream(Stream stream, WriteOptions options)
    {
        // The StreamWriter is disposed at the end of the block, which by default also closes the
        // stream the caller passed in.
        using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
        {
            new ObjectWriter(writer, options).bzvb(rules);
        }
    }

    /// <summary>
    /// Replaces the default declarations of the specified element with the given ones.
    /// </summary>
    public void ReplaceElementDefaults(string elementName, CssDeclaration[] replacements)
    {
        // Keeps each existing declaration whose name differs from every replacement name, then
        // appends all replacements. For example, defaults [A, B] with replacement [B'] become [A,
        // B']. The element lookup ignores case, but the name comparison here is ordinal and
        // case-sensitive. An unknown element name throws KeyNotFoundException.
        IEnumerable<CssDeclaration> kept = ElementDefaults[elementName].Where(existing => replacements.All(replacement => existing.atyy() != replacement.atyy()));
        // Writes to the static table, so every StyleEngine, including Instance, sees the new
        // defaults in later ComputeStyle calls.
        ElementDefaults[elementName] = kept.Concat(replacements).ToArray();
    }
}
