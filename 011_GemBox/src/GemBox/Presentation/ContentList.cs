/*
 * Presents a singly linked chain of PDF dictionaries as an indexed list. The head is read and
 * written through Holder, and each item's Parent points to the next item. The count is cached
 * lazily and adjusted on each insert or remove. version increments on each change so that live
 * ItemEnumerators fail. Index-based access walks the chain from the head.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Presentation
{
	internal class ContentList : EnumerableView<PdfDictionaryBase>
	{
		#region Instance fields

		/// <summary>
		/// Stores the chain's head dictionary through GetUsage and SetUsage.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly IActionHolder Holder;

		/// <summary>
		/// Stays null until GetCount first walks the chain. After that it is kept in step by the
		/// four link methods through SetCount.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int? count;

		/// <summary>
		/// Bumped by every insert or remove. Each enumerator compares its own copy against this
		/// value on MoveNext and Reset.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int version;

		#endregion

		#region Constructors

		internal ContentList(IActionHolder holder)
			: base(null)
		{
			this.Holder = holder;
		}

		#endregion

		#region Instance properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override ObjectSource Source
		{
			// The list has no object source; items are reached only through the chain.
			// ConvertToItem and ConvertFromItem likewise throw.
			get => throw new NotSupportedException();
		}

		private protected override int Count => this.GetCount();

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDictionaryBase FirstItem
		{
			get => PdfDictionaryBase.FromDictionary(this.Holder.GetUsage());
			// Assigning null clears the head through SetUsage(null).
			private set => this.Holder.SetUsage(value != null ? value.GetStorage() : null);
		}

		#endregion

		#region Instance methods

		private protected override int GetVersion() => this.version;

		internal int GetCount()
		{
			// The chain is counted once by enumeration, then served from the cache.
			if (!this.count.HasValue)
			{
				this.count = 0;

				using (var enumerator = this.CreateEnumerator())
				{
					while (enumerator.MoveNext())
					{
						_ = enumerator.Current;
						this.count++;
					}
				}
			}

			return this.count.Value;
		}

		internal void SetCount(int value) => this.count = value;

		public GoToAction AddGraphicFromReference(ExplicitDestination value)
		{
			var action = GoToAction.Create();
			action.Destination = value;

			// The Add methods append by inserting at index count. InsertItemAt then walks to the
			// last item and links the new action after it.
			Insert(this.GetCount(), action);
			return action;
		}

		public GoToAction AddGraphicFromName(string value)
		{
			var action = GoToAction.Create();
			action.DestinationName = value;

			Insert(this.GetCount(), action);
			return action;
		}

		public GoToAction AddGraphicWithCoordinates(ImageContext value, Zoom zoomLevel, double?[] zoomPair)
		{
			var action = GoToAction.Create();
			action.SetDestination(value, zoomLevel, zoomPair);

			Insert(this.GetCount(), action);
			return action;
		}

		public TextAction AddText(string value)
		{
			var action = TextAction.Create();
			action.SetText(value);

			Insert(this.GetCount(), action);
			return action;
		}

		public LabelAction AddLabel(string value)
		{
			var action = LabelAction.Create();
			action.SetLabel(value);

			Insert(this.GetCount(), action);
			return action;
		}

		public SpanAction AddSpan(string value)
		{
			var action = SpanAction.Create();
			action.SetSpan(value);

			Insert(this.GetCount(), action);
			return action;
		}

		public EmptyAction AddEmpty()
		{
			var action = EmptyAction.Create();

			Insert(this.GetCount(), action);
			return action;
		}

		public BookmarkAction AddBookmark(string value)
		{
			var action = BookmarkAction.Create();
			action.SetBookmark(value);

			Insert(this.GetCount(), action);
			return action;
		}

		public LinkAction AddLink(string value)
		{
			var action = LinkAction.Create();
			action.SetLink(value);

			Insert(this.GetCount(), action);
			return action;
		}

		private protected override PdfDictionaryBase ConvertToItem(PdfValue item) => throw new NotSupportedException();

		private protected override PdfValue ConvertFromItem(PdfDictionaryBase item) => throw new NotSupportedException();

		private protected override PdfDictionaryBase GetItemAt(int index)
		{
			// Lookup is linear. The range check uses the cached count, so null is returned only if
			// the chain is shorter than that count.
			if (index < 0 || index >= this.GetCount())
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1060962027), index, RangeFormatter.Format(0, this.GetCount() - 1));

			var enumerator = new ItemEnumerator(this);
			while (enumerator.MoveNext())
			{
				if (enumerator.GetIndex() == index)
					return enumerator.Current;
			}

			return null;
		}

		private protected override void SetItemAt(int index, PdfDictionaryBase item)
		{
			// Remove then insert at the same index leaves the count unchanged and bumps version
			// twice.
			this.RemoveItemAt(index);
			this.InsertItemAt(index, item);
		}

		private protected override void InsertItemAt(int index, PdfDictionaryBase item)
		{
			if (index < 0 || index > this.GetCount())
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1060961944), index, RangeFormatter.Format(0, this.GetCount()));

			Guard2.CheckNotNull(item, StringTable.GetString(-1060848248));

			// Index 0 replaces the head. Any other index links the item after its predecessor,
			// which is found by walking the chain.
			if (index == 0)
				this.InsertAtStart(item);
			else
				this.InsertAfter(this.GetItemAt(index - 1), item);
		}

		private protected override void RemoveItemAt(int index)
		{
			if (index < 0 || index >= this.GetCount())
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1060961949), index, RangeFormatter.Format(0, this.GetCount() - 1));

			if (index == 0)
				this.RemoveAtStart();
			else
				this.RemoveAfter(this.GetItemAt(index - 1));
		}

		private protected override int IndexOfItem(PdfDictionaryBase item)
		{
			var enumerator = new ItemEnumerator(this);
			while (enumerator.MoveNext())
			{
				// Matches by reference identity, not by dictionary contents.
				if ((object)enumerator.Current == (object)item)
					return enumerator.GetIndex();
			}

			return -1;
		}

		private protected override IEnumerator<PdfDictionaryBase> GetItemEnumerator() => this.CreateEnumerator();

		private void InsertAtStart(PdfDictionaryBase value)
		{
			// The old head is saved before FirstItem is overwritten, so it can become the new
			// item's successor.
			var next = this.FirstItem;
			this.FirstItem = value;
			value.Parent = next;

			// Adds one to the count that InsertItemAt's range check has already cached. If the
			// count were uncached here, the walk would already include the new link.
			var count = this.GetCount() + 1;
			this.SetCount(count);

			this.version++;
		}

		private void InsertAfter(PdfDictionaryBase item, PdfDictionaryBase value)
		{
			var next = item.Parent;
			item.Parent = value;
			value.Parent = next;

			var count = this.GetCount() + 1;
			this.SetCount(count);

			this.version++;
		}

		private void RemoveAtStart()
		{
			var current = this.FirstItem;
			var next = current.Parent;
			// Clears the detached item's Parent so it no longer points into the chain.
			current.Parent = null;
			this.FirstItem = next;

			var count = this.GetCount() - 1;
			this.SetCount(count);

			this.version++;
		}

		private void RemoveAfter(PdfDictionaryBase item)
		{
			// Unlinks item's successor by pointing item at the successor's successor, then
			// detaches the removed item.
			var current = item.Parent;
			var following = current.Parent;
			current.Parent = null;
			item.Parent = following;

			var count = this.GetCount() - 1;
			this.SetCount(count);

			this.version++;
		}

		public ItemEnumerator CreateEnumerator()
		{
			return new ItemEnumerator(this);
		}

		#endregion

		#region ItemEnumerator

		/// <summary>
		/// Starts before the head with index -1. After the last item, current is null and index
		/// equals the item count.
		/// </summary>
		public struct ItemEnumerator : IEnumerator<PdfDictionaryBase>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly ContentList list;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly int version;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private int index;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private PdfDictionaryBase current;

			internal ItemEnumerator(ContentList list)
			{
				this.list = list;
				this.version = list.GetVersion();
				this.index = -1;
				this.current = null;
			}

			internal int GetIndex() => this.index;

			public PdfDictionaryBase Current => this.current;

			public bool MoveNext()
			{
				// Any insert or remove after this enumerator was created makes MoveNext throw.
				if (this.version != this.list.GetVersion())
					throw new InvalidOperationException(StringTable.GetString(-1060961888));

				// A null current is either the start (index -1), which loads the head, or the end,
				// after which MoveNext keeps returning false.
				if (this.current == null)
				{
					if (this.index == -1)
						this.current = this.list.FirstItem;
					else
						return false;
				}
				else
					this.current = this.current.Parent;

				// index advances even on the step that runs off the end, so after enumeration it
				// equals the count.
				this.index++;

				return this.current != null;
			}

			public void Dispose()
			{
			}

			object IEnumerator.Current
			{
				get
				{
					// Uses Count, the cached item count, to tell when the enumerator is past the
					// end.
					if (this.index == -1 || this.index == this.list.Count)
						throw new InvalidOperationException(StringTable.GetString(-1060961796));

					return this.Current;
				}
			}

			void IEnumerator.Reset()
			{
				if (this.version != this.list.GetVersion())
					throw new InvalidOperationException(StringTable.GetString(-1060961888));

				this.index = -1;
				this.current = null;
			}
		}

		#endregion
	}
}
