/*
 * Builds a cascaded style for each HTML element of one document. The constructor gathers rules
 * from embedded and linked style sheets whose media test passes, in document order. ComputeStyle
 * takes a node's built-in defaults from a per-tag table, plus column-derived properties for two
 * cell tags, then applies inline and matched rules ordered by selector kind. ApplyProperty is the
 * single entry point that writes each name/value pair into the style object. Save serializes the
 * gathered rules, and SetDefaultProperties edits the static default table shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

internal sealed class HtmlStyleSheet
{
    /// <summary>
    /// Shared zero-length result for the parse and load helpers when there is nothing to read;
    /// being an array, it rejects any attempt to add to it.
    /// </summary>
    private static readonly iij[] EmptyRules = Array.Empty<iij>();

    /// <summary>
    /// Built through the private constructor, so it holds no document rules; its ComputeStyle
    /// results come only from defaults, column properties and inline styles.
    /// </summary>
    public static readonly HtmlStyleSheet Default = new HtmlStyleSheet();

    /// <summary>
    /// Keyed by a node's parent together with its tag name; a hit is turned into the node's style
    /// through cdai instead of rebuilding defaults and column properties.
    /// </summary>
    private readonly Dictionary<Tuple<NodeItem, string>, dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd> styleCache = new Dictionary<Tuple<NodeItem, string>, dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd>();

    /// <summary>
    /// Rules in the order the constructor added them; GetRules and Save both read this list.
    /// </summary>
    private readonly ifx rules;

    private static readonly dmv Property1 = new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961687503));

    private static readonly dmv Property2 = new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961702842));

    private static readonly dmv Property3 = new dmv(StringTable.aowo(1961828196), StringTable.aowo(1961452022));

    private static readonly dmv Property4 = new dmv(StringTable.aowo(1961828213), StringTable.aowo(1961452209));

    private static readonly dmv Property5 = new dmv(StringTable.aowo(1961425819), StringTable.aowo(1961689719));

    private static readonly dmv Property6 = new dmv(StringTable.aowo(1961425769), StringTable.aowo(1961689719));

    private static readonly dmv Property7 = new dmv(StringTable.aowo(1961828232), StringTable.aowo(1961418875));

    private static readonly dmv Property8 = new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961424368));

    private static readonly dmv Property9 = new dmv(StringTable.aowo(1961846322), StringTable.aowo(1961418827));

    /// <summary>
    /// Single-entry arrays shared by several tag entries below; SetDefaultProperties swaps in a new
    /// array instead of editing one in place, so sharing stays harmless.
    /// </summary>
    private static readonly dmv[] OnlyProperty8 = new[] { Property8 };

    private static readonly dmv[] OnlyProperty1 = new[] { Property1 };

    private static readonly dmv[] OnlyProperty2 = new[] { Property2 };

    private static readonly dmv[] OnlyProperty3 = new[] { Property3 };

    private static readonly dmv[] OnlyProperty7 = new[] { Property7 };

    private static readonly dmv[] OnlyProperty4 = new[] { Property4 };

    private static readonly dmv[] OnlyProperty9 = new[] { Property9 };

    /// <summary>
    /// Shared by two tag entries; it lists Property2 plus four paired name/value entries.
    /// </summary>
    private static readonly dmv[] GroupA = new[] { Property2, new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425819), StringTable.aowo(1961418843)), new dmv(StringTable.aowo(1961425769), StringTable.aowo(1961418843)) };

    private static readonly dmv[] GroupB = new[] { new dmv(StringTable.aowo(1961846322), StringTable.aowo(1961418790)) };

    private static readonly dmv[] GroupC = new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961846431)) };

    /// <summary>
    /// Per-tag default properties, looked up by tag name ignoring case because the comparer is
    /// passed both to the inner initializer dictionary and to the copy. A key repeated in the
    /// initializer would throw ArgumentException during type initialization, so each tag may appear
    /// only once.
    /// </summary>
    private static readonly Dictionary<string, dmv[]> DefaultElementProperties = new Dictionary<string, dmv[]>(new Dictionary<string, dmv[]>(StringComparer.OrdinalIgnoreCase)
    {
        { StringTable.aowo(1961743832), new[] { new dmv(StringTable.aowo(1961845854), StringTable.aowo(1961418805)), Property9 } },
        { StringTable.aowo(1961396721), new[] { Property2, Property3 } },
        { StringTable.aowo(1961395744), OnlyProperty1 },
        { StringTable.aowo(1961396675), OnlyProperty2 },
        { StringTable.aowo(1961396667), OnlyProperty2 },
        { StringTable.aowo(1961743776), OnlyProperty4 },
        { StringTable.aowo(1961418759), new[] { new dmv(StringTable.aowo(1961846798), StringTable.aowo(1961418765)) } },
        { StringTable.aowo(1961396547), GroupA },
        { StringTable.aowo(1961835927), new[] { Property2, new dmv(StringTable.aowo(1961425850), StringTable.aowo(1961419745)) } },
        { StringTable.aowo(1961396685), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419759)), new dmv(StringTable.aowo(1961426132), StringTable.aowo(1961397905)) } },
        { StringTable.aowo(1961397905), new[] { new dmv(StringTable.aowo(1961426132), StringTable.aowo(1961397905)) } },
        { StringTable.aowo(1961419715), OnlyProperty3 },
        { StringTable.aowo(1961419726), OnlyProperty7 },
        { StringTable.aowo(1961395770), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419733)) } },
        { StringTable.aowo(1961396342), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419688)) } },
        { StringTable.aowo(1961419649), OnlyProperty1 },
        { StringTable.aowo(1961396524), new[] { Property2, new dmv(StringTable.aowo(1961425819), StringTable.aowo(1961418843)) } },
        { StringTable.aowo(1961792080), GroupB },
        { StringTable.aowo(1961396703), OnlyProperty2 },
        { StringTable.aowo(1961419664), OnlyProperty3 },
        { StringTable.aowo(1961396372), OnlyProperty2 },
        { StringTable.aowo(1961396533), new[] { Property2, new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6 } },
        { StringTable.aowo(1961871747), OnlyProperty2 },
        { StringTable.aowo(1961849184), OnlyProperty3 },
        { StringTable.aowo(1961396289), new[] { Property2, new dmv(StringTable.aowo(1961425819), StringTable.aowo(1961424643)), new dmv(StringTable.aowo(1961425769), StringTable.aowo(1961424643)), new dmv(StringTable.aowo(1961426383), StringTable.aowo(1961419678)), new dmv(StringTable.aowo(1961425427), StringTable.aowo(1961419627)), new dmv(StringTable.aowo(1961426404), StringTable.aowo(1961419637)), new dmv(StringTable.aowo(1961426427), StringTable.aowo(1961419637)), new dmv(StringTable.aowo(1961423880), StringTable.aowo(1961419590)) } },
        { StringTable.aowo(1961396560), OnlyProperty2 },
        { StringTable.aowo(1961396397), GroupA },
        { StringTable.aowo(1961879969), OnlyProperty2 },
        { StringTable.aowo(1961396513), new[] { Property2, new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419607)) } },
        { StringTable.aowo(1961396496), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961419613)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419563)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419563)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961396505), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961419572)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419520)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419520)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961396454), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961419533)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961396463), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419550)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419550)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961396468), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961419520)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419499)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419499)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961396477), new[] { Property2, new dmv(StringTable.aowo(1961846306), StringTable.aowo(1961419563)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419508)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419508)), Property5, Property6, Property4 } },
        { StringTable.aowo(1961740735), OnlyProperty1 },
        { StringTable.aowo(1961880560), OnlyProperty2 },
        { StringTable.aowo(1961823279), new[] { Property2, new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961419457)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961419457)), new dmv(StringTable.aowo(1961425819), StringTable.aowo(1961635427)), new dmv(StringTable.aowo(1961425769), StringTable.aowo(1961635427)), new dmv(StringTable.aowo(1961424649), StringTable.aowo(1961419469)), new dmv(StringTable.aowo(1961424621), StringTable.aowo(1961419481)) } },
        { StringTable.aowo(1961401024), OnlyProperty2 },
        { StringTable.aowo(1961743768), OnlyProperty3 },
        { StringTable.aowo(1961396363), OnlyProperty2 },
        { StringTable.aowo(1961395712), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419431)) } },
        { StringTable.aowo(1961419450), OnlyProperty9 },
        { StringTable.aowo(1961790059), OnlyProperty7 },
        { StringTable.aowo(1961419392), new[] { new dmv(StringTable.aowo(1961846969), StringTable.aowo(1961849643)) } },
        { StringTable.aowo(1961419404), new[] { Property2, new dmv(StringTable.aowo(1961426404), StringTable.aowo(1961424643)), new dmv(StringTable.aowo(1961426427), StringTable.aowo(1961424643)), new dmv(StringTable.aowo(1961423880), StringTable.aowo(1961687503)) } },
        { StringTable.aowo(1961816273), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419417)) } },
        { StringTable.aowo(1961848878), OnlyProperty1 },
        { StringTable.aowo(1961754474), GroupC },
        { StringTable.aowo(1961747262), new[] { new dmv(StringTable.aowo(1961423297), StringTable.aowo(1961845065)), new dmv(StringTable.aowo(1961845854), StringTable.aowo(1961845728)) } },
        { StringTable.aowo(1961852514), new[] { Property2, new dmv(StringTable.aowo(1961425877), StringTable.aowo(1961425839)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6, new dmv(StringTable.aowo(1961426404), StringTable.aowo(1961418843)) } },
        { StringTable.aowo(1961396322), OnlyProperty2 },
        { StringTable.aowo(1961396482), new[] { Property2, new dmv(StringTable.aowo(1961425877), StringTable.aowo(1961426528)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6, new dmv(StringTable.aowo(1961426404), StringTable.aowo(1961418843)) } },
        { StringTable.aowo(1961396439), GroupC },
        { StringTable.aowo(1961743688), new[] { Property2, new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6 } },
        { StringTable.aowo(1961395726), OnlyProperty1 },
        { StringTable.aowo(1961396328), new[] { Property2, Property7, new dmv(StringTable.aowo(1961397245), StringTable.aowo(1961396328)), new dmv(StringTable.aowo(1961425850), StringTable.aowo(1961419369)) } },
        { StringTable.aowo(1961743696), GroupC },
        { StringTable.aowo(1961419381), new[] { new dmv(StringTable.aowo(1961424262), StringTable.aowo(1961397307)) } },
        { StringTable.aowo(1961737250), GroupB },
        { StringTable.aowo(1961419330), OnlyProperty7 },
        { StringTable.aowo(1961445683), OnlyProperty1 },
        { StringTable.aowo(1961743509), OnlyProperty2 },
        { StringTable.aowo(1961841045), OnlyProperty8 },
        { StringTable.aowo(1961419337), new[] { new dmv(StringTable.aowo(1961426075), StringTable.aowo(1961418790)) } },
        { StringTable.aowo(1961419354), OnlyProperty4 },
        { StringTable.aowo(1961831480), OnlyProperty1 },
        { StringTable.aowo(1961395981), new[] { new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961395981)), Property8 } },
        { StringTable.aowo(1961396649), OnlyProperty2 },
        { StringTable.aowo(1961395995), new[] { new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961419303)), Property8 } },
        { StringTable.aowo(1961396615), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961396615)), new dmv(StringTable.aowo(1961424895), StringTable.aowo(1961424849)), new dmv(StringTable.aowo(1961424686), StringTable.aowo(1961424643)), new dmv(StringTable.aowo(1961424800), StringTable.aowo(1961852501)) } },
        { StringTable.aowo(1961396627), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419315)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961419269)), new dmv(StringTable.aowo(1961424800), StringTable.aowo(1961827940)) } },
        { StringTable.aowo(1961397593), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419286)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961827940)) } },
        { StringTable.aowo(1961396639), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961420263)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961419269)), new dmv(StringTable.aowo(1961424800), StringTable.aowo(1961827940)) } },
        { StringTable.aowo(1961824132), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961419286)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961827940)), Property4, new dmv(StringTable.aowo(1961426132), StringTable.aowo(1961397905)) } },
        { StringTable.aowo(1961396587), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961420284)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961419269)), new dmv(StringTable.aowo(1961424800), StringTable.aowo(1961827940)) } },
        { StringTable.aowo(1961628450), OnlyProperty1 },
        { StringTable.aowo(1961873081), new[] { new dmv(StringTable.aowo(1961846413), StringTable.aowo(1961420245)), new dmv(StringTable.aowo(1961426742), StringTable.aowo(1961827940)), new dmv(StringTable.aowo(1961424800), StringTable.aowo(1961827940)) } },
        { StringTable.aowo(1961743648), OnlyProperty9 },
        { StringTable.aowo(1961396491), new[] { Property2, new dmv(StringTable.aowo(1961425877), StringTable.aowo(1961425839)), new dmv(StringTable.aowo(1961425788), StringTable.aowo(1961841039)), new dmv(StringTable.aowo(1961425799), StringTable.aowo(1961841039)), Property5, Property6, new dmv(StringTable.aowo(1961426404), StringTable.aowo(1961418843)) } },
        { StringTable.aowo(1961420197), OnlyProperty3 },
    }, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Only Default and the public constructor use this; it starts an empty rule list.
    /// </summary>
    private HtmlStyleSheet()
    {
        rules = new ifx();
    }

    public HtmlStyleSheet(dje_z8JR7LR7VQLRPA28938939K7LVA8A_ejd document)
        : this()
    {
        // Walks the nodes in document order; rules are appended in that order, and
        // InsertBySpecificity keeps equal-kind rules in it later.
        foreach (dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd item in document.byij().bzbr().byki())
        {
            string text = item.bzbn();
            // The same tag key appears in DefaultElementProperties mapped to OnlyProperty1.
            if (text == StringTable.aowo(1961831480))
            {
                // Embedded rules are taken only when the node's media attribute passes
                // IsForCurrentMedia.
                if (IsForCurrentMedia(item))
                {
                    foreach (iij item2 in ParseEmbeddedRules(item))
                    {
                        rules.Add(item2);
                    }
                }
            }
            else if (text == StringTable.aowo(1961848878))
            {
                // The link-type test runs first, so the media check and the resource load happen
                // only for nodes that IsStyleSheetLink accepts.
                if (IsStyleSheetLink(item) && IsForCurrentMedia(item))
                {
                    foreach (iij item3 in LoadLinkedRules(item))
                    {
                        rules.Add(item3);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wraps the live rule list instead of copying it, so a collection returned earlier reflects
    /// later additions; a new wrapper is made on every ComputeStyle call.
    /// </summary>
    public ReadOnlyCollection<iij> GetRules()
    {
        return new ReadOnlyCollection<iij>(rules);
    }

    /// <summary>
    /// Returns the column position where the node starts among its parent's children that carry
    /// either cell tag, adding each earlier cell's span attribute (1 when absent, cast to int). For
    /// cells with spans 1 and 2 before the node, the result is 3. Returns -1 when the node is not
    /// among those children.
    /// </summary>
    private static int GetCellIndex(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        int num = 0;
        foreach (dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd item in ((dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd)node.vlp()).bzbr().bykk(new[] { StringTable.aowo(1961824132), StringTable.aowo(1961397593) }))
        {
            if (item == node)
            {
                return num;
            }
            num += (int)item.bzcg(StringTable.aowo(1961420211), 1.0);
        }
        return -1;
    }

    private static dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd FindColumn(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        // The node must sit exactly three levels below a node with the table tag; any missing
        // ancestor or a different tag yields null.
        dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd table = node.vlp()?.vlp()?.vlp() as dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd;
        if (table == null || table.bzbn() != StringTable.aowo(1961396615))
        {
            return null;
        }
        int num = GetCellIndex(node);
        if (num < 0)
        {
            return null;
        }
        // Each child group either lists column children, whose spans are consumed one by one, or
        // counts as a column itself using its own span. The first entry that drives the remaining
        // index below zero owns the cell. With index 3, a group with columns of span 2 and 1
        // leaves 0, and a following column-less group of span 2 gives -2 and is returned.
        foreach (dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd item in table.bzbr().bykj(StringTable.aowo(1961396342)))
        {
            IEnumerable<dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd> enumerable = item.bzbr().bykj(StringTable.aowo(1961395770));
            if (enumerable.Any())
            {
                foreach (dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd item2 in enumerable)
                {
                    // The subtraction happens before the comparison, so a column covering the
                    // exact index is returned once the index goes negative.
                    if ((num -= (int)item2.bzcg(StringTable.aowo(1961420221), 1.0)) < 0)
                    {
                        return item2;
                    }
                }
            }
            else if ((num -= (int)item.bzcg(StringTable.aowo(1961420221), 1.0)) < 0)
            {
                return item;
            }
        }
        // Reached when the cell's index lies beyond all declared columns.
        return null;
    }

    /// <summary>
    /// Lazily yields the properties a cell inherits from its column: first the chosen entries of
    /// the column's own style, then attribute-based fallbacks for the four property families the
    /// style did not set.
    /// </summary>
    private static IEnumerable<dmv> GetColumnProperties(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd column = FindColumn(node);
        if (column == null)
        {
            yield break;
        }
        // Each flag records that the column style already supplies that family, which suppresses
        // the matching attribute fallback below.
        bool firstDefined = false;
        bool secondDefined = false;
        bool thirdDefined = false;
        bool fourthDefined = false;
        dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd columnStyle = column.bzck();
        foreach (KeyValuePair<string, string> entry in columnStyle)
        {
            string key = entry.Key;
            if (key == StringTable.aowo(1961752546))
            {
                firstDefined = true;
            }
            else if (key == StringTable.aowo(1961423186) || key == StringTable.aowo(1961423916) || key == StringTable.aowo(1961423297) || key == StringTable.aowo(1961401303) || key == StringTable.aowo(1961423320) || key == StringTable.aowo(1961423240) || key == StringTable.aowo(1961423200) || key == StringTable.aowo(1961423224) || key == StringTable.aowo(1961423286))
            {
                secondDefined = true;
            }
            else if (key == StringTable.aowo(1961426132))
            {
                thirdDefined = true;
            }
            else if (key == StringTable.aowo(1961426742))
            {
                fourthDefined = true;
            }
            else if (!(key == StringTable.aowo(1961846460) || key == StringTable.aowo(1961423150) || key == StringTable.aowo(1961422920) || key == StringTable.aowo(1961423854) || key == StringTable.aowo(1961423134) || key == StringTable.aowo(1961422904) || key == StringTable.aowo(1961423838) || key == StringTable.aowo(1961423092) || key == StringTable.aowo(1961422870) || key == StringTable.aowo(1961423796) || key == StringTable.aowo(1961423105) || key == StringTable.aowo(1961422883) || key == StringTable.aowo(1961423809) || key == StringTable.aowo(1961423052) || key == StringTable.aowo(1961423017) || key == StringTable.aowo(1961422952) || key == StringTable.aowo(1961422987)))
            {
                continue;
            }
            yield return new dmv(entry.Key, entry.Value, (columnStyle.cdah(entry.Key) & ffw.Important) != 0);
        }
        // The attribute shares the style key name. A value whose last character is not '*' or '%'
        // gets a unit suffix appended, so "50" gains it while "20%" stays unchanged; an empty
        // value is treated as ending with '*' and stays empty.
        if (!firstDefined && column.bzce(StringTable.aowo(1961752546)))
        {
            string value = column.bzcf(StringTable.aowo(1961752546));
            char last = value.Length > 0 ? value[value.Length - 1] : '*';
            if (last != '*' && last != '%')
            {
                value += StringTable.aowo(1961849215);
            }
            yield return new dmv(StringTable.aowo(1961752546), value);
        }
        // The attribute and the property it fills have different names, unlike the first fallback;
        // the third and fourth pairs below work the same way.
        if (!secondDefined && column.bzce(StringTable.aowo(1961418896)))
        {
            yield return new dmv(StringTable.aowo(1961423297), column.bzcf(StringTable.aowo(1961418896)));
        }
        if (!thirdDefined && column.bzce(StringTable.aowo(1961418850)))
        {
            yield return new dmv(StringTable.aowo(1961426132), column.bzcf(StringTable.aowo(1961418850)));
        }
        if (!fourthDefined && column.bzce(StringTable.aowo(1961418862)))
        {
            yield return new dmv(StringTable.aowo(1961426742), column.bzcf(StringTable.aowo(1961418862)));
        }
    }

    /// <summary>
    /// Builds the node's style in three stages: defaults or a cached base, then column properties
    /// for cells, then inline and matched rules in list order, so later entries are applied after
    /// earlier ones.
    /// </summary>
    public dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd ComputeStyle(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        List<KeyValuePair<NodeFilter, glf>> list = new List<KeyValuePair<NodeFilter, glf>>();
        // The inline style text is parsed into a rule and placed first under Selector.jtw, so
        // matched rules are sorted around it by selector kind.
        if (!string.IsNullOrEmpty(node.bzby()))
        {
            list.Add(new KeyValuePair<NodeFilter, glf>(Selector.jtw, new glf(Selector.jtw, new ExpressionParser(new ExpressionText(node.bzby())).xsr())));
        }
        CollectMatchingRules(node, GetRules(), list);
        dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd result;
        // A cached style for the same parent and tag skips the defaults and column stages
        // entirely; only the rule stage runs on top of cdai's result.
        if (styleCache.TryGetValue(Tuple.Create<NodeItem, string>(node.vlp(), node.bzbn()), out result))
        {
            result = result.cdai(node);
        }
        else
        {
            result = new dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd(node);
            // Defaults are flagged as such through isDefault: true, which ApplyProperty turns into
            // ffw.Default.
            if (!SkipsDefaults(node) && DefaultElementProperties.TryGetValue(node.bzbn(), out dmv[] value))
            {
                dmv[] array = value;
                foreach (dmv dmv in array)
                {
                    ApplyProperty(dmv, result, isDefault: true);
                }
            }
            // The two tag names here are the ones GetCellIndex counts, so only cell nodes take the
            // column lookup.
            if (node.bzbn() == StringTable.aowo(1961397593) || node.bzbn() == StringTable.aowo(1961824132))
            {
                foreach (dmv item in GetColumnProperties(node))
                {
                    ApplyProperty(item, result, isDefault: false);
                }
            }
        }
        foreach (KeyValuePair<NodeFilter, glf> item2 in list)
        {
            foreach (dmv item3 in item2.Value.bdrm())
            {
                ApplyProperty(item3, result, isDefault: false);
            }
        }
        return result;
    }

    /// <summary>
    /// Appends to matchedRules every plain rule whose selector matches the node, ordered by
    /// InsertBySpecificity. Group rules are entered recursively when their text starts with a fixed
    /// prefix and names the node's media after position 0; other rule kinds are ignored, and a
    /// group is skipped entirely when the node has no media value.
    /// </summary>
    private static void CollectMatchingRules(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node, IEnumerable<iij> rules, List<KeyValuePair<NodeFilter, glf>> matchedRules)
    {
        foreach (iij rule in rules)
        {
            switch (rule.__n8bef9c3b1cfa303080e59197())
            {
                case dyq.Rule:
                    // The match call also returns the selector that matched, which supplies the
                    // sort key.
                    if (rule.bqru().__n90d14903b139d6583c09ced3(node, out NodeFilter filter))
                    {
                        InsertBySpecificity(filter, (glf)rule, matchedRules);
                    }
                    break;
                case dyq.Group:
                    if (!string.IsNullOrEmpty(node.bzbp().byie()))
                    {
                        string text = rule.bqru().ToString();
                        if (text.StartsWith(StringTable.aowo(1961420168), StringComparison.OrdinalIgnoreCase) && text.IndexOf(node.bzbp().byie(), StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            CollectMatchingRules(node, ((dvq)rule).aokv(), matchedRules);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Inserts before the first entry whose selector kind compares greater, keeping the list
    /// ascending by kind with ties in arrival order. For kinds [1, 2, 2, 3], a new rule of kind 2
    /// lands before the 3, at index 3.
    /// </summary>
    private static void InsertBySpecificity(NodeFilter selector, glf rule, List<KeyValuePair<NodeFilter, glf>> matchedRules)
    {
        KeyValuePair<NodeFilter, glf> item = new KeyValuePair<NodeFilter, glf>(selector, rule);
        for (int i = 0; i < matchedRules.Count; i++)
        {
            SelectorKind kind = selector.__n3b49e369a02a1b46ad2321df();
            if (kind.CompareTo(matchedRules[i].Key.__n3b49e369a02a1b46ad2321df()) < 0)
            {
                matchedRules.Insert(i, item);
                return;
            }
        }
        matchedRules.Add(item);
    }

    /// <summary>
    /// Only one tag can skip its defaults: it does so when its resource attribute (the same one
    /// LoadLinkedRules reads) is missing or empty; every other tag always takes its defaults.
    /// </summary>
    private static bool SkipsDefaults(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        if (node.bzbn() == StringTable.aowo(1961743832))
            return string.IsNullOrEmpty(node.bzcg(StringTable.aowo(1961850694), string.Empty));
        return false;
    }

    /// <summary>
    /// A missing or empty media attribute, or one equal to a fixed catch-all value ignoring case,
    /// passes; any other value must equal the node's media name exactly, ignoring case.
    /// </summary>
    private static bool IsForCurrentMedia(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        string text = node.bzcg(StringTable.aowo(1961882126), (string)null);
        if (!string.IsNullOrEmpty(text) && !text.Equals(StringTable.aowo(1961424105), StringComparison.OrdinalIgnoreCase))
        {
            return text.Equals(node.bzbp().byie(), StringComparison.OrdinalIgnoreCase);
        }
        return true;
    }

    /// <summary>
    /// The first attribute decides when present, even if empty; only when it is absent does the
    /// second attribute's ending decide. Neither present means not a style sheet link.
    /// </summary>
    private static bool IsStyleSheetLink(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        string text = node.bzcg(StringTable.aowo(1961420181), (string)null);
        if (text != null)
        {
            return string.Equals(text, StringTable.aowo(1961420131), StringComparison.OrdinalIgnoreCase);
        }
        text = node.bzcg(StringTable.aowo(1961628212), (string)null);
        if (text != null)
        {
            return text.EndsWith(StringTable.aowo(1961420144), StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }

    /// <summary>
    /// Reads the text of the node's first child, which is cast to gtk, trims it, and strips a
    /// 4-character leading marker and a 3-character trailing one when present. For a 20-character
    /// text with both markers, Substring(4, 13) is taken. Empty text before or after stripping
    /// returns EmptyRules.
    /// </summary>
    private static IList<iij> ParseEmbeddedRules(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        if (node.bzbr().Count == 0)
        {
            return EmptyRules;
        }
        string text = ((gtk)node.bzbr()[0]).bfrr().Trim();
        int num = 0;
        int num2 = text.Length;
        if (text.StartsWith(StringTable.aowo(1961824035), StringComparison.Ordinal))
        {
            num = 4;
            num2 -= 4;
        }
        if (text.EndsWith(StringTable.aowo(1961824085), StringComparison.Ordinal))
        {
            num2 -= 3;
        }
        // The substring is taken only when a marker was found, keeping the untouched text
        // otherwise.
        if (num > 0 || num2 < text.Length)
        {
            text = text.Substring(num, num2);
        }
        if (text.Length == 0)
        {
            return EmptyRules;
        }
        return new ExpressionParser(new ExpressionText(text)).xss();
    }

    /// <summary>
    /// Loads the linked resource through the document's provider using the node's resource
    /// attribute; a null stream or any exception during loading or parsing gives an empty rule list
    /// instead of failing the constructor.
    /// </summary>
    private static IList<iij> LoadLinkedRules(dje_zATMBZZ9V8HCUETY6C4UARBDHQTRA_ejd node)
    {
        string n = node.bzcg(StringTable.aowo(1961850694), (string)null);
        try
        {
            MemoryStream memoryStream = node.bzbp().byid().__nbf2571d8fe6a14cc489d41bd(n, StringTable.aowo(1961420158));
            if (memoryStream == null)
            {
                return EmptyRules;
            }
            using (ieh reader = new ieh(memoryStream, Encoding.UTF8, false))
            {
                return new ExpressionParser(reader).xss();
            }
        }
        catch
        {
            return EmptyRules;
        }
    }

    /// <summary>
    /// Turns a property's important flag and the isDefault argument into ffw flags, then sends the
    /// value to a dedicated handler chosen by the property name. Names are compared ordinally and
    /// case-sensitively, and only the first matching branch runs.
    /// </summary>
    public static void ApplyProperty(dmv property, dje_zU46L6N6RBTRLSZDJ8JY25YDM4J37KQ8683_ejd rule, bool isDefault)
    {
        ffw none = ffw.None;
        if (property.alzl())
        {
            none |= ffw.Important;
        }
        if (isDefault)
        {
            none |= ffw.Default;
        }
        string name = property.alzj();
        if (name == StringTable.aowo(1961424119))
        {
            cif.afee(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424022))
        {
            gdf.bcbx(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961423880))
        {
            eff.aqux(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424875))
        {
            eff.aqva(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424753))
        {
            eff.aqvb(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424731))
        {
            eff.aquz(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424668))
        {
            eff.aquy(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424800))
        {
            eff.aqvc(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424823))
        {
            eff.aqvd(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424711))
        {
            eff.aqve(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424649))
        {
            eff.aqvf(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424621))
        {
            eff.aqvg(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424418))
        {
            atr.uqw(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961751829))
        {
            atr.uqx(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425358))
        {
            zx.pnh(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425316))
        {
            zx.pni(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961847276))
        {
            aki.rwo(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961424941))
        {
            bjv.ypl(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425877))
        {
            bjv.ypm(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425850))
        {
            fhf.awje(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425630))
        {
            gsd.bfjn(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961425409))
        {
            auz.vbj(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961846322))
        {
            ekq.arwa(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961876866))
        {
            cjd.afjq(property.alzk(), rule, none);
        }
        else if (name == StringTable.aowo(1961720879))
        {
            hrf.bmrc(property.alzk(), rule, none);
        }
        else
        {
            string value = property.alzk();
            if (value == StringTable.aowo(1961827940))
            {
                rule.cczx(name, none);
            }
            else if (value == StringTable.aowo(1961397921))
            {
                rule.cczw(name, none);
            }
            else
            {
                rule.cczu(name, property.alzk(), none);
            }
        }
    }

    /// <summary>
    /// File.Create truncates an existing file, so no bytes from the old file remain after the new
    /// content.
    /// </summary>
    public void Save(string filePath, fwb fileProvider)
    {
        using (FileStream stream = File.Create(filePath))
        {
            Save(stream, fileProvider);
        }
    }

    /// <summary>
    /// Disposing the StreamWriter also closes the caller's stream, and Encoding.UTF8 writes a byte
    /// order mark at the start.
    /// </summary>
    public void Save(Stream stream, fwb fileProvider)
    {
        using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
        {
            new akg(writer, fileProvider).rwf(rules);
        }
    }

    /// <summary>
    /// Replaces the tag's default list with one where each existing property sharing a name with a
    /// new one is dropped and the new ones appended. [A=1, B=2] with [B=3, C=4] becomes [A=1, B=3,
    /// C=4]. The indexer read throws KeyNotFoundException for a tag not already in the table, and
    /// as the table is static the change affects every instance, Default included.
    /// </summary>
    public void SetDefaultProperties(string node, dmv[] properties)
    {
        dmv[] properties2 = properties;
        DefaultElementProperties[node] = DefaultElementProperties[node].Where((dmv property) => properties2.All((dmv newProperty) => !(property.alzj() == newProperty.alzj()))).Concat(properties2)
            .ToArray();
    }
}
