/*
 * Models an HTML element node: a lowercased tag name, a case-insensitive attribute map, a child
 * node collection and a computed style. The attribute map and the child collection are created
 * only when first written or requested, so an empty element allocates neither. InnerHtml is
 * written by HtmlFormatWriter with formatting disabled and parsed back into this element's
 * children by HtmlFormatReader. Void elements reject children both in the constructor and in the
 * InnerHtml setter. The style is read once from the owning document's style context, or from the
 * default context when the element is detached, and then cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Html.Internal;
using GemBox.Html.Style;
using GemBox.Html.Text;
using GemBox.Spreadsheet.Internal;

namespace GemBox.Html
{
    [DebuggerDisplay("{ToString(), nq}")]
    internal sealed class HtmlElement : HtmlNode
    {
        #region Constructors (1)

        /// <summary>
        /// The tag name is lowercased before the void check, so "BR" and "br" are both void. A null
        /// or empty params array is accepted, but passing any child to a void element throws.
        /// </summary>
        public HtmlElement([NotNull] string tagName, params HtmlNode[] nodes)
        {
            this.TagName = tagName.ToLowerInvariant();
            this.IsVoid = HtmlUtility.IsVoidElement(this.TagName);

            if (nodes != null && nodes.Length != 0)
            {
                if (this.IsVoid)
                    throw new InvalidOperationException("'" + tagName + "' is a void element and it doesn't support child nodes.");

                foreach (HtmlNode node in nodes)
                    this.Nodes.Add(node);
            }
        }

        #endregion

        #region Properties (15)

        public override HtmlNodeType NodeType => HtmlNodeType.Element;

        [CanBeNull]
        public HtmlDocument Document
        {
            // Recurses up the parent chain until it reaches a document node, and returns null when
            // the chain ends without one. Every parent that is not a document is cast to
            // HtmlElement.
            get
            {
                if (this.Parent == null)
                    return null;

                if (this.Parent.NodeType == HtmlNodeType.Document)
                    return (HtmlDocument)this.Parent;
                else
                    return ((HtmlElement)this.Parent).Document;
            }
        }

        public IEnumerable<KeyValuePair<string, string>> Attributes
        {
            // Because this is an iterator, an element without attributes yields an empty sequence
            // and allocates no map.
            get
            {
                if (this.attributes != null)
                {
                    foreach (KeyValuePair<string, string> attribute in this.attributes)
                        yield return attribute;
                }
            }
        }

        /// <summary>
        /// The collection is created on first access and cached. For void elements this always
        /// returns null, so callers must check IsVoid before adding children.
        /// </summary>
        public HtmlNodeCollection Nodes => this.nodes ??= this.IsVoid ? null : new HtmlNodeCollection(this);

        public string InnerHtml
        {
            get
            {
                // The check reads the field rather than Nodes, so reading InnerHtml does not
                // allocate an empty collection.
                if (this.nodes == null || this.nodes.Count == 0)
                    return string.Empty;

                using var outputWriter = new StringWriter();
                new HtmlFormatWriter(outputWriter, WriteOptions.DisableFormatting).WriteInnerHtml(this);
                return outputWriter.ToString();
            }
            set
            {
                if (this.IsVoid)
                    throw new InvalidOperationException("Cannot set inner html on void element.");

                // A null or empty value drops the collection entirely. Any other value clears the
                // existing children and appends the parsed nodes to this element.
                if (string.IsNullOrEmpty(value))
                {
                    this.nodes = null;
                    return;
                }

                this.Nodes.Clear();

                using (var inputReader = new StringCharReader(value))
                    new HtmlFormatReader(inputReader).ReadElementNodes(this);
            }
        }

        public string InnerText
        {
            get
            {
                var sb = new StringBuilder();
                FormatUtility.GetNodeText(this, sb, false);
                return sb.ToString();
            }
        }

        [CanBeNull]
        public string Id => this.GetAttributeOrDefault("id");
        [CanBeNull]
        public string Class => this.GetAttributeOrDefault("class");
        [CanBeNull]
        public string Lang => this.GetAttributeOrDefault("lang");

        [CanBeNull]
        public string Style => this.GetAttributeOrDefault("style");

        public bool IsChecked => this.HasAttribute("checked");
        public bool IsDisabled => this.HasAttribute("disabled");
        public bool IsRequired => this.HasAttribute("required");
        public bool IsReadOnly => this.HasAttribute("readonly");

        [NotNull]
        public string[] ClassList => this.Class?.Split(classSeparator, StringSplitOptions.RemoveEmptyEntries) ?? nullArray;

        #endregion

        #region Methods (10)

        /// <summary>
        /// Lookups are case-insensitive because SetAttribute creates the map with
        /// OrdinalIgnoreCase.
        /// </summary>
        public bool HasAttribute(string name) => this.attributes?.ContainsKey(name) ?? false;

        [NotNull]
        public string GetAttribute(string name)
        {
            if (this.attributes != null && this.attributes.TryGetValue(name, out var value))
                return value;
            else
                throw new InvalidOperationException("Attribute '" + name + "' doesn't exist.");
        }

        [CanBeNull]
        public string GetAttributeOrDefault(string name, string defaultValue = null)
            => (this.attributes != null && this.attributes.TryGetValue(name, out var value)) ? value : defaultValue;

        /// <summary>
        /// Parses with invariant culture and float style, so "1.5e2" gives 150. A value that is
        /// present but cannot be parsed falls back to defaultValue.
        /// </summary>
        public double GetAttributeOrDefault(string name, double defaultValue)
            => ((this.attributes != null && this.attributes.TryGetValue(name, out var value)) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result)) ? result : defaultValue;

        public bool GetAttributeOrDefault(string name, bool defaultValue)
        {
            if (this.attributes == null || !this.attributes.TryGetValue(name, out var value))
                return defaultValue;

            // For example, "YES" lowercases to "yes" and gives true, and an empty value gives
            // false. Anything unrecognised, such as "maybe", returns defaultValue.
            return value.ToLowerInvariant() switch
            {
                "true" or "1" or "y" or "yes" => true,
                "false" or "0" or "n" or "no" or "" => false,
                _ => defaultValue,
            };
        }

        public void SetAttribute(string name, int value) => this.SetAttribute(name, value.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// Creates the case-insensitive map on the first set. A null value is stored as an empty
        /// string, so HasAttribute then returns true and the bool overload reads false.
        /// </summary>
        public void SetAttribute([NotNull] string name, string value)
        {
            this.attributes ??= new(StringComparer.OrdinalIgnoreCase);
            this.attributes[name] = value ?? string.Empty;
        }

        public void RemoveAttribute(string name) => this.attributes?.Remove(name);
        /// <summary>
        /// Setting the map to null instead of emptying it returns the element to its
        /// allocation-free state.
        /// </summary>
        public void ClearAttributes() => this.attributes = null;

        /// <summary>
        /// The style is computed once and cached. Later attribute changes or moving the element to
        /// another document do not recompute it.
        /// </summary>
        public HtmlElementStyle GetStyle() => this.style ??= (this.Document?.Context ?? StyleContext.Default).ReadStyle(this);

        #endregion

        #region Static members

        static readonly string[] nullArray = new string[0];

        static readonly char[] classSeparator = new char[] { ' ' };

        #endregion

        #region Fields (3)

        private Dictionary<string, string> attributes;

        private HtmlNodeCollection nodes;

        private HtmlElementStyle style;

        #endregion

        public string TagName { get; }
        public bool IsVoid { get; }
    }
}
