/// <summary>
/// Treats an IMemoryList as one long run of elements split across Memory segments, and fills,
/// slices, copies and transforms it. The copy and transform loops walk segments with a
/// SegmentCursor. Each chunk is no longer than what remains in the current segment on each side, so
/// every span operation stays inside one segment, and a cursor steps to the next segment exactly
/// when a chunk ends on a boundary.
/// </summary>
internal static class BufferExtensions {
	#region Fill

	/// <summary>
	/// Fills each segment's span in sequence order; a list with no segments is left untouched.
	/// </summary>
	internal static void Fill<T>(this IMemoryList<T> array, T value) where T : struct {
		var enumerator = array.GetSequence();

		while (enumerator.MoveNext())
			enumerator.Current().Span.Fill(value);
	}

	#endregion Fill

	#region Slice

	/// <summary>
	/// Returns a view inside a single segment, never one that spans two. The quotient of start
	/// divided by GetSegmentCount() picks the segment and the remainder is the offset in it. If
	/// GetSegmentCount() returns 4, start 10 gives segment 2 at offset 2, and length must fit in
	/// that segment or the call throws.
	/// </summary>
	internal static System.Memory<T> GetSlice<T>(this IMemoryList<T> @this, long start, int length) where T : struct {
		Guard2.RequireNotNull(@this, ResourceStrings.ResolveString(1898410881));
		Guard2.RequireTrue(@this.IsContiguous(), ResourceStrings.ResolveString(1898410881), ResourceStrings.ResolveString(1898410933));
		Guard2.RequireLessThan(length, 0, ResourceStrings.ResolveString(1898440670));
		Guard2.RequireGreaterThanOrEqual(start, @this.GetTotalLength(), ResourceStrings.ResolveString(1898410968));

		int index = (int) System.Math.DivRem(start, @this.GetSegmentCount(), out long offset);

		// The unsigned compare rejects a negative index as well as one past the last segment.
		if ((uint) index >= @this.Count) throw new System.ArgumentOutOfRangeException(paramName: ResourceStrings.ResolveString(1898410956));

		int offsetInt32 = unchecked((int) offset);
		int end = offsetInt32 + length;

		var memory = @this[index];
		if (end > memory.Length) throw new System.ArgumentOutOfRangeException(paramName: ResourceStrings.ResolveString(1898410951));

		return memory.Slice(start: offsetInt32, length: length);
	}

	#endregion Slice

	#region Copy

	/// <summary>
	/// Copies the whole source into the front of target. Each step copies what is left of the
	/// current source segment, or less if target is shorter, then advances the cursor and trims
	/// target by the same amount so the next chunk lands right after.
	/// </summary>
	internal static void CopyTo5<T>(this IMemoryList<T> source, System.Span<T> target) where T : struct {
		Guard2.RequireNotNull(source, ResourceStrings.ResolveString(1898445531));
		Guard2.RequireLessThan(target.Length, source.GetTotalLength(), ResourceStrings.ResolveString(1898411002));

		var source2 = new BufferExtensions.SegmentCursor<T>(source);

		for (long index = 0; index < source.GetTotalLength();) { // No ++index
			int sourceLength = source2.RemainingInSegment();
			int length = System.Math.Min(sourceLength, target.Length);

			source2.GetSpan(length).CopyTo(target);

			source2.Advance(length);
			target = target.Slice(length);

			index += length;
		}
	}

	internal static void CopyFrom<T>(this System.Span<T> source, IMemoryList<T> target) where T : struct => CopyFrom((System.ReadOnlySpan<T>) source, target);

	/// <summary>
	/// Spreads source over the target's segments in order from the first element; the loop stops
	/// when source is used up, so later target elements keep their values.
	/// </summary>
	internal static void CopyFrom<T>(this System.ReadOnlySpan<T> source, IMemoryList<T> target) where T : struct {
		Guard2.RequireNotNull(target, ResourceStrings.ResolveString(1898411002));
		Guard2.RequireLessThan(target.GetTotalLength(), source.Length, ResourceStrings.ResolveString(1898411002));

		var target2 = new BufferExtensions.SegmentCursor<T>(target);

		while (!source.IsEmpty) {
			int targetLength = target2.RemainingInSegment();
			int length = System.Math.Min(targetLength, source.Length);

			source.Slice(0, length).CopyTo(target2.GetSpan(length));

			target2.Advance(length);
			source = source.Slice(length);
		}
	}

	/// <summary>
	/// Each chunk is the smaller of what remains in the current source segment and in the current
	/// target segment, so the two lists may be split differently. Source segments of 4 and 4 copied
	/// into target segments of 3 and 5 move chunks of 3, 1 and 4.
	/// </summary>
	internal static void CopyTo4<T>(this IMemoryList<T> source, IMemoryList<T> target) where T : struct {
		Guard2.RequireNotNull(source, ResourceStrings.ResolveString(1898445531));
		Guard2.RequireNotNull(target, ResourceStrings.ResolveString(1898411002));
		Guard2.RequireTrue(source.IsContiguous(), ResourceStrings.ResolveString(1898445531), ResourceStrings.ResolveString(1898410991));
		Guard2.RequireTrue(target.IsContiguous(), ResourceStrings.ResolveString(1898411002), ResourceStrings.ResolveString(1898409993));
		Guard2.RequireGreaterThan(source.GetTotalLength(), target.GetTotalLength(), ResourceStrings.ResolveString(1898410027));

		if (source.IsEmpty()) return;

		var source2 = new BufferExtensions.SegmentCursor<T>(source);
		var target2 = new BufferExtensions.SegmentCursor<T>(target);

		for (long index = 0; index < source.GetTotalLength();) { // No ++index
			int length = System.Math.Min(source2.RemainingInSegment(), target2.RemainingInSegment());

			var source3 = source2.GetSpan(length);
			var target3 = target2.GetSpan(length);
			source3.CopyTo(target3);

			source2.Advance(length);
			target2.Advance(length);

			index += length;
		}
	}

	#endregion Copy

	#region Transform

	/// <summary>
	/// Uses the same chunking as CopyTo4, but hands each pair of equal-length spans to action
	/// instead of copying. One segment may therefore reach action in several pieces.
	/// </summary>
	internal static void TransformTo<TSource, TTarget>(
		this IMemoryList<TSource> source, IMemoryList<TTarget> target, SpanConverter<TSource, TTarget> action)
		 where TSource : struct where TTarget : struct {
		Guard2.RequireNotNull(source, ResourceStrings.ResolveString(1898445531));
		Guard2.RequireNotNull(target, ResourceStrings.ResolveString(1898411002));
		Guard2.RequireNotNull(action, ResourceStrings.ResolveString(1898410055));
		Guard2.RequireTrue(source.IsContiguous(), ResourceStrings.ResolveString(1898445531), ResourceStrings.ResolveString(1898410991));
		Guard2.RequireTrue(target.IsContiguous(), ResourceStrings.ResolveString(1898411002), ResourceStrings.ResolveString(1898409993));
		Guard2.RequireGreaterThan(source.GetTotalLength(), target.GetTotalLength(), ResourceStrings.ResolveString(1898410027));

		if (source.IsEmpty()) return;

		var source2 = new BufferExtensions.SegmentCursor<TSource>(source);
		var target2 = new BufferExtensions.SegmentCursor<TTarget>(target);

		for (long index = 0; index < source.GetTotalLength();) { // No ++index
			int length = System.Math.Min(source2.RemainingInSegment(), target2.RemainingInSegment());

			var source3 = source2.GetSpan(length);
			var target3 = target2.GetSpan(length);
			action(source3, target3);

			source2.Advance(length);
			target2.Advance(length);

			index += length;
		}
	}

	#endregion Transform

	#region ToSpan

	internal static void ForEachSegment<T>(this IMemoryList<T> @this, SpanCallback<T> action) where T : struct {
		var enumerator = @this.GetSequence();

		while (enumerator.MoveNext()) {
			var memory = enumerator.Current();
			action(memory.Span);
		}
	}

	#endregion ToSpan

	#region IsEmpty

	/// <summary>
	/// Counts segments, not elements: a list holding one zero-length segment is not empty here.
	/// </summary>
	internal static bool IsEmpty<T>(this IMemoryList<T> @this) where T : struct => @this.Count == 0;

	#endregion IsEmpty

	/// <summary>
	/// Tracks a position as a segment index plus an offset. It is a mutable struct, so it must stay
	/// in a local variable; a copy would advance apart from the original.
	/// </summary>
	private struct SegmentCursor<T0> where T0 : struct {
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly IMemoryList<T0> segments;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int segmentIndex;
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int offset;

		public SegmentCursor(IMemoryList<T0> source) {
			this.segments = source;
			this.segmentIndex = 0;
			this.offset = 0;
		}

		private bool IsLastSegment() => this.segmentIndex == this.segments.Count - 1; // Last item

		private int GetSegmentLength() => this.segments[this.segmentIndex].Length;

		public System.Span<T0> GetSpan(int length)
			=> this.segments[this.segmentIndex].Span.Slice(this.offset, length);

		public int RemainingInSegment() => unchecked(this.GetSegmentLength() - this.offset);

		/// <summary>
		/// Moves forward within the current segment. When the new offset lands exactly on the
		/// segment's end, it moves to offset 0 of the next segment; overshooting throws. In a
		/// segment of length 4 at offset 1, Advance(3) moves on while Advance(4) throws.
		/// </summary>
		public void Advance(int length) {
			int offset = unchecked(this.offset + length);

			var @this = this.segments[this.segmentIndex];
			int end = @this.Length;

			if (offset < end)
				this.offset = offset;
			else if (offset == end) {
				this.segmentIndex += 1;
				this.offset = 0;
			}
			else throw new System.ArgumentException(ResourceStrings.ResolveString(1898410864), ResourceStrings.ResolveString(1898410894));
		}
	}
}
