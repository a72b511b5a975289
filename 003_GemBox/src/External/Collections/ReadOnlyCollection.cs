/*
 * Wraps a list as a read-only view and adds empty checks, end-element access and aggregate
 * helpers. The helpers hand the collection to the Enumerable helper class, which computes the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using JetBrains.Annotations;

namespace External.Collections
{
	internal class ReadOnlyCollection<T> : System.Collections.ObjectModel.ReadOnlyCollection<T>
	{
		/// <summary>
		/// The base wrapper is a live view, so later changes made through the original list show
		/// through here.
		/// </summary>
		public ReadOnlyCollection(IList<T> list) : base(list) { }

		public bool IsEmpty
		{
			[Pure]
			get { return (Count <= 0); }
		}

		/// <summary>
		/// An empty list gives default(T) instead of an exception, so null or zero can mean either
		/// empty or a stored default value.
		/// </summary>
		public T First
		{
			[Pure]
			get { return (Count <= 0) ? default(T) : this[0]; }
		}

		public T Last
		{
			[Pure]
			get { return (Count <= 0) ? default(T) : this[Count - 1]; }
		}

		[Pure]
		public IEnumerable<T> GetRange(int index, int count) { return Enumerable.GetRange(this, index, count); }

		[Pure]
		public double Max(Func<T, double> selector, double defaultValue) { return Enumerable.Max(this, selector, defaultValue); }

		[Pure]
		public double Sum(Func<T, double> selector) { return Enumerable.Sum(this, selector); }

		[Pure]
		public bool All(Func<T, bool> predicate) { return Enumerable.All(this, predicate); }

		[Pure]
		public bool Any(Func<T, bool> predicate) { return Enumerable.Any(this, predicate); }
	}
}
