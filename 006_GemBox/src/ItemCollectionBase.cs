/*
 * Abstract save step that decides whether a document needs writing and sorts its indirect objects
 * into four read-only lists: added, retained, pending and unchanged. CanExecute records the result
 * of RequiresUpdate in a flag. The later hooks (the collection override, ValidateState and
 * ValidateResult) do nothing unless that flag is set, so the lists stay null when it is not.
 * Derived classes then use ApplyCollections and BuildEntries to give pending and added items
 * layouts, numbers and indices from a DocumentHandle. Classification runs in one of two modes: a
 * full comparison against a dictionary snapshot, or a lighter pass that only checks each item's
 * cptj().
 */
using System.Linq;

internal abstract class ItemCollectionBase : DocumentSaverBase
{
	/// <summary>
	/// Result of RequiresUpdate as of the last CanExecute call.
	/// </summary>
	private bool flag;
	/// <summary>
	/// Items missing from the dictionary snapshot; this list is filled only in full-comparison
	/// mode.
	/// </summary>
	private System.Collections.Generic.IList<IndirectObject> addedItems;
	/// <summary>
	/// Items whose cptj() is true.
	/// </summary>
	private System.Collections.Generic.IList<IndirectObject> retainedItems;
	/// <summary>
	/// Parentless snapshot entries, materialized while the snapshot is still alive.
	/// </summary>
	private System.Collections.Generic.IList<IndirectObject> pendingItems;
	/// <summary>
	/// Items whose cptj() is false (in full mode, only those found in the snapshot).
	/// </summary>
	private System.Collections.Generic.IList<IndirectObject> unchangedItems;

	internal ItemCollectionBase(PdfDocument2 document, ResourceHolder2 holder) : base(document, holder)
	{
	}

	protected bool IsFlagSet()
	{
		return flag;
	}

	private void SetFlag(bool value)
	{
		flag = value;
	}

	protected System.Collections.Generic.IList<IndirectObject> AddedItems
	{
		get
		{
			return addedItems;
		}

		private set
		{
			addedItems = value;
		}
	}

	protected System.Collections.Generic.IList<IndirectObject> RetainedItems
	{
		get
		{
			return retainedItems;
		}

		private set
		{
			retainedItems = value;
		}
	}

	protected System.Collections.Generic.IList<IndirectObject> PendingItems
	{
		get
		{
			return pendingItems;
		}

		private set
		{
			pendingItems = value;
		}
	}

	protected System.Collections.Generic.IList<IndirectObject> UnchangedItems
	{
		get
		{
			return unchangedItems;
		}

		private set
		{
			unchangedItems = value;
		}
	}

	private bool IsDetachedFromHead()
	{
		// True when the context's czfr is not the same instance, compared by reference, as the
		// head obtained from it.
		return !object.ReferenceEquals(GetContext().cygp.czfr, GetContext().cygp.czfr.comm().GetHead());
	}

	protected sealed override bool CanExecute()
	{
		SetFlag(RequiresUpdate(GetContext()));
		// Runs when an update is required, or when the context is detached from its head even
		// though nothing changed.
		return IsFlagSet() || IsDetachedFromHead();
	}

	protected override void __nbe56ecace5b092369ae7260e()
	{
		var version = ResolveVersion(out Utf8Sequence sequence, out var count);
		// The comparison is taken before any update, so a version equal to the current one still
		// passes the sequence check below.
		var comparison = version.CompareTo(GetContext().ctrm());
		// A resolved version that sorts above the current one raises the document's version. One
		// that sorts below leaves both the version and the sequence untouched.
		if(comparison > 0)
		{
			GetContext().ctrn(version);
		}

		if(sequence != null && comparison >= 0)
		{
			GetContext().ctss(sequence, version, count);
		}

		base.__nbe56ecace5b092369ae7260e();
	}

	protected override void __n261a26a857acbe9fc60148c4()
	{
		// Without the flag, neither the base step nor CollectItems runs and the four lists stay
		// null. ApplyCollections and BuildEntries read those lists unguarded, so call them only
		// when the flag is set.
		if(!IsFlagSet())
		{
			return;
		}

		base.__n261a26a857acbe9fc60148c4();
		if(GetSettings().bpqo())
		{
			GetContext().ctrj().boal(GetStartTime());
		}

		CollectItems();
	}

	protected IndirectObject EnsureReference(DocumentHandle handle, out bool created)
	{
		IndirectObject resourceCharStyle;
		// Without pending input on the target there is nothing to reference, so the method returns
		// null with created false.
		if(GetTarget().GetPendingInput() != null)
		{
			// Reuses an existing reference from the head's attributes when one exists.
			resourceCharStyle = handle.czfe.czfb.GetAttributes().cptf();
			if(resourceCharStyle != null)
			{
				created = false;
				return resourceCharStyle;
			}
			else
			{
				created = true;
				// Otherwise builds a new indirect object from the pending input, stores it under
				// PageNode.crge and reports created true.
				resourceCharStyle = IndirectObject.Create(GetTarget().GetPendingInput().bxsd(false));
				handle.czfb.__nb21f7d8a568aa40ca8c11689().bxsl(PageNode.crge, resourceCharStyle);
				return resourceCharStyle;
			}
		}
		else
		{
			created = false;
			return null;
		}
	}

	protected sealed override void ValidateState()
	{
		if(!IsFlagSet())
		{
			return;
		}

		// Every item in all four lists gets cptu(), whatever its category.
		ItemHelper.bsqi<IndirectObject>(AddedItems, item => item.cptu());
		ItemHelper.bsqi<IndirectObject>(RetainedItems, item => item.cptu());
		ItemHelper.bsqi<IndirectObject>(PendingItems, item => item.cptu());
		ItemHelper.bsqi<IndirectObject>(UnchangedItems, item => item.cptu());
	}

	protected sealed override void ValidateResult()
	{
		if(!IsFlagSet())
		{
			return;
		}

		// Added and unchanged items get cptv(); retained and pending items get cptw().
		ItemHelper.bsqi<IndirectObject>(AddedItems, item => item.cptv());
		ItemHelper.bsqi<IndirectObject>(RetainedItems, item => item.cptw());
		ItemHelper.bsqi<IndirectObject>(PendingItems, item => item.cptw());
		ItemHelper.bsqi<IndirectObject>(UnchangedItems, item => item.cptv());
	}

	protected sealed override CrossReferenceParser CreateHeader()
	{
		// This step writes no header or footer of its own.
		return null;
	}

	protected sealed override RangeInfo CreateFooter()
	{
		return null;
	}

	protected DocumentHandle GetTargetContext()
	{
		// A detached context writes against czfr.coml() instead of the target's head.
		if(IsDetachedFromHead())
		{
			return GetContext().cygp.czfr.coml();
		}
		else
		{
			return GetTarget().GetHead();
		}
	}

	private static bool UsesFullComparison(PdfDocument2 document)
	{
		// Full comparison applies when ctrc().bpqt() holds, or when both cygp.cqds() and
		// ctrc().bpqu() hold.
		return document.ctrc().bpqt() || (document.cygp.cqds() && document.ctrc().bpqu());
	}

	private void CollectItems()
	{
		if(UsesFullComparison(GetContext()))
		{
			// cqei runs before the snapshot is taken, just as in RequiresUpdate.
			GetContext().cygp.cqei();
			using OwnedItemCollection2 snapshot = GetContext().GetDictionary().cpub(true);
			var added = new System.Collections.Generic.List<IndirectObject>();
			var retained = new System.Collections.Generic.List<IndirectObject>();
			var unchanged = new System.Collections.Generic.List<IndirectObject>();
			foreach(var item in GetContext().cygp)
			{
				// An item missing from the snapshot counts as added even if its cptj() is true;
				// only snapshot members are split into retained and unchanged.
				if(!snapshot.Contains(item))
				{
					added.Add(item);
				}
				else if(item.cptj())
				{
					retained.Add(item);
				}
				else
				{
					unchanged.Add(item);
				}
			}

			AddedItems = added.AsReadOnly();
			RetainedItems = retained.AsReadOnly();
			// ToList materializes the pending list before the using declaration disposes the
			// snapshot at the end of this block.
			PendingItems = snapshot.Where(candidate => candidate.HasNoParent()).ToList().AsReadOnly();
			UnchangedItems = unchanged.AsReadOnly();
			return;
		}

		{
			var retained = new System.Collections.Generic.List<IndirectObject>();
			var unchanged = new System.Collections.Generic.List<IndirectObject>();
			using OwnedItemCollection2 snapshot = GetContext().GetDictionary().cpub(false);
			foreach(var item in GetContext().cygp)
			{
				if(item.cptj())
				{
					retained.Add(item);
					// Each retained item updates the snapshot through cpub before the pending
					// entries are read from it.
					item.cpub(snapshot, false);
				}
				else
				{
					unchanged.Add(item);
				}
			}

			// Collections2<IndirectObject>.bnnr is used here in place of a collected list.
			AddedItems = Collections2<IndirectObject>.bnnr;
			RetainedItems = retained.AsReadOnly();
			PendingItems = snapshot.Where(candidate => candidate.HasNoParent()).ToList().AsReadOnly();
			UnchangedItems = unchanged.AsReadOnly();
			return;
		}
	}

	internal static bool RequiresUpdate(PdfDocument2 document)
	{
		// A dictionary reporting cptj() forces an update regardless of its items.
		if(document.GetDictionary().cptj())
		{
			return true;
		}

		if(UsesFullComparison(document))
		{
			document.cygp.cqei();
			using var snapshot = document.GetDictionary().cpub(true);
			// Applies the same tests CollectItems uses for the added and retained lists, stopping
			// at the first match.
			if(document.cygp.Any(item => !snapshot.Contains(item) || item.cptj()))
			{
				return true;
			}

			// Parentless snapshot entries would become pending items, so they also require an
			// update.
			if(snapshot.Any(item => item.HasNoParent()))
			{
				return true;
			}
		}
		else if(document.cygp.Any(item => item.cptj()))
		{
			return true;
		}

		return false;
	}

	protected int ApplyCollections(System.Collections.Generic.IEnumerable<IndirectObject> items, DocumentHandle handle, out int lastIndex)
	{
		// Pending items are placed ahead of the caller's items, so they receive layouts, numbers
		// and indices first.
		return ApplyCollections(PendingItems.Concat(items), AddedItems, handle, GetSettings(), out lastIndex);
	}

	protected System.Collections.Generic.List<DrawCommand> BuildEntries(int extraCount, int layoutIndex, DocumentHandle handle)
	{
		// The capacity reserves one slot plus room for all three lists and extraCount, so callers
		// adding those entries avoid regrowth.
		var entries = new System.Collections.Generic.List<DrawCommand>(1 + AddedItems.Count + RetainedItems.Count + PendingItems.Count + extraCount);
		// Only added items that already have a parent produce tokens.
		var tokens = GetContext().cygp.cqee(AddedItems.Where(item => !item.HasNoParent()));
		// A negative layoutIndex falls back to the afkc() of the handle's first conm() entry, or
		// to 0 when there is none.
		entries.AddRange(DrawCommand.crnt(tokens, layoutIndex < 0 ? (handle.conm().FirstOrDefault()?.afkc() ?? 0) : layoutIndex));
		return entries;
	}

	protected void RegisterConfiguration(DocumentHandle handle)
	{
		ConfigurationRegistry.blbo(handle.conf());
	}

	private static int ApplyCollections(System.Collections.Generic.IEnumerable<IndirectObject> items, System.Collections.Generic.IEnumerable<IndirectObject> added, DocumentHandle handle, ConfigOptions options, out int lastIndex)
	{
		// When this handle value is non-zero, only empty items qualify for pairing and layouts.
		var emptyOnly = handle.__nf1f00abdffb183f390425bb0() != 0;
		// Each Where is evaluated lazily on enumeration, so every step filters the items as they
		// stand after the previous step has run.
		if(options.bpqv())
		{
			PairItems(
				items.Where(item => item.HasNoParent() && (!emptyOnly || item.IsEmpty())),
				FilterSmallSize(added));
		}

		// lastIndex is -1 when layouts are disabled or when no item was paired with a layout.
		lastIndex = options.bpqw() ? AssignLayouts(items.Where(item => item.HasNoParent() && (!emptyOnly || item.IsEmpty())), handle.czfe.conm()) : -1;
		if(options.bpqx())
		{
			AssignNumbers(items.Where(item => item.HasNoParent()), handle.czfe.conn());
		}

		// Index assignment runs on every parentless item, whatever the options say.
		return DocumentSaverBase.AssignIndices(items.Where(item => item.HasNoParent()), handle.czfe.comw());
	}

	private static System.Collections.Generic.IEnumerable<IndirectObject> FilterSmallSize(System.Collections.Generic.IEnumerable<IndirectObject> items)
	{
		// Keeps added items whose parent data bhtt() is below 65534.
		return items.Where(item => item.GetParentDataOrEmpty().bhtt() < 65534);
	}

	private static void PairItems(System.Collections.Generic.IEnumerable<IndirectObject> sources, System.Collections.Generic.IEnumerable<IndirectObject> targets)
	{
		System.Collections.Generic.IEnumerator<IndirectObject> sourceEnumerator;
		System.Collections.Generic.IEnumerator<IndirectObject> targetEnumerator;
		using(sourceEnumerator = sources.GetEnumerator())
		{
			using(targetEnumerator = targets.GetEnumerator())
			{
				// Pairs items in order and stops when either sequence ends. For example, three
				// sources and two targets give two cqed calls and leave the third source alone.
				while(sourceEnumerator.MoveNext() && targetEnumerator.MoveNext())
				{
					var source = sourceEnumerator.Current;
					var target = targetEnumerator.Current;
					target.Document.cqed(target, source);
				}
			}
		}
	}

	private static int AssignLayouts(System.Collections.Generic.IEnumerable<IndirectObject> items, System.Collections.Generic.IEnumerable<LayoutInfo2> layouts)
	{
		int lastIndex = -1;
		System.Collections.Generic.IEnumerator<IndirectObject> itemEnumerator;
		System.Collections.Generic.IEnumerator<LayoutInfo2> layoutEnumerator;
		LayoutInfo2 layout;
		using(itemEnumerator = items.GetEnumerator())
		{
			using(layoutEnumerator = layouts.GetEnumerator())
			{
				while(itemEnumerator.MoveNext() && layoutEnumerator.MoveNext())
				{
					var item = itemEnumerator.Current;
					layout = layoutEnumerator.Current;
					// Records each consumed layout's afkj() before afkn() and cqdz run, so the
					// returned value belongs to the last pair.
					lastIndex = layout.afkj();
					layout.afkn();
					item.Document.cqdz(item, layout);
				}
			}
		}

		return lastIndex;
	}

	private static void AssignNumbers(System.Collections.Generic.IEnumerable<IndirectObject> items, System.Collections.Generic.IEnumerable<int> numbers)
	{
		System.Collections.Generic.IEnumerator<IndirectObject> itemEnumerator;
		System.Collections.Generic.IEnumerator<int> numberEnumerator;
		using(itemEnumerator = items.GetEnumerator())
		{
			using(numberEnumerator = numbers.GetEnumerator())
			{
				// Uses the same zip as PairItems, so surplus items or numbers are left unused.
				while(itemEnumerator.MoveNext() && numberEnumerator.MoveNext())
				{
					var item = itemEnumerator.Current;
					var number = numberEnumerator.Current;
					item.Document.cqdz(item, number);
				}
			}
		}
	}
}
