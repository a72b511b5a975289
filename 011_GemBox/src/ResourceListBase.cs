/*
 * Exposes a resource dictionary as a typed list, reached through a factory that
 * ColorSourceProvider builds from the resources and a default name. Reads go through dictionary
 * entries: GetItemAt and the enumerator turn each entry value into an item with CreateItem. Items
 * cannot be replaced by index; entries are written by name instead. GetOrAddName gives an item a
 * name in this dictionary in one of three ways: it reuses the name cached on the item, finds an
 * existing entry, or picks a free name and adds the entry. ResetNames clears those cached names
 * and restarts numbering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[SuppressMessage("ReSharper", "RedundantNameQualifier")]
[SuppressMessage("ReSharper", "InconsistentNaming")]
[SuppressMessage("ReSharper", "InvocationIsSkipped")]
[SuppressMessage("ReSharper", "ExpressionIsAlwaysNull")]
[SuppressMessage("ReSharper", "ConditionIsAlwaysTrueOrFalse")]
internal abstract partial class ResourceListBase<T0> : EnumerableView<T0> where T0 : ViewNodeBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly NodeFactory factory;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int nameCounter;

	protected abstract VersionedName GetDefaultName();
	protected abstract string GetBaseName(T0 item);
	protected abstract string GetNameForIndex(PdfValue value, int index);

	internal ResourceListBase(PdfResourceDictionary resources, VersionedName defaultName) : this(ColorSourceProvider.CreateFactory(resources, defaultName)) { }

	private ResourceListBase(NodeFactory factory) : base(null)
	{
		this.factory = factory;
	}

	[SpecialName]
	internal sealed override NodeFactory GetSource() { return factory; }

	internal sealed override ObjectSource Source
	{
		get { return factory.Profile(); }
	}

	[SpecialName]
	internal sealed override PdfDictionary GetResourceSource() { return factory.Profile(); }

	[SpecialName]
	internal sealed override PdfArray GetParent() { return null; }

	private T0 ToItem(PdfValue value) { return CreateItem(value.AsNode()); }
	private PdfValue ToValue(T0 item) { return GetNode(item).AsValue(); }

	private protected sealed override T0 GetItemAt(int index)
	{
		// Valid indexes run from 0 to count-1. For an empty list the reported range is formatted
		// as 0 to -1.
		if (index < 0 || index >= this.GetItemCount())
			throw new System.ArgumentOutOfRangeException(StringTable.GetString(-1061096895),
				index,
				RangeFormatter.Format(0, this.GetItemCount() - 1));

		return ToItem(GetEntryAt(index).GetValue());
	}

	private protected sealed override void SetItemAt(int index, T0 item)
	{
		// Positional replacement is rejected; entries are written by name through SetNamedItem or
		// AddNamedItem.
		throw new System.NotSupportedException();
	}

	private protected sealed override void ClearItems() { factory.Profile(null); }

	private protected sealed override bool ContainsItem(T0 item) { return IndexOfItem(item) >= 0; }
	private protected sealed override System.Collections.Generic.IEnumerator<T0> GetEnumerator() { return this.GetTypedEnumerator(); }
	public ResourceListBase<T0>.Enumerator2 GetTypedEnumerator() { return new ResourceListBase<T0>.Enumerator2(this); }

	/// <summary>
	/// Arguments are validated against Count first; items are then written in enumeration order
	/// starting at arrayIndex.
	/// </summary>
	private protected sealed override void CopyItemsTo(T0[] array, int arrayIndex)
	{
		ListWrapperBase.ValidateCopyArguments(array, arrayIndex, Count);

		int index = 0;

		using (ResourceListBase<T0>.Enumerator2 enumerator = GetTypedEnumerator())
			while (enumerator.MoveNext())
			{
				T0 item = enumerator.Current;

				array[arrayIndex + index] = item;

				index++;
			}
	}

	/// <summary>
	/// Assigns by name through the dictionary indexer. Unlike AddNamedItem, it does not update the
	/// item's cached name and owner.
	/// </summary>
	internal void SetNamedItem(BinarySequence name, T0 item) { PdfObjectHelper.GetDictionary(this)[name] = ResourceListBase<T0>.PrepareValue(ToValue(item)); }

	internal void AddNamedItem(BinarySequence name, T0 item)
	{
		PdfObjectHelper.GetDictionary(this).Add(name, ResourceListBase<T0>.PrepareValue(ToValue(item)));
		// Caching this list and the name lets a later GetOrAddName for the same item return
		// immediately.
		item.SetCachedValue(new ColorValue(name, this));
	}

	internal BinarySequence GetOrAddName(T0 item)
	{
		ColorValue ownerReference = item.GetCachedValue();

		// Fast path: the item already carries a name issued by this list.
		if (ownerReference.GetOwner() == this)
			return ownerReference.GetName();

		var result = FindName(item);

		// No entry was found. A name cached from no owner is reused unless this list already uses
		// it. An item cached by another list, or one with no name, gets a generated name. The
		// chosen name is then added.
		if (result == null)
		{
			ownerReference = item.GetCachedValue();

			if (ownerReference.GetOwner() == null)
			{
				ownerReference = item.GetCachedValue();

				if (ownerReference.GetName() != null)
				{
					ownerReference = item.GetCachedValue();
					result = ownerReference.GetName();

					if (IsNameUsed(result))
						result = CreateUniqueName(item);
				}
				else
					result = CreateUniqueName(item);
			}
			else
				result = CreateUniqueName(item);

			AddNamedItem(result, item);
		}
		else
			item.SetCachedValue(new ColorValue(result, this));

		return result;
	}

	private BinarySequence CreateUniqueName(T0 item)
	{
		string resourceId = GetBaseName(item);
		BinarySequence result;

		// Tries the base name plus the counter, post-incrementing each time. For example, with
		// base "X" and counter 3, if "X3" is taken it tries "X4", leaving the counter at 5.
		do { result = BinarySequence.Parse(resourceId + nameCounter++); }
		while (IsNameUsed(result));

		return result;
	}

	private static PdfValue PrepareValue(PdfValue value)
	{
		// Resolves the value, then wraps it in a new indirect object when RequiresIndirect says it
		// must not be stored directly.
		value = value.Resolve();

		if (!value.RequiresIndirect()) return value;

		return IndirectObject.Create(value);
	}

	internal void ResetNames()
	{
		// Numbering restarts at 0, and every item's cached name is cleared, so later GetOrAddName
		// calls assign names afresh.
		nameCounter = 0;

		using (ResourceListBase<T0>.Enumerator2 enumerator = GetTypedEnumerator())
			while (enumerator.MoveNext())
				enumerator.Current.SetCachedValue(default(ColorValue));
	}

	public partial struct Enumerator2 : System.Collections.Generic.IEnumerator<T0>, System.Collections.IEnumerator, System.IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ResourceListBase<T0> list;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly System.Collections.Generic.IEnumerator<NamedValue> entries;

		/// <summary>
		/// Each read converts the current entry's value through ToItem; nothing is cached between
		/// reads.
		/// </summary>
		public T0 Current
		{
			get { return list.ToItem(entries.Current.GetValue()); }
		}

		public bool MoveNext() { return entries.MoveNext(); }
		public void Dispose() { entries.Dispose(); }

		object System.Collections.IEnumerator.Current
		{
			get { return list.ToItem(((NamedValue)((IEnumerator)entries).Current).GetValue()); }
		}

		/// <summary>
		/// Reset, MoveNext and Dispose all delegate to the underlying entry enumerator.
		/// </summary>
		void System.Collections.IEnumerator.Reset() { entries.Reset(); }
	}
}
