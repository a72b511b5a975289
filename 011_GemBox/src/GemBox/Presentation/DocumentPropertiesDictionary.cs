using System.Collections;
using System.Collections.Generic;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of document properties.
	/// </summary>
	/// <typeparam name="TKey">The type of a dictionary key.</typeparam>
	/// <typeparam name="TValue">The type of a dictionary value.</typeparam>
	public abstract class DocumentPropertiesDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		/// <summary>
		/// Called before a new key/value pair gets added to or modified in this collection during
		/// execution of a public method, such as <see cref="Add(TKey, TValue)"/> or value setters.
		/// </summary>
		/// <param name="key">The key that will be added or modified.</param>
		/// <param name="value">The value that will be added or assigned.</param>
		protected abstract void ValidateBeforeAdd(TKey key, TValue value);

		private readonly IDictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

		internal DocumentPropertiesDictionary()
		{
			dictionary = new Dictionary<TKey, TValue>();
		}

		/// <summary>
		/// The comparer decides which keys count as equal. For example, a case-insensitive comparer
		/// makes "Title" and "title" the same key.
		/// </summary>
		internal DocumentPropertiesDictionary(IEqualityComparer<TKey> comparer)
		{
			dictionary = new Dictionary<TKey, TValue>(comparer);
		}


		/// <inheritdoc/>
		public int Count => this.dictionary.Count;

		/// <inheritdoc/>
		public ICollection<TKey> Keys => this.dictionary.Keys;

		/// <inheritdoc/>
		public ICollection<TValue> Values => this.dictionary.Values;

		/// <inheritdoc/>
		public TValue this[TKey key] { get => this.dictionary[key]; set { this.ValidateBeforeAdd(key, value); this.dictionary[key] = value; } }

		/// <inheritdoc/>
		public bool IsReadOnly => this.dictionary.IsReadOnly;


		#region IDictionary<TKey, TValue> implementation

		/// <summary>
		/// Adds a new document property.
		/// </summary>
		/// <param name="key">The key of the document property.</param>
		/// <param name="value">The value of the document property.</param>
		public void Add(TKey key, TValue value)
		{
			// Validation runs first, so a rejected pair leaves the dictionary unchanged.
			// Dictionary.Add then throws on an existing key, while the indexer overwrites it.
			this.ValidateBeforeAdd(key, value);
			this.dictionary.Add(key, value);
		}

		/// <inheritdoc/>
		public bool ContainsKey(TKey key)
		{
			return this.dictionary.ContainsKey(key);
		}

		/// <inheritdoc/>
		public bool Remove(TKey key)
		{
			// Removal and Clear never call ValidateBeforeAdd.
			return this.dictionary.Remove(key);
		}

		/// <inheritdoc/>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return this.dictionary.TryGetValue(key, out value);
		}
		#endregion

		#region ICollection<KeyValuePair<TKey, TValue>> implementation

		/// <inheritdoc/>
		public void Add(KeyValuePair<TKey, TValue> item)
		{
			// Pairs go through Add(key, value), so they are validated too.
			this.Add(item.Key, item.Value);
		}

		/// <inheritdoc/>
		public void Clear()
		{
			this.dictionary.Clear();
		}

		/// <inheritdoc/>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			// Both the key and the value must match, with the value compared by default equality.
			return this.dictionary.Contains(item);
		}

		/// <inheritdoc/>
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			this.dictionary.CopyTo(array, arrayIndex);
		}

		/// <inheritdoc/>
		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return this.dictionary.Remove(item);
		}
		#endregion

		#region IEnumerable<KeyValuePair<TKey, TValue>> implementation

		/// <inheritdoc/>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return this.dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.dictionary.GetEnumerator();
		}
		#endregion
	}
}
