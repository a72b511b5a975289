/*
 * Caches the indirect objects of a source node in a dictionary keyed by ColumnIndex, creating each
 * object lazily from the node's index the first time it is requested. The indexer, Insert and
 * Remove keep each cached object bound to its IndexEntry container, and an optional observer is
 * told about every object that is inserted. Populate resolves every object that has no value yet.
 * The indexer adds objects it creates to the pending list, so objects reached through references
 * are resolved as well. Prune drops objects whose entries have become free and refreshes the rest.
 */
using System.Linq;

sealed partial class Document4 : System.Collections.Generic.IEnumerable<IndirectObject>, global::System.Collections.IEnumerable {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private global::System.Collections.Generic.List<IndirectObject> pending;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private DataNode source;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool populated;
	internal Document4(DataNode sourceNode, PdfDictionary observerDictionary, bool isPopulated) {
		objects = new System.Collections.Generic.Dictionary<ColumnIndex, IndirectObject>();
		Source = sourceNode;
		Observer = observerDictionary;
		SetPopulated(isPopulated);
	}
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly global::System.Collections.Generic.Dictionary<ColumnIndex, IndirectObject> objects = new System.Collections.Generic.Dictionary<ColumnIndex, IndirectObject>();
	internal Document4(DataNode sourceNode) {
		Source = sourceNode;
	}
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public DataNode Source {
		get {
			return source;
		}
		private set {
			source = value;
		}
	}
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public PdfDictionary Observer {
		get {
			return observer;
		}
		private set {
			observer = value;
		}
	}
	internal bool IsPopulated() {
		return populated;
	}
	private void SetPopulated(bool value) {
		populated = value;
	}
	public int Count {
		get {
			return objects.Count;
		}
	}
	[global::System.Runtime.CompilerServices.IndexerName("Entry")]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	internal IndirectObject this[ColumnIndex key] {
		get {
			IndirectObject result;
			if (!objects.TryGetValue(key, out result)) {
				IndexEntry entry = FindIndexEntry(key);
				bool added = true;
				if (entry != null) {
					if (entry.GetKey() == key || !objects.TryGetValue(entry.GetKey(), out result))
						{
						Insert(result = new IndirectObject(), entry);
						}
					else {
						added = false;
					}
				}
				else {
					return null;
				}
				if (added)
				{
					pending?.Add(result);
				}
			}
			return result;
		}
	}
	internal void SetSource(DataNode sourceNode) {
		Source = sourceNode;
	}
	internal void SetObserver(PdfDictionary observerDictionary) {
		Observer = observerDictionary;
		foreach (IndirectObject item in this)
		{
			Observer.Register(item);
		}
	}
	/// <summary>
	/// A source with a max index is consulted by object number, and both missing and free entries
	/// give null. Without one, an entry is made up from the key, so every key resolves.
	/// </summary>
	private IndexEntry FindIndexEntry(ColumnIndex key) {
		if (Source.HasMaxIndex())
		{
			IndexEntry entry = Source.FindEntry(key.GetNumber());
			if ((entry == null || entry.GetKind() != EntryKind.Free)) {
			return entry;
			}
			else {
				return null;
			}
		}
		return new IndexEntry(key);
	}
	internal IndirectObject Attach(PdfValue value) {
		IndirectObject item = IndirectObject.Create(value);
		Observer.Register(item);
		return item;
	}
	internal void Insert(IndirectObject item, int number) {
		Insert(item, new IndexEntry(new ColumnIndex(number, 0)));
	}
	internal void Insert(IndirectObject item, IndexEntry entry) {
		objects.Add(entry.GetKey(), item);
		AssignContainer(item, entry);
		Observer?.Register(item);
	}
	internal RowColumn OpenRead(IndirectObject item, long offset) {
		item.ClearOffset();
		return item.Container.OpenRead(Source, offset);
	}
	internal RowColumn OpenReadRange(IndirectObject item, int start, int length) {
		item.ClearOffset();
		return item.Container.OpenReadRange(Source, start, length);
	}
	internal ViewScope Pin(IndirectObject item, long offset) {
		OpenRead(item, offset);
		return new ViewScope(item.Container);
	}
	internal void MoveTo(IndirectObject item, IndirectObject target) {
		// The entry is read first because Remove clears the item's container.
		IndexEntry entry = item.Container;
		Remove(item);
		entry.Reset();
		target.Document.Insert(target, entry);
	}
	internal bool Remove(IndirectObject item) {
		if (!item.IsDetached())
		{
			objects.Remove(item.GetFlags());
			ReleaseContainer(item);
			return true;
		}
		return false;
	}
	/// <summary>
	/// This runs lazily, so items are removed only as the caller enumerates the returned keys.
	/// </summary>
	internal global::System.Collections.Generic.IEnumerable<ColumnIndex> Remove(global::System.Collections.Generic.IEnumerable<IndirectObject> items) {
		foreach (IndirectObject item in items)
		{
			ColumnIndex key = item.GetFlags();
			Remove(item);
			yield return key;
		}
	}
	internal void ClearAll() {
		foreach (IndirectObject item in this)
		{
			ReleaseContainer(item);
		}
		objects.Clear();
	}
	/// <summary>
	/// Direct values are returned as they are. References go through the indexer and may yield
	/// null. Any other value is treated as an ObjectSource that resolves its nested references
	/// through ResolveReference.
	/// </summary>
	internal PdfValue Resolve(PdfValue value, bool prepare) {
		if (value.IsDirect())
		{
			return value;
		}
		else if (value.IsReference())
			{
			return this[((IndirectObject)(object)value).GetFlags()];
		}
		else {
			ObjectSource objectSource = (ObjectSource)(object)value;
			if (prepare)
			{
				objectSource.Prepare();
			}
			return objectSource.Resolve(ResolveReference);
		}
	}
	internal int Prune() {
		int removed = 0;
		// The loop runs over a snapshot because Remove changes the dictionary during it.
		foreach (IndirectObject item in ((global::System.Collections.Generic.IEnumerable<IndirectObject>)this).ToArray())
		{
			if (item.Container.IsStale())
			{
				// A stale container is looked up again, so an entry that is now free or missing
				// removes the object.
				IndexEntry entry = FindIndexEntry(item.GetFlags());
				if (entry == null)
				{
					Remove(item);
					removed++;
				}
				else {
					item.Container.Update(entry);
				}
			}
		}
		return removed;
	}
	internal void Populate() {
		if (IsPopulated())
		{
			return;
		}
		// Setting pending lets the indexer append objects it creates while items are being
		// resolved.
		pending = new global::System.Collections.Generic.List<IndirectObject>();
		foreach (IndirectObject item in this)
		{
			if (!item.HasValue())
			{
				pending.Add(item);
			}
		}
		// Each pass resolves only the items added since the last pass, and the loop stops once a
		// pass adds nothing. For example, with 3 pending items whose resolution adds 2 more, the
		// first pass covers indices 0 to 2 and the second covers 3 to 4.
		for (int done = 0, index, count = pending.Count; count - done > 0;)
		{
			for (index = done; index < count; index++)
			{
				pending[index].EnsureResolved();
			}
			done = count;
			count = pending.Count;
		}
		pending = null;
		SetPopulated(true);
	}
	private static void AssignContainer(IndirectObject item, IndexEntry entry) {
		item.SetContainer(entry);
	}
	private static void ReleaseContainer(IndirectObject item) {
		item.SetContainer(null);
	}
	/// <summary>
	/// Gets an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	public global::System.Collections.Generic.IEnumerator<IndirectObject> GetEnumerator() {
		return objects.Values.GetEnumerator();
	}
	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
	private PdfValue ResolveReference(IndirectObject item) {
		return this[item.GetFlags()];
	}
	/// <summary>
	/// Represents a dispose-able object.
	/// </summary>
	internal struct ViewScope : global::System.IDisposable {
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly IndexEntry entry;
		public ViewScope(IndexEntry entry) {
			this.entry = entry;
		}
		public void Dispose() {
			entry.Unpin();
		}
	}
}
