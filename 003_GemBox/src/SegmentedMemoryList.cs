/// <summary>
/// Exposes each segment of a TiledBuffer as a Memory over that buffer's storage. One
/// SegmentMemoryManager per segment is created up front, sized by the buffer's Count at
/// construction. A Memory handed out reads its span from the owner's source at the moment of
/// access. After Release sets source to null, Count, Length, LongLength, the indexer, enumeration
/// and every GetSpan or Pin on a Memory handed out earlier throw InvalidStateException2.
/// </summary>
internal sealed class SegmentedMemoryList<T0> : amw<T0>, System.Collections.Generic.IReadOnlyList<System.Memory<T0>>, System.Collections.Generic.IEnumerable<System.Memory<T0>>, System.Collections.IEnumerable, System.Collections.Generic.IReadOnlyCollection<System.Memory<T0>> where T0 : struct {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	TiledBuffer<T0> source;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	readonly SegmentMemoryManager[] managers;
	public SegmentedMemoryList(TiledBuffer<T0> source) {
		this.source = source;
		managers = new SegmentMemoryManager[source.Count];
		for (int i = 0; i < source.Count; i++) {
			managers[i] = new SegmentMemoryManager(this, i);
		}
	}
	public int Count {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		get {
			EnsureNotReleased();
			return source.Count;
		}
	}
	public int Length() {
		EnsureNotReleased();
		return source.__n14560d052ca25b782430a024();
	}
	public long LongLength() {
		EnsureNotReleased();
		return source.__nea9536cb2e557c2c0cfb0a31();
	}
	public bool HasSource() {
		return source != null;
	}
	public System.Memory<T0> this[int index] {
		get {
			EnsureNotReleased();
			return managers[index].Memory;
		}
	}
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public erv<T0> GetEnumerator() {
		return new erv<T0>(this);
	}
	/// <summary>
	/// Because this is an iterator, the released-state check runs on the first MoveNext, not when
	/// GetEnumerator is called.
	/// </summary>
	System.Collections.Generic.IEnumerator<System.Memory<T0>> System.Collections.Generic.IEnumerable<System.Memory<T0>>.GetEnumerator() {
		EnsureNotReleased();
		for (int i = 0; i < Count; i++) {
			yield return managers[i].Memory;
		}
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return ((System.Collections.Generic.IEnumerable<System.Memory<T0>>)this).GetEnumerator();
	}
	internal void Release() {
		source = null;
	}
	void EnsureNotReleased() {
		if (!HasSource())
			throw new InvalidStateException2(StringTable.GetLabel(-535579108));
	}
	private sealed class SegmentMemoryManager : System.Buffers.MemoryManager<T0> {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly SegmentedMemoryList<T0> owner;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		readonly int index;
		public SegmentMemoryManager(SegmentedMemoryList<T0> owner, int index) {
			this.owner = owner;
			this.index = index;
		}
		/// <summary>
		/// The manager owns no memory of its own, so there is nothing to free.
		/// </summary>
		protected override void Dispose(bool disposing) {
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public override System.Span<T0> GetSpan() {
			owner.EnsureNotReleased();
			return owner.source.bjux(index);
		}
		public override System.Buffers.MemoryHandle Pin(int elementIndex = 0) {
			owner.EnsureNotReleased();
			// The handle comes from the slice's own Pin, so unpinning goes through that handle,
			// and Unpin here is not supported.
			return owner.source[index].Slice(elementIndex).Pin();
		}
		public override void Unpin() {
			throw new System.NotSupportedException();
		}
	}
}
