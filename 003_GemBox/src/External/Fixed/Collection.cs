/*
 * Base list that runs every insert, replace, remove and clear through overridable verify, attach
 * and detach hooks, so subclasses can reject items and keep back-references. It adds First and
 * Last accessors that return default on an empty list, and a lazy recursive search that walks
 * nested collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace External.Fixed
{
	[DebuggerDisplay("{ToString(),nq}")]
	[DebuggerTypeProxy(typeof(CollectionDebugView<>))]
	abstract class Collection<T> : System.Collections.ObjectModel.Collection<T>
	{
		internal Collection()
			: base()
		{
		}

		internal Collection(IList<T> list)
			: base(list)
		{
		}

		public T First
		{
			get { return (Count > 0) ? this[0] : default(T); }
		}

		public T Last
		{
			get { return (Count > 0) ? this[Count - 1] : default(T); }
		}

		/// <summary>
		/// Depth-first and lazy. Each item is yielded if it is a U and passes the predicate (a null
		/// predicate accepts all), then the converter's child collection, if any, is searched the
		/// same way before moving to the next sibling.
		/// </summary>
		protected IEnumerable<U> Where<U>(Converter<T, Collection<T>> converter, Predicate<U> predicate)
			where U : class, T
		{
			foreach (T item in this)
			{
				var typedItem = item as U;

				if (typedItem != null && (predicate == null || predicate(typedItem)))
					yield return typedItem;

				if (converter != null)
				{
					var collection = converter(item);

					if (collection != null)
						foreach (var typedCollectionItem in collection.Where(converter, predicate))
							yield return typedCollectionItem;
				}
			}
		}

		public T[] ToArray()
		{
			return Items.ToArray();
		}

		/// <summary>
		/// By default this rejects only null items; overrides should call the base to keep that
		/// check.
		/// </summary>
		protected virtual void VerifyItem(int index, T item)
		{
			if (item == null)
				throw new ArgumentNullException(Class15.smethod_0(-1943183058));
		}

		protected virtual void AttachItem(int index, T item)
		{
		}

		protected virtual void DetachItem(int index)
		{
		}

		protected sealed override void InsertItem(int index, T item)
		{
			// The item is checked before anything changes, so a rejected item leaves the list
			// untouched, and it is attached only after it sits at its index.
			this.VerifyItem(index, item);
			base.InsertItem(index, item);
			this.AttachItem(index, item);
		}

		protected sealed override void RemoveItem(int index)
		{
			this.DetachItem(index);
			base.RemoveItem(index);
		}

		protected sealed override void SetItem(int index, T item)
		{
			this.VerifyItem(index, item);
			// The outgoing item is detached while it is still at the index, then replaced, then
			// the new one is attached.
			this.DetachItem(index);
			base.SetItem(index, item);
			this.AttachItem(index, item);
		}

		protected sealed override void ClearItems()
		{
			// Every item is detached before the base empties the list, since DetachItem reads
			// items by index.
			for (int i = 0; i < Count; i++)
				this.DetachItem(i);
			base.ClearItems();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, Class15.smethod_0(-1943183067), Count);
		}
	}
}
