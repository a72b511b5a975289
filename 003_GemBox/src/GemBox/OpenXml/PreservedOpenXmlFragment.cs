/*
 * Keeps named raw XML strings, optionally tied to a key object, so they can be written back
 * verbatim through an XWriter. Extension lists are held separately, and IsEmpty ignores them.
 */
using GemBox.OpenXml.Xml;
using System.Linq;
using System.Xml.Linq;

namespace GemBox.OpenXml
{
	internal sealed class PreservedOpenXmlFragment
	{
		public object Key { get; private set; }

		public System.Collections.Generic.IDictionary<string, PreservedExtList> PreservedExtensions { get; } 
			= new System.Collections.Generic.Dictionary<string, PreservedExtList>();

		internal readonly System.Collections.Generic.Dictionary<string, string> elements
			= new System.Collections.Generic.Dictionary<string, string>();

		public PreservedOpenXmlFragment()
		{
		}

		public PreservedOpenXmlFragment(object key)
		{
			this.Key = key;
		}

		public bool IsEmpty => this.elements.Count <= 0;

		public string this[string name]
		{
			get
			{
				string value;
				if (!this.elements.TryGetValue(name, out value))
					return null;

				return value;
			}
			// Setting an existing name appends to the stored text instead of replacing it: setting
			// "a" to "<x/>" and then to "<y/>" stores "<x/><y/>". Call Remove first to replace a
			// value.
			set
			{
				string previousValue;
				if (this.elements.TryGetValue(name, out previousValue))
					this.elements[name] = previousValue + value;
				else
					this.elements.Add(name, value);
			}
		}

		public bool Remove(string name)
		{
			return this.elements.Remove(name);
		}

		/// <summary>
		/// Yields matching entries with the prefix cut from the key, so key "ext:foo" with prefix
		/// "ext:" comes back as "foo". Matching is ordinal and case-sensitive.
		/// </summary>
		public System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> GetWithPrefix(string prefix)
		{
			foreach (var element in this.elements)
			{
				if (element.Key != null && element.Key.StartsWith(prefix, System.StringComparison.Ordinal))
					yield return new System.Collections.Generic.KeyValuePair<string, string>(element.Key.Substring(prefix.Length), element.Value);
			}
		}

		public bool HasWithPrefix(string prefix)
		{
			foreach (var element in this.elements)
			{
				if (element.Key != null && element.Key.StartsWith(prefix, System.StringComparison.Ordinal))
					return true;
			}

			return false;
		}

		public void WriteRaw(XWriter writer, string name, string defaultXml)
		{
			// The default applies only when the name is absent. A stored empty string suppresses
			// the default and writes nothing.
			var xml = this[name] ?? defaultXml;
			if (!string.IsNullOrEmpty(xml))
				writer.WriteRaw(xml);
		}

		public void WriteRaw(XWriter writer, string name)
		{
			this.WriteRaw(writer, name, null);
		}

		public void WriteRaw(XWriter writer, params string[] names)
		{
			foreach (var name in names)
				this.WriteRaw(writer, name);
		}

		/// <summary>
		/// Writes values in the dictionary's enumeration order, which Dictionary does not promise
		/// to match insertion order.
		/// </summary>
		public void WriteAllRaw(XWriter writer)
		{
			foreach (var element in this.elements.Values)
				writer.WriteRaw(element);
		}
	}
}
