/*
 * Turns a shape's point runs into a list of pooled Metrics buffers, with one BufferChunk per run,
 * and each chunk owns its IMemoryOwner until it is disposed. Build takes the per-item buffers from
 * a PageDocument, or otherwise the point sources from GetPoints through xod. In the PageDocument
 * path, each buffer's last slot is overwritten with its first before it is wrapped. The list is a
 * read-only, indexable view over the chunk array, and disposing it disposes every chunk.
 */
using System;
using System.Linq;

internal sealed partial class BufferList : global::System.IDisposable, global::System.Collections.Generic.IReadOnlyList<BufferList.BufferChunk>, global::System.Collections.Generic.IReadOnlyCollection<BufferList.BufferChunk>, global::System.Collections.Generic.IEnumerable<BufferList.BufferChunk>, global::System.Collections.IEnumerable
{
	internal sealed class BufferChunk : global::System.IDisposable
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.Buffers.IMemoryOwner<Metrics> memoryOwner;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.Memory<Metrics> memory;

		/// <summary>
		/// Caches owner.Memory once. After Dispose releases the owner and clears this cache,
		/// GetSpan yields an empty span and GetLastIndex returns -1.
		/// </summary>
		internal BufferChunk(global::System.Buffers.IMemoryOwner<Metrics> memoryOwner)
		{
			this.memoryOwner = memoryOwner;
			memory = memoryOwner.Memory;
		}

		public global::System.ReadOnlySpan<Metrics> GetSpan()
		{
			return memory.Span;
		}

		public int GetLastIndex()
		{
			return memory.Length - 1;
		}

		public void Dispose()
		{
			memoryOwner?.Dispose();
			memoryOwner = null;
			memory = default(global::System.Memory<Metrics>);
		}
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private BufferList.BufferChunk[] chunks;

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int totalLength;

	private BufferList(BufferList.BufferChunk[] locations)
	{
		chunks = locations;
		// Adds up length minus one for each chunk: chunks of 5 and 4 slots give 4 + 3 = 7.
		totalLength = Enumerable.Sum((global::System.Collections.Generic.IEnumerable<BufferList.BufferChunk>)locations, (BufferList.BufferChunk x) => x.GetLastIndex());
	}

	public int GetTotalLength()
	{
		return totalLength;
	}

	public int Count => chunks.Length;

	public BufferList.BufferChunk this[int index] => chunks[index];

	/// <summary>
	/// Needs at least one item or point source, because index 0 is read without a check. Only the
	/// first chunk is marked closed, and only when it is the sole chunk.
	/// </summary>
	public static BufferList Build(IPathShape shape, MemoryPool src)
	{
		if (shape is PageDocument pageDocument)
		{
			global::System.Collections.Generic.IReadOnlyList<PageItem> list = pageDocument.__na9aba3a428ceb85981686bbf();
			bool isSingle = list.Count == 1;
			BufferList.BufferChunk[] array = new BufferList.BufferChunk[list.Count];
			global::System.Buffers.IMemoryOwner<Metrics> owner = list[0].uaf(src);
			CopyEndpoints(owner.Memory.Span, isSingle);
			array[0] = new BufferList.BufferChunk(owner);
			for (int i = 1; i < list.Count; i++)
			{
				owner = list[i].uaf(src);
				CopyEndpoints(owner.Memory.Span, isClosed: false);
				array[i] = new BufferList.BufferChunk(owner);
			}
			return new BufferList(array);
		}
		global::System.ReadOnlyMemory<Metrics>[] sources = Enumerable.ToArray(Enumerable.Select(shape.GetPoints(), (ChunkSource x) => x.__ncef1ad359753b7f6b77eb722()));
		bool isSingleSource = sources.Length == 1;
		BufferList.BufferChunk[] array3 = new BufferList.BufferChunk[sources.Length];
		array3[0] = xod(sources[0], isSingleSource, src);
		for (int j = 1; j < sources.Length; j++)
		{
			array3[j] = xod(sources[j], false, src);
		}
		return new BufferList(array3);
	}

	public void Dispose()
	{
		if (chunks == null)
		{
			return;
		}
		BufferList.BufferChunk[] array = chunks;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Dispose();
		}
		// Setting chunks to null makes a second Dispose a no-op. After that, Count, the indexer
		// and enumeration throw a NullReferenceException.
		chunks = null;
	}

	public global::System.Collections.Generic.IEnumerator<BufferList.BufferChunk> GetEnumerator()
	{
		return ((global::System.Collections.Generic.IEnumerable<BufferList.BufferChunk>)chunks).AsEnumerable().GetEnumerator();
	}

	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	internal static void CopyEndpoints(global::System.Span<Metrics> locations, bool isClosed)
	{
		// Overwrites the last slot with the first, so the sequence ends where it starts; an empty
		// span throws here. PolygonWinding orientation runs only for closed input, after this
		// copy.
		locations[locations.Length - 1] = locations[0];
		if (isClosed)
		{
			PolygonWinding.OrientPolygon(locations, 1);
		}
	}
}
