// Copied from 002_GemBox/src/GemBox/Collections/CollectionDebugView.cs: the debugger view the collections here name in DebuggerTypeProxy.
namespace GemBox.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// Provides a specialized debugger display for debugging <see cref="IEnumerable"/> instances.
	/// </summary>
	internal sealed class CollectionDebugView
	{
		private readonly System.Collections.IEnumerable sequence;

		public CollectionDebugView(System.Collections.IEnumerable sequence)
		{
			this.sequence = sequence ?? throw new ArgumentNullException(nameof(sequence));
		}

		/// <summary>
		/// RootHidden lists the elements directly under the viewed object, without an Items node.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public object[] Items
		{
			get
			{
				// An ICollection is copied directly. Any other sequence is enumerated once into a
				// list, which runs the code of a lazy sequence.
				var collection = (this.sequence as ICollection) ?? new List<object>(this.sequence.Cast<object>());
				// The buffer is sized from Count, so the collection must not change between Count
				// and CopyTo.
				var buffer = new object[collection.Count];
				collection.CopyTo(buffer, 0);
				return buffer;
			}
		}
	}

	/// <summary>
	/// Provides a specialized debugger display for debugging <see cref="IEnumerable"/>&lt;T&gt; instances.
	/// </summary>
	internal sealed class CollectionDebugView<T>
	{
		private readonly IEnumerable<T> sequence;

		public CollectionDebugView(IEnumerable<T> sequence)
		{
			this.sequence = sequence ?? throw new ArgumentNullException(nameof(sequence));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public T[] Items
		{
			get
			{
				// Same as the non-generic view: an ICollection<T> is copied directly, and other
				// sequences are enumerated into a list first.
				var collection = (this.sequence as ICollection<T>) ?? new List<T>(this.sequence);
				var buffer = new T[collection.Count];
				collection.CopyTo(buffer, 0);
				return buffer;
			}
		}
	}

	/// <summary>
	/// Provides a specialized debugger display for debugging <see cref="IDictionary"/>&lt;K, V&gt; instances.
	/// </summary>
	internal sealed class DictionaryDebugView<K, V>
	{
		private readonly IDictionary<K, V> dictionary;

		public DictionaryDebugView(IDictionary<K, V> dictionary)
		{
			this.dictionary = dictionary ?? throw new ArgumentNullException(nameof(dictionary));
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public KeyValuePair<K, V>[] Items
		{
			get
			{
				// Uses the dictionary's own CopyTo of its key/value pairs, so pairs appear in the
				// dictionary's enumeration order.
				var buffer = new KeyValuePair<K, V>[this.dictionary.Count];
				this.dictionary.CopyTo(buffer, 0);
				return buffer;
			}
		}
	}

	/// <summary>
	/// Provides a collection debugger display for lazy-loaded instances of <see cref="IEnumerable"/>&lt;T&gt;.
	/// </summary>
	internal sealed class EnumerableDebugView<T>
	{
		private readonly System.Collections.Generic.IEnumerable<T> enumerable;

		public EnumerableDebugView(System.Collections.Generic.IEnumerable<T> enumerable)
		{
			this.enumerable = enumerable;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public T[] Items
		{
			get
			{
				var buffer = new List<T>();

				// The sequence is enumerated again on every read, so a lazy source reruns each
				// time the debugger shows it.
				foreach (var item in this.enumerable)
					buffer.Add(item);

				return buffer.ToArray();
			}
		}
	}
}
