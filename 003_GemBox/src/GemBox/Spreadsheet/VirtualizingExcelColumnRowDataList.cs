/*
 * Presents the rows of a file read in streaming mode as a read-only list, holding rows only for
 * the currently loaded chunk of RowsPerChunk indexes. When the indexer is asked for an index
 * outside that chunk, it calls the subclass's LoadChunk for the chunk that contains the index. The
 * enumerator and IndexOf both read through the same indexer. Add, Clear, Insert, Remove and
 * RemoveAt throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	internal abstract class VirtualizingExcelColumnRowDataList : IList<ExcelColumnRowBaseData>
	{
		protected const int RowsPerChunk = 100;
		private sealed class VirtualListEnumerator : IEnumerator<ExcelColumnRowBaseData>
		{
			private readonly VirtualizingExcelColumnRowDataList virtualList;
			/// <summary>
			/// Starts before the first row; MoveNext advances it and stops at rowCount.
			/// </summary>
			private int position = -1;

			public VirtualListEnumerator(VirtualizingExcelColumnRowDataList virtualList)
			{
				this.virtualList = virtualList;
			}

			public void Dispose()
			{
			}

			public bool MoveNext()
			{
				return ++position < virtualList.rowCount;
			}

			public void Reset()
			{
				position = -1;
			}

			public ExcelColumnRowBaseData Current
			{
				get { return virtualList[position]; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}
		}

		/// <summary>
		/// Rows of the loaded chunk, keyed by absolute row index; a missing key reads back as null.
		/// </summary>
		protected readonly IDictionary<int, ExcelColumnRowBaseData> loadedChunk = new Dictionary<int, ExcelColumnRowBaseData>();

		protected int rowCount;
		/// <summary>
		/// -1 means no chunk has been loaded yet.
		/// </summary>
		protected int loadedChunkIndex = -1;
		/// <summary>
		/// While this is set, the getter serves only what is already in loadedChunk and never calls
		/// LoadChunk.
		/// </summary>
		protected bool isLoading;

		protected abstract void LoadChunk(int chunkIndex);

		public IEnumerator<ExcelColumnRowBaseData> GetEnumerator()
		{
			return new VirtualListEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(ExcelColumnRowBaseData item)
		{
			throw new NotSupportedException("New rows cannot be added when the ExcelFile was loaded in a streaming mode.");
		}

		public void Clear()
		{
			throw new NotSupportedException("Rows cannot be cleared when the ExcelFile was loaded in a streaming mode.");
		}

		public bool Contains(ExcelColumnRowBaseData item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(ExcelColumnRowBaseData[] array, int arrayIndex)
		{
			for (var i = 0; i < Count; i++)
			{
				array[i+arrayIndex] = this[i];
			}
		}

		public bool Remove(ExcelColumnRowBaseData item)
		{
			throw new NotSupportedException("Rows cannot be removed when the ExcelFile was loaded in a streaming mode.");
		}

		public int Count
		{
			get { return rowCount; }
		}

		public bool IsReadOnly
		{
			get { return true; }
		}

		public int IndexOf(ExcelColumnRowBaseData item)
		{
			// Linear scan through the indexer, so it may load chunk after chunk.
			for (var i = 0; i < Count; i++)
				if (Equals(this[i], item))
					return i;

			return -1;
		}

		public void Insert(int index, ExcelColumnRowBaseData item)
		{
			throw new NotSupportedException("Rows cannot be inserted when the ExcelFile was loaded in a streaming mode.");
		}

		public void RemoveAt(int index)
		{
			throw new NotSupportedException("Rows cannot be removed when the ExcelFile was loaded in a streaming mode.");
		}

		public ExcelColumnRowBaseData this[int index]
		{
			get
			{
				if (index > Count)
				{
					throw new IndexOutOfRangeException();
				}

				// Example: index 250 gives chunk 2, which covers rows 200 to 299.
				var chunkIndex = index / RowsPerChunk;
				ExcelColumnRowBaseData row;
				// The getter serves from memory while loading is in progress or when the index
				// lies in the loaded chunk; otherwise it loads the index's chunk first.
				if (isLoading || (index > loadedChunkIndex * RowsPerChunk && index < (loadedChunkIndex + 1) * RowsPerChunk))
					return loadedChunk.TryGetValue(index, out row) ? row : null;

				LoadChunk(chunkIndex);
				return loadedChunk.TryGetValue(index, out row) ? row : null;
			}
			// Stores the row straight into loadedChunk without triggering a load.
			set { loadedChunk[index] = value; }
		}
	}
}
