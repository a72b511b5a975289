/*
 * Declares shared HTML definitions: the kind of CSS rule, the attribute names used by the HTML
 * code, the node types of the document tree, and writing options. It holds only enums and string
 * constants, with no logic.
 */
using System;

namespace External.Html
{
    internal enum CssRuleType
    {
        Rule,
        Group,
        Instruction
    }
    /// <summary>
    /// Attribute names are lowercase compile-time constants, so each use is inlined where it
    /// appears, and any case-sensitive comparison against them matches only lowercase attribute
    /// names.
    /// </summary>
    internal static class HtmlAttributes
    {
        public const string Align = "align";
        public const string Alt = "alt";
        public const string BgColor = "bgcolor";
        public const string Border = "border";
        public const string CellPadding = "cellpadding";
        public const string CellSpacing = "cellspacing";
        public const string Charset = "charset";
        public const string Checked = "checked";
        public const string Class = "class";
        public const string Color = "color";
        public const string Cols = "cols";
        public const string ColSpan = "colspan";
        public const string Content = "content";
        public const string Dir = "dir";
        public const string Disabled = "disabled";
        public const string Height = "height";
        public const string Hidden = "hidden";
        public const string Href = "href";
        public const string Id = "id";
        public const string Label = "label";
        public const string Lang = "lang";
        public const string Media = "media";
        public const string Name = "name";
        public const string Placeholder = "placeholder";
        public const string ReadOnly = "readonly";
        public const string Rel = "rel";
        public const string Required = "required";
        public const string Rows = "rows";
        public const string RowSpan = "rowspan";
        public const string Selected = "selected";
        public const string Size = "size";
        public const string Span = "span";
        public const string Src = "src";
        public const string Start = "start";
        public const string Style = "style";
        public const string Summary = "summary";
        public const string Target = "target";
        public const string Title = "title";
        public const string Type = "type";
        public const string Valign = "valign";
        public const string Value = "value";
        public const string Width = "width";
    }
    /// <summary>
    /// Members take implicit values from 0, so Document is 0 and ProcessingInstruction is 6, and a
    /// field that is never set reads as Document.
    /// </summary>
    internal enum HtmlNodeType
    {
        Document,
        Element,
        Text,
        Comment,
        DocumentType,
        CData,
        ProcessingInstruction
    }
    /// <summary>
    /// None is 0, so an unset WriteOptions holds no flags; DisableFormatting takes bit 1, which
    /// leaves higher bits free for further options without clashes.
    /// </summary>
    [Flags]
    internal enum WriteOptions
    {
        None = 0,
        DisableFormatting = 1
    }
}
