/*
 * Models an element node with a lowercased name, a lazily created attribute map and child list,
 * and a cached computed style. The constructor decides once, through ColorNames.chsl, whether the
 * element is void. A void element rejects children both at construction and in ParseChildren, and
 * its GetChildren returns null. Markup enters through CssTokenizer and HtmlTreeBuilder and leaves
 * through XmlNodeWriter or XmlTextHelper. The typed GetAttributeOr overloads fall back to the
 * caller's default when a key is missing or unparsable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class ConfigNode : DomNode
{
    private Dictionary<string, string> attributes;
    private NodeList children;
    private ComputedStyle computedStyle;
    private readonly string name;
    private readonly bool isVoid;

    public ConfigNode(string tagName, params DomNode[] childNodes)
    {
        name = tagName.ToLowerInvariant();
        // The void flag is fixed here from the lowercased name, so the child checks below and
        // GetChildren all see the same answer.
        isVoid = ColorNames.chsl(GetName());

        // Returning before the void check lets void elements be built with no children or a null
        // array.
        if (childNodes is null || childNodes.Length == 0)
            return;

        if (IsVoid())
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865221059) + tagName + ResourceStrings.GetString(-1865039444));
        }

        foreach (var child in childNodes)
        {
            GetChildren().Add(child);
        }
    }

    /// <summary>
    /// Shared result for GetSecondaryTokens when the attribute is absent, so callers never receive
    /// null.
    /// </summary>
    private static readonly string[] EmptyTokens = System.Array.Empty<string>();
    private static readonly char[] TokenSeparators = new[] { ' ' };

    public string GetName()
    {
        return name;
    }

    public bool IsVoid()
    {
        return isVoid;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override NodeKind GetNodeType()
    {
        return NodeKind.Element;
    }

    /// <summary>
    /// Walks up the parents and returns the first Document node, or null for a detached element.
    /// </summary>
    public DocumentSource FindRootElement()
    {
        for (var node = GetParent(); node != null; node = node.GetParent())
        {
            if (node.GetNodeType() == NodeKind.Document)
                return (DocumentSource)node;
        }

        return null;
    }

    /// <summary>
    /// Lazily yields the live dictionary's pairs, or nothing when no attribute was ever set,
    /// without allocating a map.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> Attributes
    {
        get
        {
            if (attributes is not null)
            {
                foreach (var pair in attributes)
                    yield return pair;
            }
        }
    }

    /// <summary>
    /// The list is created on first request for non-void elements only, so void elements get null
    /// here.
    /// </summary>
    public NodeList GetChildren()
    {
        if (children is null && !IsVoid())
        {
            children = new NodeList(this);
        }

        return children;
    }

    /// <summary>
    /// With no children, returns an empty string without creating a writer; otherwise XmlNodeWriter
    /// writes this node unformatted.
    /// </summary>
    public string SerializeChildren()
    {
        if (children is null || children.Count == 0)
            return string.Empty;

        using (var writer = new StringWriter())
        {
            new XmlNodeWriter(writer, WriteOptions.DisableFormatting).aqhz(this);
            return writer.ToString();
        }
    }

    /// <summary>
    /// Empty or null markup resets the list to null instead of clearing it, and a later GetChildren
    /// call recreates it.
    /// </summary>
    public void ParseChildren(string markup)
    {
        if (IsVoid())
        {
            throw new InvalidOperationException(ResourceStrings.GetString(-1865039378));
        }

        if (string.IsNullOrEmpty(markup))
        {
            children = null;
            return;
        }

        // Existing children are cleared before HtmlTreeBuilder appends the parsed nodes, so
        // parsing replaces the content.
        GetChildren().Clear();

        using (var tokenizer = new CssTokenizer(markup))
        {
            new HtmlTreeBuilder(tokenizer).ParseChildren(this);
        }
    }

    public string SerializeNode()
    {
        var builder = new StringBuilder();

        XmlTextHelper.AppendNodeText(this, builder, false);

        return builder.ToString();
    }

    public string GetTextPrimary()
    {
        return GetAttributeOr(ResourceStrings.GetString(-1865399963), null);
    }

    public string GetTextSecondary()
    {
        return GetAttributeOr(ResourceStrings.GetString(-1865413146), null);
    }

    public string GetTextTertiary()
    {
        return GetAttributeOr(ResourceStrings.GetString(-1865397184), null);
    }

    public string GetTextQuaternary()
    {
        return GetAttributeOr(ResourceStrings.GetString(-1865410237), null);
    }

    public bool HasPrimaryFlag()
    {
        return HasAttribute(ResourceStrings.GetString(-1865401579));
    }

    public bool HasSecondaryFlag()
    {
        return HasAttribute(ResourceStrings.GetString(-1865287764));
    }

    public bool HasTertiaryFlag()
    {
        return HasAttribute(ResourceStrings.GetString(-1865287779));
    }

    public bool HasQuaternaryFlag()
    {
        return HasAttribute(ResourceStrings.GetString(-1865039823));
    }

    public string[] GetSecondaryTokens()
    {
        // Splits on spaces and drops empty entries, so "a  b" gives ["a","b"] and "   " gives an
        // empty array.
        return GetTextSecondary()?.Split(TokenSeparators, System.StringSplitOptions.RemoveEmptyEntries) ?? EmptyTokens;
    }

    public bool HasAttribute(string key)
    {
        return attributes is not null && attributes.ContainsKey(key);
    }

    public string GetAttribute(string key)
    {
        string value;

        if (attributes is not null && attributes.TryGetValue(key, out value))
            return value;

        // The thrown message includes the missing key; use GetAttributeOr for a non-throwing
        // lookup.
        throw new InvalidOperationException(ResourceStrings.GetString(-1865039838) + key + ResourceStrings.GetString(-1865039856));
    }

    public string GetAttributeOr(string key, string defaultValue)
    {
        string value;

        return attributes is not null && attributes.TryGetValue(key, out value) ? value : defaultValue;
    }

    public double GetAttributeOr(string key, double defaultValue)
    {
        string value;
        double number;

        // Parsing uses the invariant culture with Float style, so "1.5" gives 1.5, while "1,5" or
        // a non-number falls back to defaultValue.
        return attributes is not null && attributes.TryGetValue(key, out value) && double.TryParse(value, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out number)
            ? number
            : defaultValue;
    }

    public bool GetAttributeOr(string key, bool defaultValue)
    {
        string value;

        if (attributes is not null && attributes.TryGetValue(key, out value))
        {
            // Comparison is case-insensitive through lowering, so "Y" becomes "y" and returns
            // true.
            var lowered = value.ToLowerInvariant();

            // Empty, "0", "n" and two further resource words read as false. Any value matching
            // neither list, such as "maybe", returns defaultValue.
            if (lowered.Length == 0
                || lowered == "0"
                || lowered == "n"
                || lowered == ResourceStrings.GetString(-1865323724)
                || lowered == ResourceStrings.GetString(-1865187501))
                return false;

            if (lowered == "1"
                || lowered == "y"
                || lowered == ResourceStrings.GetString(-1865187463)
                || lowered == ResourceStrings.GetString(-1865039863))
                return true;
        }

        return defaultValue;
    }

    public void SetAttribute(string key, int value)
    {
        // Invariant formatting keeps the text stable across cultures, so -5 is stored as "-5".
        SetAttribute(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public void SetAttribute(string key, string value)
    {
        if (attributes is null)
            attributes = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

        // Null is stored as an empty string, which the bool overload then reads as false.
        attributes[key] = value ?? string.Empty;
    }

    public void RemoveAttribute(string key)
    {
        attributes?.Remove(key);
    }

    public void ClearAttributes()
    {
        // Drops the whole map; HasAttribute and the lookups treat null as having no attributes.
        attributes = null;
    }

    public ComputedStyle GetBinder()
    {
        // Computed once and cached. The engine comes from the owning document's croq() or, when
        // detached, from StyleEngine.Instance. The cache is never reset here, so later attribute
        // changes are not reflected.
        return computedStyle ?? (computedStyle = (FindRootElement()?.croq() ?? StyleEngine.Instance).ComputeStyle(this));
    }
}
