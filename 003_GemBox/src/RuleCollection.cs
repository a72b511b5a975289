/*
 * Ordered list of GlyphInfo2 rules, each tagged with a start index that groups consecutive
 * entries; every indexed method addresses entries by list position, not by start index. The
 * methods reorder rules, merge several rules into one while summing their bnun() counts, and split
 * one rule into following copies that keep its start index. Reset empties the list and sets the
 * GetNextIndex counter back to 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal sealed class RuleCollection : gzy
{
	/// <summary>
	/// Pairs a start index with a rule; Move and Sort swap only the rules, so each start index
	/// stays at its list position.
	/// </summary>
	private sealed class ListEntry
	{
		private int index;

		private GlyphInfo2 rule;

		public ListEntry(int startIndex, GlyphInfo2 spare)
		{
			SetIndex(startIndex);
			SetRule(spare);
		}

		public int GetIndex()
		{
			return index;
		}

		public void SetIndex(int value)
		{
			index = value;
		}

		public GlyphInfo2 GetRule()
		{
			return rule;
		}

		public void SetRule(GlyphInfo2 value)
		{
			rule = value;
		}
	}

	private readonly TextStyle2 owner;

	private readonly List<ListEntry> entries = new List<ListEntry>();

	private int nextIndex = 1;

	public RuleCollection(TextStyle2 owner)
	{
		this.owner = owner;
	}

	[SpecialName]
	public int Count()
	{
		return entries.Count;
	}

	[SpecialName]
	public TextStyle2 Owner()
	{
		return owner;
	}

	public int GetNextIndex()
	{
		return nextIndex;
	}

	public void SetNextIndex(int value)
	{
		nextIndex = value;
	}

	[IndexerName("Rules")]
	public GlyphInfo2 this[int index]
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return entries[index].GetRule();
		}
	}

	internal GlyphInfo2 GetItemAt(int index, out int startIndex)
	{
		ListEntry entry = entries[index];
		startIndex = entry.GetIndex();
		return entry.GetRule();
	}

	public void AddRule(int index, aqv e)
	{
		entries[index].GetRule().bnvd().Add(e);
	}

	/// <summary>
	/// Changes only the first item whose wdh() equals value, and stores it back at i so the list
	/// holds the updated item whether aqv is a class or a struct; DisableMatch works the same way.
	/// </summary>
	public void EnableMatch(int index, FourCharTag value)
	{
		List<aqv> list = entries[index].GetRule().bnvd();
		for (int i = 0; i < list.Count; i++)
		{
			aqv item = list[i];
			if (item.wdh() == value)
			{
				item.wdg(true);
				list[i] = item;
				break;
			}
		}
	}

	public void DisableMatch(int index, FourCharTag value)
	{
		List<aqv> list = entries[index].GetRule().bnvd();
		for (int i = 0; i < list.Count; i++)
		{
			aqv item = list[i];
			if (item.wdh() == value)
			{
				item.wdg(false);
				list[i] = item;
				break;
			}
		}
	}

	/// <summary>
	/// Stores a new GlyphInfo2 built from spare, not spare itself.
	/// </summary>
	public void Add7(GlyphInfo2 spare, int startIndex)
	{
		entries.Add(new ListEntry(startIndex, new GlyphInfo2(spare, false)));
	}

	public void Add6(ushort styleIndex, CodePoint font, TextAlignMode format, VariationAxis value, int startIndex, bool flag)
	{
		GlyphInfo2 spare = new GlyphInfo2(value);
		spare.bnue(font);
		spare.bnug(startIndex);
		spare.bnui(CodePoint.bemq(font));
		spare.bnuk(flag);
		spare.bnuq(format);
		spare.bnuc(styleIndex);
		entries.Add(new ListEntry(startIndex, spare));
	}

	/// <summary>
	/// Rotates rules between two positions, e.g. [A, B, C, D] with Move(3, 1) becomes [A, D, B, C];
	/// the start index at each position does not change.
	/// </summary>
	public void Move(int fromIndex, int toIndex)
	{
		if (fromIndex == toIndex)
		{
			return;
		}
		GlyphInfo2 spare = this[fromIndex];
		if (fromIndex > toIndex)
		{
			for (int num = fromIndex; num > toIndex; num--)
			{
				entries[num].SetRule(entries[num - 1].GetRule());
			}
		}
		else
		{
			for (int i = fromIndex; i < toIndex; i++)
			{
				entries[i].SetRule(entries[i + 1].GetRule());
			}
		}
		entries[toIndex].SetRule(spare);
	}

	/// <summary>
	/// Stable insertion sort over positions from first up to, but not including, last: each rule
	/// moves left past every earlier rule that compares greater, and equal rules keep their order.
	/// </summary>
	public void Sort(int first, int last, Comparison<GlyphInfo2> compareSpares)
	{
		for (int i = first + 1; i < last; i++)
		{
			int num = i;
			while (num > first && compareSpares(this[num - 1], this[i]) > 0)
			{
				num--;
			}
			if (i != num)
			{
				Move(i, num);
			}
		}
	}

	public void Reset()
	{
		entries.Clear();
		SetNextIndex(1);
	}

	/// <summary>
	/// Collects the first contiguous run of entries with startIndex and stops after it; when none
	/// match, it returns false with an empty list.
	/// </summary>
	public bool TryGetItems(int startIndex, out IReadOnlyList<GlyphInfo2> result)
	{
		List<GlyphInfo2> list = new List<GlyphInfo2>();
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].GetIndex() == startIndex)
			{
				list.Add(entries[i].GetRule());
			}
			else if (list.Count > 0)
			{
				break;
			}
		}
		result = list;
		return list.Count > 0;
	}

	public void SetCode(int index, ushort xfIndex)
	{
		GlyphInfo2 xF = entries[index].GetRule();
		xF.bnuc(xfIndex);
		xF.bnuu(0);
		xF.bnuy(-1);
		xF.bnva(-1);
		xF.bnvc(-1);
		xF.bnvi(true);
	}

	/// <summary>
	/// Removes the entries at restIndices from the last one back, which keeps the earlier positions
	/// valid when they are ascending and all after index. It adds their bnun() to the kept rule,
	/// e.g. counts 2, 3, 4 at positions 0, 1, 2 with MergeAt(0, [1, 2], …) leave one rule with 9.
	/// </summary>
	public void MergeAt(int index, ReadOnlySpan<int> restIndices, ushort xfIndex, int lastIndex)
	{
		int num = 0;
		for (int num2 = restIndices.Length - 1; num2 >= 0; num2--)
		{
			int num3 = restIndices[num2];
			num += entries[num3].GetRule().bnun();
			entries.RemoveAt(num3);
		}
		GlyphInfo2 xF = entries[index].GetRule();
		xF.bnuo(xF.bnun() + num);
		xF.bnuc(xfIndex);
		xF.bnuu(lastIndex);
		xF.bnuw(true);
		xF.bnuy(-1);
		xF.bnva(-1);
		xF.bnvc(-1);
		xF.bnui(false);
		xF.bnuk(false);
		xF.bnvi(true);
	}

	/// <summary>
	/// Removes the restCount entries just after index, last first, e.g. MergeRange(2, 3, …) removes
	/// positions 5, 4, then 3, and adds their bnun() to the rule at index.
	/// </summary>
	public void MergeRange(int index, int restCount, ushort xfIndex)
	{
		int num = 0;
		for (int num2 = restCount; num2 > 0; num2--)
		{
			int num3 = index + num2;
			num += entries[num3].GetRule().bnun();
			entries.RemoveAt(num3);
		}
		GlyphInfo2 xF = entries[index].GetRule();
		xF.bnuo(xF.bnun() + num);
		xF.bnuc(xfIndex);
		xF.bnuu(0);
		xF.bnuy(-1);
		xF.bnva(-1);
		xF.bnvc(-1);
		xF.bnui(false);
		xF.bnuk(false);
		xF.bnvi(true);
	}

	/// <summary>
	/// Updates the rule at index with font and xfIndex, then inserts right after it a rule built
	/// from the updated one, with format, styleIndex and the same start index.
	/// </summary>
	public void Split(int index, CodePoint font, ushort xfIndex, CodePoint format, ushort styleIndex)
	{
		ListEntry entry = entries[index];
		GlyphInfo2 xF = entry.GetRule();
		xF.bnue(font);
		xF.bnuc(xfIndex);
		xF.bnva(-1);
		xF.bnvc(-1);
		xF.bnui(false);
		xF.bnuk(false);
		xF.bnvi(true);
		xF.bnvk(true);
		GlyphInfo2 spare = new GlyphInfo2(xF, false);
		spare.bnue(format);
		spare.bnuc(styleIndex);
		GlyphInfo2 spare2 = spare;
		entries.Insert(index + 1, new ListEntry(entry.GetIndex(), spare2));
	}

	/// <summary>
	/// An empty span removes the entry. Otherwise the first code goes into the existing rule with
	/// bnuy 0, and each further code inserts a following rule built from it, e.g. codes 7, 8, 9
	/// give rules with bnuy 0, 1, 2 under one start index.
	/// </summary>
	public void SetCodes(int index, ReadOnlySpan<ushort> xfIndices)
	{
		if (xfIndices.Length > 0)
		{
			ListEntry entry = entries[index];
			GlyphInfo2 xF = entry.GetRule();
			xF.bnuc(xfIndices[0]);
			xF.bnuy(0);
			xF.bnva(-1);
			xF.bnvc(-1);
			xF.bnvi(true);
			xF.bnvk(true);
			if (xfIndices.Length <= 1)
			{
				return;
			}
			xfIndices = xfIndices.Slice(1);
			for (int i = 0; i < xfIndices.Length; i++)
			{
				GlyphInfo2 spare = new GlyphInfo2(xF, false);
				spare.bnuc(xfIndices[i]);
				spare.bnuy(i + 1);
				GlyphInfo2 spare2 = spare;
				entries.Insert(++index, new ListEntry(entry.GetIndex(), spare2));
			}
		}
		else
		{
			entries.RemoveAt(index);
		}
	}
}
