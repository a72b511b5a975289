/*
 * Keeps at most one CssProperty per name in a dictionary keyed case-insensitively by Name, so
 * adding a property replaces any earlier one of the same name; lookup, Contains and Remove all go
 * by name alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace External.Html
{
    internal sealed class CssPropertyCollection : IEnumerable<CssProperty>, ICollection<CssProperty>
	{
		#region Fields

		readonly Dictionary<string, CssProperty> dictionary;

		#endregion // Fields

		#region Constructors

		public CssPropertyCollection()
		{
			dictionary = new Dictionary<string, CssProperty>(StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Each item goes through Add, so when the sequence repeats a name the last one wins, and a
		/// null item throws.
		/// </summary>
		public CssPropertyCollection(IEnumerable<CssProperty> propertyCollection)
		    : this()
		{
			if (propertyCollection == null)
				throw new ArgumentNullException("propertyCollection");
			foreach (CssProperty item in propertyCollection)
				Add(item);
		}

		#endregion // Constructors

		#region Properties

		public bool IsReadOnly
		{
			get { return false; }
		}

		public int Count
		{
			get { return dictionary.Count; }
		}

		public CssProperty this[string name]
		{
			get { return dictionary[name]; }
		}

		#endregion // Properties

		#region Implementation of IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return dictionary.Values.GetEnumerator();
		}

		#endregion // Implementation of IEnumerable

		#region Methods

		public bool Contains(CssProperty item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// Matches on name only: with "color: blue" stored, a property "color: red" counts as
			// contained and would be removed by Remove.
			return dictionary.ContainsKey(item.Name);
		}

		public void Add(CssProperty item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// Assigning through the indexer overwrites instead of throwing: adding "color: red"
			// then "color: blue" leaves Count at 1 with the value "blue".
			dictionary[item.Name] = item;
		}

		public bool Remove(CssProperty item)
		{
			if (item == null)
				return false;
			return dictionary.Remove(item.Name);
		}

		public void Clear()
		{
			dictionary.Clear();
		}

		public void CopyTo(CssProperty[] array, int index)
		{
			dictionary.Values.CopyTo(array, index);
		}

		#endregion // Methods

		public IEnumerator<CssProperty> GetEnumerator()
		{
			return dictionary.Values.GetEnumerator();
		}
	}
}
