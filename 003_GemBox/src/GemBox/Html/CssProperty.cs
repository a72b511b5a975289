/*
 * Holds one CSS declaration whose name, and most values, are stored lowercased, and turns it back
 * into CSS text through the CSS writer.
 */
using System.IO;

namespace GemBox.Html
{
    internal sealed class CssProperty
    {
        public string Name { get; }
        public string Value { get; }
        public bool Important { get; }

        public CssProperty(string name, string value) : this(name, value, false)
        {
        }

        public CssProperty(string name, string value, bool important)
        {
            Name = name.ToLowerInvariant();
            // Values of content and mso-number-format keep their case as given, since content can
            // hold literal text. Every other value is lowercased, so a value of "RED" is stored as
            // "red".
            Value = Name == "content" || Name == "mso-number-format" ? value : value.ToLowerInvariant();
            Important = important;
        }
        
        public override string ToString()
        {
            using (var htmlStringWriter = new StringWriter())
            {
                var htmlWriter = new Internal.CssFormatWriter(htmlStringWriter, WriteOptions.None);
                htmlWriter.WriteProperty(this);
                return htmlStringWriter.ToString();
            }
        }
    }
}
