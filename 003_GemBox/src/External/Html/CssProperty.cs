/*
 * Holds one CSS declaration, a name, a value and an important flag, lowercased on construction and
 * turned back into CSS text by CssFormatWriter.
 */
using System;
using System.IO;
using External.Html.Internal;

namespace External.Html
{
    internal sealed class CssProperty
	{
		readonly string name;
		readonly string value;
		readonly bool important;

		public CssProperty(string name, string value) : this(name, value, false)
		{
		}

		public CssProperty(string name, string value, bool important)
		{
            this.name = name.ToLowerInvariant();
            // The name is lowered before this check, so "SRC" also keeps its value's case; every
            // other value is lowercased, e.g. "Red" becomes "red".
            this.value = Name == "src" ? value : value.ToLowerInvariant();
            this.important = important;
        }

		public string Name
		{
			get { return name; }
		}

		public string Value
		{
			get { return value; }
		}

		public bool Important
		{
			get { return important; }
		}

		public override string ToString()
		{
			using (StringWriter sw = new StringWriter())
			{
				CssFormatWriter cssSw = new CssFormatWriter(sw, WriteOptions.None);
				cssSw.WriteProperty(this);
				return sw.ToString();
			}
		}
	}
}
