/*
 * Wraps a string-keyed map of PDF object values with typed getters: a missing key reads as null,
 * and a stream's bytes are stored under the empty-string key, which both GetStream and ToString
 * check.
 */
using External.Fixed;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace External.Pdf.Fixed
{
	/// <summary>
	/// The debugger shows the short summary built by ToString.
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}")]
	internal sealed class Dictionary
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly Dictionary<string,object> dictionary = new Dictionary<string, object>();

		private DictionaryEntry[] ToEntries()
		{
			DictionaryEntry[] entries = new DictionaryEntry[dictionary.Count];
			int i = 0;

			foreach (KeyValuePair<string, object> entry in dictionary)
			{
				entries[i++] = new DictionaryEntry(entry.Key, entry.Value);
			}
			return entries;
		}

		public int Count
		{
			get { return dictionary.Count; }
		}

		/// <summary>
		/// Missing keys give null instead of throwing, and every typed getter below reads through
		/// this indexer.
		/// </summary>
		public object this[string key]
		{
			get
			{
				object value;
				return dictionary.TryGetValue(key, out value)
					? value
					: null;
			}
		}

		public byte[] GetStream()
		{
			return (byte[]) this[string.Empty];
		}

		/// <summary>
		/// Unboxing means a missing key throws NullReferenceException and a non-int value throws
		/// InvalidCastException; GetIntegerOrNull returns null in both cases.
		/// </summary>
		public int GetInteger(string key)
		{
			return (int) this[key];
		}

		public int? GetIntegerOrNull(string key)
		{
			object value = this[key];
			return (value is int) ? (int?) value : null;
		}

		/// <summary>
		/// Accepts both int and double, so 3 becomes 3.0; any other type or a missing key gives
		/// null.
		/// </summary>
		public double? GetNumberOrNull(string key)
		{
			object value = this[key];
			return value is int || value is double ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : null;
		}

		/// <summary>
		/// A missing key returns null, while a value of another type throws InvalidCastException.
		/// </summary>
		public string GetString(string key)
		{
			return (string) this[key];
		}

		public Array GetArray(string key)
		{
			return (Array) this[key];
		}

		public Dictionary GetDictionary(string key)
		{
			return (Dictionary) this[key];
		}

		/**
		 * Returns an iterator over the dictionary entries.
		 * @return an iterator over the dictionary entries.
		 */
		public IEnumerator<DictionaryEntry> GetEnumerator()
		{
			foreach (KeyValuePair<string, object> entry in dictionary)
			{
				yield return new DictionaryEntry(entry.Key, entry.Value);
			}
		}

		/**
		 * Puts a new key-value pair in the Dictionary object.
		 * @param key   the key of the new entry
		 * @param value the value of the new entry
		 */
		public void Add(string key, object value)
		{
			// A duplicate key throws ArgumentException from the underlying Dictionary.
			dictionary.Add(key, value);
		}

		/// <summary>
		/// Gives a short summary such as {&lt;&lt;…&gt;&gt; /T Page}, with (…) in place of
		/// &lt;&lt;…&gt;&gt; for streams; Subtype is preferred over S, and Length is shown only for
		/// streams.
		/// </summary>
		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			bool isStream = dictionary.ContainsKey(string.Empty);
			buf.Append('{');
			buf.Append(isStream ? "(…)" : "<<…>>");
			object value;

			if (dictionary.TryGetValue("Type", out value) && value != null)
			{
				buf.AppendFormat(CultureInfo.InvariantCulture, " /T {0}", value);
			}

			if (dictionary.TryGetValue("Subtype", out value) && value != null)
			{
				buf.AppendFormat(CultureInfo.InvariantCulture, " /S {0}", value);
			}
			else if (dictionary.TryGetValue("S", out value) && value != null)
			{
				buf.AppendFormat(CultureInfo.InvariantCulture, " /S {0}", value);
			}

			if (isStream && dictionary.TryGetValue("Length", out value) && value != null)
			{
				buf.AppendFormat(CultureInfo.InvariantCulture, " /L {0}", value);
			}

			buf.Append('}');
			return buf.ToString();
		}
	}
}
