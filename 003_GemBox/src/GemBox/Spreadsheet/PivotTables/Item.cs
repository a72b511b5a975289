/*
 * Holds immutable wrappers for pivot cache values of the boolean, character, date-time and error
 * types, and a list of cache fields. Each wrapper reports its type through ValueType and its raw
 * value through ValueCore, and ToString gives its text form. Booleans come from two shared
 * instances, and the other types are created fresh on each Create call. The field collection is
 * read-only from outside, and each internal add or remove is reported to an optional change
 * provider after the list has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace GemBox.Spreadsheet.PivotTables
{
	sealed class PivotCacheBooleanValue : PivotCacheValue
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PivotCacheBooleanValue False => PivotCacheBooleanValue.@false;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public static PivotCacheBooleanValue True => PivotCacheBooleanValue.@true;

		/// <summary>
		/// The constructor is private, so the only instances are the two static ones below, reached
		/// through True, False or Create.
		/// </summary>
		private PivotCacheBooleanValue(bool value)
		{
			this.Value = value;
		}

		internal static PivotCacheBooleanValue Create(bool value)
		{
			// Returns a shared instance rather than allocating a new one.
			return value ? True : False;
		}

		public override PivotCacheValueType ValueType => PivotCacheValueType.Boolean;

		public bool Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override object? ValueCore => Value;

		public override string ToString()
		{
			// Lowercase text, unlike bool.ToString, which gives "True" and "False".
			return Value ? "true" : "false";
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PivotCacheBooleanValue @false = new PivotCacheBooleanValue(false);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PivotCacheBooleanValue @true = new PivotCacheBooleanValue(true);
	}


	sealed class PivotCacheCharacterValue : PivotCacheValue
	{
		internal PivotCacheCharacterValue(string value)
		{
			this.Value = value;
		}

		public static PivotCacheCharacterValue Create(string value)
		{
			return new PivotCacheCharacterValue(value);
		}

		public override PivotCacheValueType ValueType => PivotCacheValueType.Character;

		public string Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override object? ValueCore => Value;

		public override string ToString()
		{
			return Value;
		}
	}


	sealed class PivotCacheDateTimeValue : PivotCacheValue
	{
		internal PivotCacheDateTimeValue(DateTime value)
		{
			this.Value = value;
		}

		public static PivotCacheDateTimeValue Create(DateTime value)
		{
			return new PivotCacheDateTimeValue(value);
		}

		public override PivotCacheValueType ValueType => PivotCacheValueType.DateTime;

		public DateTime Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override object? ValueCore => Value;

		public override string ToString()
		{
			// Uses the invariant culture, so the output does not depend on the current culture;
			// fractional seconds and any time-zone offset are dropped.
			return Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
		}
	}


	sealed class PivotCacheErrorValue : PivotCacheValue
	{
		internal PivotCacheErrorValue(string value)
		{
			this.Value = value;
		}

		public static PivotCacheErrorValue Create(string value)
		{
			return new PivotCacheErrorValue(value);
		}

		public override PivotCacheValueType ValueType => PivotCacheValueType.Error;

		public string Value { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		protected override object? ValueCore => Value;

		public override string ToString()
		{
			return Value;
		}
	}


	sealed class PivotCacheFieldCollection : IEnumerable<PivotCacheField>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly IPivotCacheCollectionChangeProvider? collectionChangeProvider;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly List<PivotCacheField> items = new List<PivotCacheField>();

		internal PivotCacheFieldCollection(IPivotCacheCollectionChangeProvider? collectionChangeProvider)
		{
			this.collectionChangeProvider = collectionChangeProvider;
		}

		public PivotCacheField this[int index] => items[index];

		public int Count => items.Count;

		internal void Add(PivotCacheField item)
		{
			items.Add(item);
			// The notification is raised only after the item is in the list, so a handler already
			// sees the new Count.
			collectionChangeProvider?.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
		}

		internal bool Remove(PivotCacheField item)
		{
			// IndexOf uses the list's equality test, so only the first matching entry is removed.
			var index = IndexOf(item);
			if (index >= 0)
			{
				RemoveAt(index);
				return true;
			}

			return false;
		}

		internal void RemoveAt(int index)
		{
			// The item is read before removal so that the event can carry it; an index out of
			// range throws here before anything changes.
			var item = this[index];
			items.RemoveAt(index);
			collectionChangeProvider?.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, item));
		}

		internal void Clear()
		{
			// Removing from the end keeps each remaining index valid and raises one Remove event
			// per item, in reverse order.
			for (var i = Count - 1; i >= 0; i--)
				RemoveAt(i);
		}

		public bool Contains(PivotCacheField item)
		{
			return items.Contains(item);
		}

		public int IndexOf(PivotCacheField item)
		{
			return items.IndexOf(item);
		}

		/// <summary>
		/// Casting to the interface returns the list's enumerator as IEnumerator; changing the list
		/// during enumeration throws InvalidOperationException.
		/// </summary>
		public IEnumerator<PivotCacheField> GetEnumerator() => ((IEnumerable<PivotCacheField>) items).GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
