/*
 * Collects the CSS rules of an HTML document and computes the style of each element from them. The
 * constructor parses the rules of style elements and stylesheet links in the head once. ReadStyle
 * then builds one element's style from several layers: its tag's built-in defaults, any style
 * inherited from a table column, and the matching rules and inline style attribute sorted by
 * specificity. Every property passes through ReadProperty, which expands shorthands and flags
 * values as important or default. The collected rules can be written back out as CSS with Save.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GemBox.Collections;
using GemBox.Html.Internal;
using GemBox.Html.Selectors;

namespace GemBox.Html.Style
{
  internal sealed class StyleContext
  {
    #region Static Fields

    /// <summary>
    /// Shared empty result for style or link elements that yield no rules. It is a fixed-size
    /// array, so callers may only read it.
    /// </summary>
    static readonly CssRuleBase[] nullArray = new CssRuleBase[0];
    /// <summary>
    /// Context with no rules, built by the private constructor. Elements styled through it get only
    /// tag defaults, column styles and their inline style.
    /// </summary>
    public static readonly StyleContext Default = new StyleContext();

    #endregion

    #region Instance Fields

    /// <summary>
    /// Rules in the order their style and link elements appear in the head. This order breaks ties
    /// between rules of equal specificity in AddRule.
    /// </summary>
    private readonly CssRuleBaseCollection rules;

    #endregion

    #region Properties

    public ReadOnlyCollection<CssRuleBase> Rules
    {
      // A new read-only wrapper over the live collection is made on each call; it is a view, not a
      // copy.
      get { return new ReadOnlyCollection<CssRuleBase>(rules); }
    }

    #endregion

    #region Constructors

    private StyleContext()
    {
      rules = new CssRuleBaseCollection();
    }

    public StyleContext(HtmlDocument document)
      : this()
    {
      // Only direct element children of the head are scanned, so style and link elements placed in
      // the body contribute no rules.
      foreach (var child in document.Head.Nodes.GetElements())
      {
        switch (child.TagName)
        {
          case "style":
            // A style block is parsed only when its media attribute is absent, empty, all, or the
            // document's style media type.
            if (IsMediaTypeSupported(child))
              foreach (var item in GetStyleRules(child))
                rules.Add(item);
            break;

          case "link":
            // A link counts only if it points to a CSS stylesheet and its media matches. A failed
            // load adds nothing because GetLinkRules then returns an empty list.
            if (IsCssLink(child) && IsMediaTypeSupported(child))
              foreach (var item in GetLinkRules(child))
                rules.Add(item);
            break;
        }
      }
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Returns the grid column where the cell starts by summing the colspans of the th and td
    /// siblings before it. For example, siblings with colspan 2 and 1 put the third cell at index
    /// 3. Returns -1 if the cell is not among its parent's th and td elements.
    /// </summary>
    private static int GetColumnIndex(HtmlElement cell)
    {
      int index = 0;

      foreach (var element in ((HtmlElement)cell.Parent).Nodes.GetElementsByTags("th", "td"))
      {
        if (element == cell)
          return index;
        // A missing colspan counts as one column.
        index += (int)element.GetAttributeOrDefault("colspan", 1d);
      }

      return -1;
    }

    /// <summary>
    /// Finds the col or colgroup that covers the cell's starting column, or returns null.
    /// </summary>
    private static HtmlElement GetColElement(HtmlElement cell)
    {
      // The table is expected three levels up, as in table > tbody > tr > td. A row placed
      // directly inside the table yields null here, so its cells get no column style.
      var table = (cell.Parent?.Parent?.Parent as HtmlElement);
      if (table == null || table.TagName != "table")
        return null;

      int index = GetColumnIndex(cell);
      if (index < 0)
        return null;
      
      // Walks the colgroups in order, subtracting each span from the index until it goes negative;
      // the element whose span made it negative covers the column. Example: index 3 with cols of
      // span 2, 1 and 3 gives 1, then 0, then -3, so the third col is returned.
      foreach (var colgroup in table.Nodes.GetElementsByTag("colgroup"))
      {
        var cols = colgroup.Nodes.GetElementsByTag("col");
        if (cols.Any())
        {
          foreach (var col in cols)
          {
            index -= (int)col.GetAttributeOrDefault("span", 1d);
            if (index < 0)
              return col;
          }
        }
        else
        {
          // A colgroup without col children stands for its own span of columns, 1 if unset.
          index -= (int)colgroup.GetAttributeOrDefault("span", 1d);
          if (index < 0)
            return colgroup;
        }
      }

      // The index lies beyond all declared columns.
      return null;
    }

    /// <summary>
    /// Yields the style properties a td or th takes from its column. First comes an allowed subset
    /// of the col's own style, then the width, bgcolor, align and valign attributes for any
    /// property the style did not set.
    /// </summary>
    private static IEnumerable<CssProperty> GetTableColumnStyle(HtmlElement cell)
    {
      var col = GetColElement(cell);
      if (col == null)
        yield break;

      // These flags stop an attribute from being emitted when the col's style already sets the
      // matching property.
      var widthFound = false;
      var bgColorFound = false;
      var alignFound = false;
      var vAlignFound = false;

      var style = col.GetStyle();
      foreach (var item in style)
      {
        switch (item.Key)
        {
          case "width":
            widthFound = true;
            break;
          case "background-attachment":
          case "background-blend-mode":
          case "background-color":
          case "background-image":
          case "background-position":
          case "background-repeat":
          case "background-clip":
          case "background-origin":
          case "background-size":
            // Any background longhand counts, so, for example, a background-image in the style
            // suppresses the bgcolor attribute.
            bgColorFound = true;
            break;
          case "text-align":
            alignFound = true;
            break;
          case "vertical-align":
            vAlignFound = true;
            break;
          case "border-bottom-color":
          case "border-bottom-left-radius":
          case "border-bottom-right-radius":
          case "border-bottom-style":
          case "border-bottom-width":
          case "border-top-color":
          case "border-top-left-radius":
          case "border-top-right-radius":
          case "border-top-style":
          case "border-top-width":
          case "border-left-color":
          case "border-left-style":
          case "border-left-width":
          case "border-right-color":
          case "border-right-style":
          case "border-right-width":
          // Border longhands and visibility are passed through without setting a flag, since no
          // attribute competes with them.
          case "visibility":
            break;
          default:
            // Properties outside this list are not carried from the column to its cells.
            continue;
        }
        // The important flag is copied from the col's style so ReadProperty marks it important on
        // the cell too.
        yield return new CssProperty(item.Key, item.Value, (style.GetOptions(item.Key) & StyleValueOptions.Important) != 0);
      }

      if (!widthFound && col.HasAttribute("width"))
      {
        string width = col.GetAttribute("width");
        // The last character decides the unit: a value like 120 becomes 120px, while 30% or 2* is
        // left as is. An empty attribute is treated like * and stays empty.
        var firstChar = width.Length > 0 ? width[width.Length - 1] : '*';
        if (firstChar != '*' && firstChar != '%')
          width += "px";
        yield return new CssProperty("width", width);
      }

      if (!bgColorFound && col.HasAttribute("bgcolor"))
        yield return new CssProperty("background-color", col.GetAttribute("bgcolor"));

      if (!alignFound && col.HasAttribute("align"))
        yield return new CssProperty("text-align", col.GetAttribute("align"));

      if (!vAlignFound && col.HasAttribute("valign"))
        yield return new CssProperty("vertical-align", col.GetAttribute("valign"));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Keyed by parent node and tag name; a hit lets ReadStyle clone a base style instead of
    /// reading the tag defaults again.
    /// </summary>
    readonly Dictionary<Tuple<HtmlNode, string>, HtmlElementStyle> cachedDefaultStyles = new Dictionary<Tuple<HtmlNode, string>, HtmlElementStyle>();

    /// <summary>
    /// Builds an element's computed style. The base is either a cached style cloned for this
    /// element, or a fresh one holding the tag defaults (flagged as default) and, for cells, the
    /// column style. The inline style and every matching rule are then read on top in ascending
    /// specificity, so higher-specificity rules are read last.
    /// </summary>
    public HtmlElementStyle ReadStyle(HtmlElement element)
    {
      var items = new List<KeyValuePair<ICssSelector, CssRule>>();

      // The inline style attribute becomes a pseudo-rule with the inline selector and is added
      // first. AddRule later inserts stylesheet rules of lower specificity ahead of it and places
      // the rest after it.
      if (!string.IsNullOrEmpty(element.Style))
        items.Add(new KeyValuePair<ICssSelector, CssRule>(CssSimpleSelector.InlineSelector, new CssRule(CssSimpleSelector.InlineSelector, new CssFormatReader(new StringCharReader(element.Style)).ReadProperties())));

      MatchRules(element, this.Rules, items);

      HtmlElementStyle style;
      // On a hit, the defaults and column style below are not read again; the cloned style is
      // bound to this element.
      if (cachedDefaultStyles.TryGetValue(Tuple.Create(element.Parent, element.TagName), out style))
      {
        style = style.Clone(element);
      }
      else
      {
        style = new HtmlElementStyle(element);

        CssProperty[] defaults;
        // Anchors without an href skip the a defaults, such as the link color and underline. The
        // defaults table is looked up case-insensitively.
        if (!IsEmptyAnchor(element) && StyleContext.defaults.TryGetValue(element.TagName, out defaults))
          foreach (var property in defaults)
            ReadProperty(property, style, true);

        // Column properties are read after the tag defaults and without the default flag.
        if (element.TagName == "td" || element.TagName == "th")
          foreach (var property in GetTableColumnStyle(element))
            ReadProperty(property, style, false);
      }

      // Items are in ascending specificity, with equal ones in arrival order. So the last matching
      // rule of the highest specificity is read last.
      foreach (var item in items)
        foreach (var property in item.Value.Properties)
          ReadProperty(property, style, false);

      return style;
    }

    private void MatchRules(HtmlElement element, IEnumerable<CssRuleBase> source, List<KeyValuePair<ICssSelector, CssRule>> items)
    {
      ICssSelector itemSelector;

      foreach (var item in source)
      {
        switch (item.RuleType)
        {
          case CssRuleType.Rule:
            // Match returns the selector that actually matched, and AddRule orders the rule by
            // that selector's specificity.
            if (item.Selector.Match(element, out itemSelector))
              AddRule(itemSelector, (CssRule)item, items);
            break;

          case CssRuleType.Group:
            // Without a document media type every group is skipped, so @media rules never apply.
            if (!string.IsNullOrEmpty(element.Document.StyleMediaType))
            {
              var mediaFeature = item.Selector.ToString();
              // The group's text must start with @media and contain the media type after its
              // start. For example, with media type print, @media print matches because print is
              // found at index 7. This is a substring search, so media queries are not parsed.
              if (mediaFeature.StartsWith("@media", StringComparison.OrdinalIgnoreCase) &&
                mediaFeature.IndexOf(element.Document.StyleMediaType, StringComparison.OrdinalIgnoreCase) > 0)
              {
                MatchRules(element, ((CssRuleGroup)item).Rules, items);
              }
            }
            break;
        }
      }
    }

    /// <summary>
    /// Inserts the rule before the first item of strictly higher specificity, keeping the list
    /// sorted ascending and stable: equal specificities stay in the order they arrived. Example:
    /// with specificities 1, 10, 10, a new 10 goes to the end and a new 5 goes to index 1.
    /// </summary>
    private static void AddRule(ICssSelector selector, CssRule rule, List<KeyValuePair<ICssSelector, CssRule>> items)
    {
      var item = new KeyValuePair<ICssSelector, CssRule>(selector, rule);

      for (int i = 0; i < items.Count; i++)
      {
        if (selector.Specificity.CompareTo(items[i].Key.Specificity) < 0)
        {
          items.Insert(i, item);
          return;
        }
      }
      items.Add(item);
    }

    private static bool IsEmptyAnchor(HtmlElement element)
    {
      // True for an a element whose href is missing or empty.
      return element.TagName == "a" &&
        string.IsNullOrEmpty(element.GetAttributeOrDefault("href", string.Empty));
    }

    private static bool IsMediaTypeSupported(HtmlElement element)
    {
      // Each comparison is a whole-string, case-insensitive match, so a list such as screen, print
      // is not split into its parts.
      var media = element.GetAttributeOrDefault("media", null);
      return
        string.IsNullOrEmpty(media) ||
        media.Equals("all", StringComparison.OrdinalIgnoreCase) ||
        media.Equals(element.Document.StyleMediaType, StringComparison.OrdinalIgnoreCase);
    }

    private static bool IsCssLink(HtmlElement element)
    {
      // When rel is present it alone decides, and it must equal stylesheet apart from case, so
      // rel="alternate stylesheet" is rejected. Only when rel is absent does a type ending in css,
      // such as text/css, qualify.
      var rel = element.GetAttributeOrDefault("rel", null);
      if (rel != null)
        return string.Equals(rel, "stylesheet", StringComparison.OrdinalIgnoreCase);

      var type = element.GetAttributeOrDefault("type", null);
      return type != null && type.EndsWith("css", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Parses the CSS text of a style element. Only the first child node is read, and it is cast to
    /// HtmlText. HTML comment markers around the text are stripped after trimming.
    /// </summary>
    private static IList<CssRuleBase> GetStyleRules(HtmlElement element)
    {
      if (element.Nodes.Count == 0)
        return nullArray;

      string styleText = ((HtmlText)element.Nodes[0]).Text.Trim();

      int start = 0;
      int length = styleText.Length;

      // Example: "<!-- p{} -->" has length 12. Start 4 and length 12 - 4 - 3 = 5 leave " p{} ".
      if (styleText.StartsWith("<!--"))
      {
        start = 4;
        length -= 4;
      }

      if (styleText.EndsWith("-->"))
        length -= 3;

      if ((start > 0) || (length < styleText.Length))
        styleText = styleText.Substring(start, length);

      // If nothing is left after stripping, as for a block holding only <!---->, there are no
      // rules.
      if (styleText.Length == 0)
        return nullArray;

      return new CssFormatReader(new StringCharReader(styleText)).ReadRules();
    }

    /// <summary>
    /// Loads and parses an external stylesheet through the document's resource resolver, asking for
    /// the StyleSheet kind. A missing stream or any exception, including a parse error, yields no
    /// rules, so a broken link is silently ignored.
    /// </summary>
    private static IList<CssRuleBase> GetLinkRules(HtmlElement element)
    {
      string href = element.GetAttributeOrDefault("href", null);

      try
      {
        // href is null here when the attribute is absent; the resolver receives it as is.
        var stream = element.Document.ResourceResolver.Read(href, "StyleSheet");
        if (stream == null)
          return nullArray;

        // The stream is decoded as UTF-8, and the reader is disposed once the rules have been
        // read.
        using (var reader = new StreamCharReader(stream, System.Text.Encoding.UTF8, false))
          return new CssFormatReader(reader).ReadRules();
      }
      catch (Exception)
      {
        return nullArray;
      }
    }

    /// <summary>
    /// Reads one declaration into the style. The shorthands listed here are handed to their
    /// utilities with the same options. Any other name is stored directly, except that the exact
    /// values inherit and initial become inherited and initial markers. Names and keywords are
    /// matched case-sensitively.
    /// </summary>
    public static void ReadProperty(CssProperty property, HtmlElementStyle style, bool isDefaultProperty)
    {
      // Important and Default are independent flags, so a default property can also be important.
      StyleValueOptions options = StyleValueOptions.None;

      if (property.Important)
        options |= StyleValueOptions.Important;

      if (isDefaultProperty)
        options |= StyleValueOptions.Default;

      switch (property.Name)
      {
        case "animation": AnimationStyleUtility.ReadAnimation(property.Value, style, options); break;
        case "background": BackgroundStyleUtility.ReadBackground(property.Value, style, options); break;
        case "border": BorderStyleUtility.ReadBorder(property.Value, style, options); break;
        case "border-bottom": BorderStyleUtility.ReadBorderBottom(property.Value, style, options); break;
        case "border-left": BorderStyleUtility.ReadBorderLeft(property.Value, style, options); break;
        case "border-right": BorderStyleUtility.ReadBorderRight(property.Value, style, options); break;
        case "border-top": BorderStyleUtility.ReadBorderTop(property.Value, style, options); break;
        case "border-color": BorderStyleUtility.ReadBorderColor(property.Value, style, options); break;
        case "border-image": BorderStyleUtility.ReadBorderImage(property.Value, style, options); break;
        case "border-radius": BorderStyleUtility.ReadBorderRadius(property.Value, style, options); break;
        case "border-style": BorderStyleUtility.ReadBorderStyle(property.Value, style, options); break;
        case "border-width": BorderStyleUtility.ReadBorderWidth(property.Value, style, options); break;
        case "column-rule": ColumnStyleUtility.ReadColumnRule(property.Value, style, options); break;
        case "columns": ColumnStyleUtility.ReadColumns(property.Value, style, options); break;
        case "flex": FlexStyleUtility.ReadFlex(property.Value, style, options); break;
        case "flex-flow": FlexStyleUtility.ReadFlexFlow(property.Value, style, options); break;
        case "font": FontStyleUtility.ReadFont(property.Value, style, options); break;
        case "list-style": ListStyleUtility.ReadListStyle(property.Value, style, options); break;
        case "margin": MarginStyleUtility.ReadMargin(property.Value, style, options); break;
        case "outline": OutlineStyleUtility.ReadOutline(property.Value, style, options); break;
        case "padding": PaddingStyleUtility.ReadPadding(property.Value, style, options); break;
        case "text-decoration": TextDecorationStyleUtility.ReadTextDecoration(property.Value, style, options); break;
        case "transition": TransitionStyleUtility.ReadTransition(property.Value, style, options); break;
        case "size": SizeStyleUtility.ReadSize(property.Value, style, options); break;

        default:
          switch (property.Value)
          {
            case "inherit": style.SetInheritedValue(property.Name, options); break;
            case "initial": style.SetInitialValue(property.Name, options); break;
            default: style.SetValue(property.Name, property.Value, options); break;
          }
          break;
      }
    }

    #endregion

    #region Save Methods

    /// <summary>
    /// Creates or overwrites the file at path and writes the rules to it as CSS.
    /// </summary>
    public void Save(string path, WriteOptions options)
    {
      using (var stream = File.Create(path))
        Save(stream, options);
    }

    public void Save(Stream stream, WriteOptions options)
    {
      // Disposing the writer also closes the given stream, so callers cannot keep using it after
      // Save.
      using (var writer = new StreamWriter(stream, System.Text.Encoding.UTF8))
        new CssFormatWriter(writer, options).WriteRules(this.rules);
    }

    #endregion

    #region default values

    /// <summary>
    /// These shared properties must stay above the defaults dictionary. Static fields are
    /// initialized in text order, so moving them below it would put nulls into its arrays.
    /// </summary>
    static readonly CssProperty DisplayNone = new CssProperty("display", "none");
    static readonly CssProperty DisplayBlock = new CssProperty("display", "block");
    static readonly CssProperty FontStyleItalic = new CssProperty("font-style", "italic");
    static readonly CssProperty FontWeightBold = new CssProperty("font-weight", "bold");
    static readonly CssProperty MarginLeftZero = new CssProperty("margin-left", "0");
    static readonly CssProperty MarginRightZero = new CssProperty("margin-right", "0");
    static readonly CssProperty FontMonospace = new CssProperty("font-family", "monospace");
    static readonly CssProperty FontSizeSmaller = new CssProperty("font-size", "smaller");
    static readonly CssProperty TextUnderline = new CssProperty("text-decoration", "underline");
    static readonly CssProperty TextStrikethrough = new CssProperty("text-decoration", "line-through");

    /// <summary>
    /// These arrays are shared by several tags, so they must not be changed.
    /// </summary>
    static readonly CssProperty[] FontSizeSmallerCollection = { FontSizeSmaller };
    static readonly CssProperty[] DisplayNoneCollection = { DisplayNone };
    static readonly CssProperty[] DisplayBlockCollection = { DisplayBlock };
    static readonly CssProperty[] FontStyleItalicCollection = { FontStyleItalic };
    static readonly CssProperty[] FontMonospaceCollection = { FontMonospace };
    static readonly CssProperty[] FontWeightBoldCollection = { FontWeightBold };
    static readonly CssProperty[] TextUnderlineCollection = { TextUnderline };
    /// <summary>
    /// Also used for figure.
    /// </summary>
    static readonly CssProperty[] BlockQuoteCollection = {
      // https://www.w3.org/TR/CSS2/sample.html
      DisplayBlock,
      new CssProperty("margin-top", "1em"),
      new CssProperty("margin-bottom", "1em"),
      new CssProperty("margin-left", "40px"),
      new CssProperty("margin-right", "40px")
    };
    static readonly CssProperty[] TextLineThroughCollection = { new CssProperty("text-decoration", "line-through") };
    static readonly CssProperty[] DisplayInlineCollection = { new CssProperty("display", "inline") };

    /// <summary>
    /// Built-in styles per tag name, read as default properties by ReadStyle. The key comparer
    /// ignores case, so the Samp entry also serves samp. Shorthands in these arrays, such as margin
    /// and border, are expanded by ReadProperty like any other property.
    /// </summary>
    private static readonly GemBox.Collections.ReadOnlyDictionary<string, CssProperty[]> defaults =
      new GemBox.Collections.ReadOnlyDictionary<string, CssProperty[]>(
        new Dictionary<string, CssProperty[]>(StringComparer.OrdinalIgnoreCase)
        {
          { "a", new CssProperty[]
            {
              new CssProperty("color", "#0000EE"),
              TextUnderline
            }
          },
          { "address", new CssProperty[]
            {
              DisplayBlock,
              FontStyleItalic
            }
          },
          { "area", DisplayNoneCollection },
          { "article", DisplayBlockCollection },
          { "aside", DisplayBlockCollection },
          { "b", FontWeightBoldCollection },
          { "bdo", new CssProperty[] {
            // https://www.w3.org/TR/CSS2/sample.html
            new CssProperty("unicode-bidi", "bidi-override") }
          },
          { "blockquote", BlockQuoteCollection },
          { "body", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin", "8px")
            }
          },
          { "caption", new CssProperty[] {
            new CssProperty("display", "table-caption"),
            new CssProperty("text-align", "center")
          } },
          { "center", new CssProperty[] { new CssProperty("text-align", "center") } },
          { "cite", FontStyleItalicCollection },
          { "code", FontMonospaceCollection },
          { "col", new CssProperty[] { new CssProperty("display", "table-column") } },
          { "colgroup", new CssProperty[] { new CssProperty("display", "table-column-group") } },
          { "datalist", DisplayNoneCollection },
          { "dd", new CssProperty[] {
            // https://www.w3.org/TR/CSS2/sample.html
            DisplayBlock,
            new CssProperty("margin-left", "40px")
          } },
          { "del", TextLineThroughCollection },
          { "details", DisplayBlockCollection },
          { "dfn", FontStyleItalicCollection },
          { "div", DisplayBlockCollection },
          { "dl", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero
            }
          },
          { "dt", DisplayBlockCollection },
          { "em", FontStyleItalicCollection },
          { "fieldset", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-left", "2px"),
              new CssProperty("margin-right", "2px"),
              new CssProperty("padding-top", "0.35em"),
              new CssProperty("padding-bottom", "0.625em"),
              new CssProperty("padding-left", "0.75em"),
              new CssProperty("padding-right", "0.75em"),
              new CssProperty("border", "2px groove")
            }
          },
          { "figcaption", DisplayBlockCollection },
          { "figure", BlockQuoteCollection },
          { "footer", DisplayBlockCollection },
          { "form", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-top", "0em")
            }
          },
          { "h1", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("font-size", "2em"),
              new CssProperty("margin-top", "0.67em"),
              new CssProperty("margin-bottom", "0.67em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "h2", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("font-size", "1.5em"),
              new CssProperty("margin-top", "0.83em"),
              new CssProperty("margin-bottom", "0.83em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "h3", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("font-size", "1.17em"),
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "h4", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-top", "1.33em"),
              new CssProperty("margin-bottom", "1.33em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "h5", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("font-size", "0.83em"),
              new CssProperty("margin-top", "1.67em"),
              new CssProperty("margin-bottom", "1.67em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "h6", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("font-size", "0.67em"),
              new CssProperty("margin-top", "2.33em"),
              new CssProperty("margin-bottom", "2.33em"),
              MarginLeftZero,
              MarginRightZero,
              FontWeightBold
            }
          },
          { "head", DisplayNoneCollection },
          { "header", DisplayBlockCollection },
          { "hr", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-top", "0.5em"),
              new CssProperty("margin-bottom", "0.5em"),
              new CssProperty("margin-left", "auto"),
              new CssProperty("margin-right", "auto"),
              new CssProperty("border-style", "inset"),
              new CssProperty("border-width", "1px")
            }
          },
          { "html", DisplayBlockCollection },
          { "i", FontStyleItalicCollection },
          { "iframe", DisplayBlockCollection },
          { "img", new CssProperty[] { new CssProperty("display", "inline-block") } },
          { "ins", TextUnderlineCollection },
          { "kbd", FontMonospaceCollection },
          { "label", new CssProperty[] { new CssProperty("cursor", "default") } },
          { "legend",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("padding-left", "2px"),
              new CssProperty("padding-right", "2px"),
              new CssProperty("border", "none")
            }
          },
          { "li", new CssProperty[] { new CssProperty("display", "list-item") } },
          { "link", DisplayNoneCollection },
          { "map", DisplayInlineCollection },
          { "mark",  new CssProperty[]
            {
              new CssProperty("background-color", "yellow"),
              new CssProperty("color", "black")
            }
          },
          { "menu",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("list-style-type", "disc"),
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero,
              new CssProperty("padding-left", "40px")
            }
          },
          { "nav", DisplayBlockCollection },
          { "ol",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("list-style-type", "decimal"),
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero,
              new CssProperty("padding-left", "40px")
            }
          },
          { "output", DisplayInlineCollection },
          { "p",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero
            }
          },
          { "param", DisplayNoneCollection },
          { "pre",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              FontMonospace,
              new CssProperty("white-space", "pre"),
              new CssProperty("margin", "1em 0")
            }
          },
          { "q", DisplayInlineCollection },
          { "rt", new CssProperty[] { new CssProperty("line-height", "normal") } },
          { "s", TextLineThroughCollection },
          { "Samp", FontMonospaceCollection },
          { "script", DisplayNoneCollection },
          { "section", DisplayBlockCollection },
          { "small", FontSizeSmallerCollection },
          { "strike", new CssProperty[] { new CssProperty("text-decoration-line", "line-through") } },
          { "strong", FontWeightBoldCollection },
          { "style", DisplayNoneCollection },
          { "sub",  new CssProperty[]
            {
              new CssProperty("vertical-align", "sub"),
              FontSizeSmaller
            }
          },
          { "summary", DisplayBlockCollection },
          { "sup",  new CssProperty[]
            {
              new CssProperty("vertical-align", "super"),
              FontSizeSmaller
            }
          },
          { "table",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table"),
              new CssProperty("border-collapse", "separate"),
              new CssProperty("border-spacing", "2px"),
              new CssProperty("border-color", "gray")
            }
          },
          { "tbody",  new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-row-group"),
              new CssProperty("vertical-align", "middle"),
              new CssProperty("border-color", "inherit")
            }
          },
          { "td", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-cell"),
              new CssProperty("vertical-align", "inherit")
            }
          },
          { "tfoot", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-footer-group"),
              new CssProperty("vertical-align", "middle"),
              new CssProperty("border-color", "inherit")
            }
          },
          { "th", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-cell"),
              new CssProperty("vertical-align", "inherit"),
              FontWeightBold,
              new CssProperty("text-align", "center")
            }
          },
          { "thead", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-header-group"),
              new CssProperty("vertical-align", "middle"),
              new CssProperty("border-color", "inherit")
            }
          },
          { "title", DisplayNoneCollection },
          { "tr", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              new CssProperty("display", "table-row"),
              new CssProperty("vertical-align", "inherit"),
              new CssProperty("border-color", "inherit")
            }
          },
          { "u", TextUnderlineCollection },
          { "ul", new CssProperty[]
            {
              // https://www.w3.org/TR/CSS2/sample.html
              DisplayBlock,
              new CssProperty("list-style-type", "disc"),
              new CssProperty("margin-top", "1em"),
              new CssProperty("margin-bottom", "1em"),
              MarginLeftZero,
              MarginRightZero,
              new CssProperty("padding-left", "40px")
            }
          },
          { "var", FontStyleItalicCollection },
        });

    #endregion
  }
}
