/// <summary>
/// Sorted array of ObjectTable ranges. It is built either by normalising given ranges into
/// non-overlapping ones or by grouping offsets whose crnr() values run consecutively.
/// TryFindSection looks a number up with ListExtensions.BinarySearch and reports its position
/// inside the matching range. ComputeStatistics walks the ranges in order and threads a running
/// offset and generation number through them.
/// </summary>
[global::System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.EnumerableDebugView<ObjectTable>))]
internal sealed class XRefRangeTable : global::System.Collections.Generic.IEnumerable<ObjectTable> {
	#region Constructors

	/// <summary>
	/// The caller's list is cleared and refilled in sorted order before being copied, so the caller
	/// sees the normalised ranges too.
	/// </summary>
	internal XRefRangeTable(global::System.Collections.Generic.List<ObjectTable> list, bool enableDuplicates, int generation) {
		NormalizeRanges(list, enableDuplicates, generation);
		ranges = list.ToArray();
	}

	/// <summary>
	/// Sorts the caller's list in place with crno, then starts a new range wherever a crnr() value
	/// is not exactly one more than the previous one. For example, numbers 3, 4, 5, 9, 10 give
	/// ranges at list positions (0, count 3) and (3, count 2). Equal neighbours also split. An
	/// empty list yields one range of count 0, so the array is never empty.
	/// </summary>
	internal XRefRangeTable(global::System.Collections.Generic.List<DrawCommand> offsets) {
		int count, lastObjectNumber;
		var result = new global::System.Collections.Generic.List<ObjectTable>();

		if (offsets.Count > 0) {
			offsets.Sort(DrawCommand.crno);

			int firstObjectNumber = 0;
			count = 1;
			lastObjectNumber = 1;
			int objectNumber, prevObjectNumber = offsets[0].crnr();

			while (lastObjectNumber < offsets.Count) {
				objectNumber = offsets[lastObjectNumber].crnr();

				if (objectNumber - prevObjectNumber == 1)
					count++;
				else {
					result.Add(new ObjectTable(offsets, firstObjectNumber, count));
					firstObjectNumber = lastObjectNumber;
					count = 1;
				}

				lastObjectNumber++;
				prevObjectNumber = objectNumber;
			}

			result.Add(new ObjectTable(offsets, firstObjectNumber, count));
		} else
			result.Add(new ObjectTable(offsets, 0, 0));

		ranges = result.ToArray();
	}
	#endregion

	/// <summary>
	/// Needs at least one range and relies on the last range ending highest. A last range starting
	/// at 10 with count 5 gives 15.
	/// </summary>
	internal int GetTotalCount() {
		var i = ranges[ranges.Length - 1];
		return i.FirstObjectNumber + i.Count;
	}

	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ObjectTable[] ranges;

	#region Public Properties

	public int Count => ranges.Length;

	[global::System.Runtime.CompilerServices.IndexerName("Item")]
	[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
	internal ObjectTable this[int i] => ranges[i];
	#endregion

	#region Public Methods

	/// <summary>
	/// On a hit, offset is the position within the range: object 12 in a range starting at 10 gives
	/// 2. A miss gives null and -1.
	/// </summary>
	internal bool TryFindSection(int objectNumber, out ObjectTable section, out int offset) {
		var index = ListExtensions.BinarySearch<ObjectTable, int>(ranges, objectNumber);

		if (index >= 0) {
			section = ranges[index];
			offset = objectNumber - section.FirstObjectNumber;
			return true;
		}

		section = null;
		offset = -1;
		return false;
	}

	/// <summary>
	/// RangeKey compares overlapping ranges as equal. A lookup therefore finds any existing range
	/// that overlaps the new one, and the values come out ordered by position.
	/// </summary>
	private static void NormalizeRanges(global::System.Collections.Generic.List<ObjectTable> ranges, bool enableDuplicates, int generation) {
		var rangeDictionary = new global::System.Collections.Generic.SortedDictionary<RangeKey, ObjectTable>();

		foreach (var range in ranges)
			InsertRange(rangeDictionary, range, enableDuplicates, generation);

		ranges.Clear();
		ranges.AddRange(rangeDictionary.Values);
	}

	/// <summary>
	/// A range that overlaps nothing is added as is. An overlap throws DuplicateException unless
	/// duplicates are enabled. In that case the existing range keeps the shared part, and only the
	/// pieces sticking out on either side are inserted again, recursively, since they may overlap
	/// other ranges. For existing 10..19 and new 5..24, leftGap 5 goes to TakeHead and rightGap 5
	/// goes to SplitTail. A new range lying inside the existing one adds nothing.
	/// </summary>
	private static void InsertRange(global::System.Collections.Generic.IDictionary<RangeKey, ObjectTable> rangeDictionary, ObjectTable range, bool enableDuplicates, int generation) {
		var rangeInfo = new RangeKey(range);
		ObjectTable existingRange;

		if (!rangeDictionary.TryGetValue(new RangeKey(range), out existingRange))
			rangeDictionary.Add(rangeInfo, range);
		else {
			if (!enableDuplicates)
				throw new DuplicateException(ResourceStrings.GetString(-1864729777), 48);

			var existingRangeInfo = new RangeKey(existingRange);

			// ------------ ( ****** )
			// ------- ( ****** )
			var leftGap = existingRangeInfo.First - rangeInfo.First;

			// ( ******- ) ------------
			//   ( -***** ) --------
			var rightGap = rangeInfo.Last - existingRangeInfo.Last;

			if (leftGap > 0)
				InsertRange(rangeDictionary, range.TakeHead(leftGap), enableDuplicates, generation);
			if (rightGap > 0)
				InsertRange(rangeDictionary, range.SplitTail(rightGap, generation), enableDuplicates, generation);
		}
	}

	/// <summary>
	/// Each range writes into the same three-slot array in order, with lastOffset and
	/// lastGenerationNumber carried from one range to the next.
	/// </summary>
	internal int[] ComputeStatistics() {
		var objectNumberByGenerationNumber = new int[3];
		long lastOffset = 0;
		ushort lastGenerationNumber = 0;

		for (var i = 0; i < ranges.Length; i++)
			ranges[i].WriteEntries(objectNumberByGenerationNumber, ref lastOffset, ref lastGenerationNumber);

		return objectNumberByGenerationNumber;
	}

	public global::System.Collections.Generic.IEnumerator<ObjectTable> GetEnumerator() => global::System.Linq.Enumerable.AsEnumerable(ranges).GetEnumerator();

	global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() => ranges.GetEnumerator();
	#endregion
	#region Private Structs
	/// <summary>
	/// Inclusive bounds: a range starting at 10 with count 5 gives 10..14, and count 0 gives Last
	/// one below First.
	/// </summary>
	private struct RangeKey : global::System.IComparable<RangeKey> {
		#region Fields

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly int First;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly int Last;

		#endregion

		#region Constructors

		public RangeKey(ObjectTable range)
			: this(range.FirstObjectNumber, range.FirstObjectNumber + range.Count - 1) {
		}

		public RangeKey(int startObjectNumber, int endObjectNumber) {
			First = startObjectNumber;
			Last = endObjectNumber;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Any overlap compares as 0, not only identical ranges. The dictionary stays consistently
		/// ordered because InsertRange adds a key only when it overlaps no stored key.
		/// </summary>
		public int CompareTo(RangeKey other) {
			if (Last < other.First)
				return -1;
			else if (other.Last < First)
				return 1;
			return 0;
		}

		public override string ToString() => StringFormatter.amed(ResourceStrings.GetString(-1864729747), First, Last);

		#endregion
	}
	#endregion
}
