using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents a set of integers together with a list of filtered indices.
/// </summary>
internal sealed class IndexRangeSet
{
	private readonly IList<int> _integers = new List<int>();

	private readonly IList<int> _filteredIndices = new List<int>();

	private IndexRangeSet(IList<int> integers)
	{
		// The list is stored as given, not copied, so later changes by the caller show through.
		_integers = integers;
	}

	public IndexRangeSet(IList<int> integers, IList<int> filteredIndices) : this(integers)
	{
		_filteredIndices = filteredIndices;
	}

	/// <summary>
	/// An instance containing no items.
	/// </summary>
	public static readonly IndexRangeSet Empty = new IndexRangeSet(Array.Empty<int>());

	/// <summary>
	/// An instance containing all items from 0 to 256.
	/// </summary>
	public static readonly IndexRangeSet All = CreateAll();

	/// <summary>
	/// Gets the filtered indices.
	/// </summary>
	/// <returns>An instance of IList of int.</returns>
	public IList<int> GetFilteredIndices()
	{
		return _filteredIndices;
	}

	/// <summary>
	/// Gets the integers less than the specified value.
	/// </summary>
	/// <param name="maxValue">The maximum value.</param>
	/// <returns>An instance of IList of int.</returns>
	public IList<int> IndicesBelow(int maxValue)
	{
		return _integers.Where(x => x < maxValue).ToList();
	}

	/// <summary>
	/// Creates a set from the specified array.
	/// </summary>
	/// <param name="array">The array.</param>
	/// <returns>An instance of <see cref="IndexRangeSet"/> class.</returns>
	public static IndexRangeSet FromArray(int[] array)
	{
		return new IndexRangeSet(array);
	}

	/// <summary>
	/// Creates a set of every second value from the start up to 256 inclusive.
	/// </summary>
	/// <param name="start">The start.</param>
	/// <returns>An instance of <see cref="IndexRangeSet"/> class.</returns>
	public static IndexRangeSet EvenFrom(int start)
	{
		List<int> list = new List<int>();

		// With an odd start, the last value is 255.
		for (int i = start; i <= 0x100; i += 2)
		{
			list.Add(i);
		}

		return new IndexRangeSet(list);
	}

	/// <summary>
	/// Creates a full set with values from 0 to 256 inclusive.
	/// </summary>
	/// <returns>An instance of <see cref="IndexRangeSet" /> class.</returns>
	public static IndexRangeSet CreateAll()
	{
		List<int> list = new List<int>();

		for (int i = 0; i <= 0x100; i++)
		{
			list.Add(i);
		}

		return new IndexRangeSet(list);
	}
}
