/*
 * Defines several small internal types that do not call one another. DeferredValue keeps a factory
 * and one cached result: GetValue hands control to the base class's bnyj, then returns whatever
 * the overridden hook last stored from the factory. ValueGrid parses a pattern of row, column and
 * number tokens into per-cell values and reports extremes over them. ItemList4, ValueRecordModel
 * and UintRange wrap stored data: an archive part, a PDF array of numbers and a fixed uint.
 * SegmentList joins formatted points, and LocalizedText compares text records by value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class DeferredValue<T0> : ComputeBase
{
	private readonly Func<T0> factory;

	private T0 cachedValue;

	public DeferredValue(Func<T0> funcInvoker)
	{
		factory = funcInvoker;
	}

	public T0 GetValue(bool includeDependents)
	{
		// Control passes to the base class's bnyj first. cachedValue is assigned only in the
		// override below, so it holds default(T0) until that hook has run.
		bnyj(null, includeDependents);
		return cachedValue;
	}

	[SpecialName]
	protected override Delegate GetFactoryDelegate()
	{
		return factory;
	}

	protected override void __n3fcea80db86dd930b089eff5(object? state)
	{
		cachedValue = factory();
	}
}
internal sealed class ValueGrid : GridBase
{
	protected internal static int InitialMinimum = 2147483647;

	public ValueGrid(int rows, int columns, byte minimal)
		: base(rows, columns, minimal)
	{
	}

	public ValueGrid(int rows, int columns, byte minimal, PatternOptions enumerator, string attrValue)
		: base(rows, columns, minimal)
	{
		// The pattern is looked up by attrValue. When none is found, the lookup is repeated on the
		// object returned by __n026db48fa8ee90ca116d84e0, and that whole text must parse as one
		// integer, else an ArgumentException names the attribute and the bad text.
		string text = enumerator.__n36bba48362b097d3b8a02aff(attrValue);
		if (text == null)
		{
			text = enumerator.__n026db48fa8ee90ca116d84e0().__n36bba48362b097d3b8a02aff(attrValue);
			try
			{
				__ne1b502352239a0dc6c850003((object)int.Parse(text));
				return;
			}
			catch (FormatException)
			{
				throw new ArgumentException(StringTable.bvwc(-1060637084) + attrValue + StringTable.bvwc(-1060744611) + text);
			}
		}
		bool[] row = null;
		bool[] column = null;
		// b records which selectors came before the next number: 0 for none, 2 for rows only, 1
		// for columns only, and 3 for both in either order.
		byte b = 0;
		ByteConverter.PatternTokenizer tokenizer = new ByteConverter.PatternTokenizer(text);
		while (tokenizer.aruz())
		{
			string text2 = tokenizer.arux();
			// A token starting with 't' selects rows through bwxs over bwxl, and one starting with
			// 'c' selects columns over bwxm; any other token must parse as an integer. For the
			// tokens "t0", "c1", "5", b goes to 2 and then 3, so the default branch passes 5 for
			// cell (0, 1).
			switch (text2[0])
			{
			case 't':
				row = GridBase.bwxs(text2, bwxl);
				if (b == 1)
				{
					b = 3;
				}
				else
				{
					b = 2;
				}
				continue;
			case 'c':
				column = GridBase.bwxs(text2, bwxm);
				if (b == 2)
				{
					b = 3;
				}
				else
				{
					b = 1;
				}
				continue;
			}
			int num;
			try
			{
				num = int.Parse(text2);
			}
			catch (FormatException)
			{
				throw new ArgumentException(StringTable.bvwc(-1060637084) + attrValue + StringTable.bvwc(-1060744611) + text2);
			}
			switch (b)
			{
			case 0:
				__ne1b502352239a0dc6c850003((object)num);
				break;
			case 2:
				for (int num6 = row.Length - 1; num6 >= 0; num6--)
				{
					if (row[num6])
					{
						__n9bfb58997967711d78229c43(num6, (object)num);
					}
				}
				break;
			case 1:
				for (int num7 = column.Length - 1; num7 >= 0; num7--)
				{
					if (column[num7])
					{
						__n9a6f3f5b9dac18aed976562c(num7, (object)num);
					}
				}
				break;
			default:
			{
				for (int num2 = row.Length - 1; num2 >= 0; num2--)
				{
					for (int num3 = column.Length - 1; num3 >= 0; num3--)
					{
						if (row[num2] && column[num3])
						{
							__ndb7984cb76789601ec504cab(num2, num3, (object)num);
						}
					}
				}
				break;
			}
			}
			// Selectors apply only to the number right after them, so the state resets after each
			// number.
			b = 0;
			row = null;
			column = null;
		}
		if (__n89c3fa838a564e6159a593c8() != null)
		{
			return;
		}
		// Counts the cells of the rows-by-columns grid whose bwxn marker is 0.
		int num4 = 0;
		for (int num5 = rows - 1; num5 >= 0; num5--)
		{
			for (int num8 = columns - 1; num8 >= 0; num8--)
			{
				if (bwxn[num5][num8] == 0)
				{
					num4++;
				}
			}
		}
		// If any such cell remains, the integer from the fallback pattern is passed to
		// __ne1b502352239a0dc6c850003 instead.
		if (num4 != 0)
		{
			text = enumerator.__n026db48fa8ee90ca116d84e0().__n36bba48362b097d3b8a02aff(attrValue);
			try
			{
				__ne1b502352239a0dc6c850003((object)int.Parse(text));
			}
			catch (FormatException)
			{
				throw new ArgumentException(StringTable.bvwc(-1060637084) + attrValue + StringTable.bvwc(-1060744611) + text);
			}
			return;
		}
		// Otherwise the value at (0, 0) becomes that argument, and the marker kind at bwxn[0][0]
		// picks what is cleared. Kind 2 clears matching markers along row 0 and bwxq[0], kind 1
		// clears those down column 0 and bwxp[0], and kind 3 clears only that cell and one bwxr
		// entry.
		__ne1b502352239a0dc6c850003(__n0defebad56300d41abd6acf6(0, 0));
		switch (bwxn[0][0])
		{
		case 2:
		{
			for (int num10 = columns - 1; num10 >= 0; num10--)
			{
				if (bwxn[0][num10] == 2)
				{
					bwxn[0][num10] = 0;
				}
			}
			bwxq[0] = null;
			break;
		}
		case 1:
		{
			for (int num9 = rows - 1; num9 >= 0; num9--)
			{
				if (bwxn[num9][0] == 1)
				{
					bwxn[num9][0] = 0;
				}
			}
			bwxp[0] = null;
			break;
		}
		case 3:
		{
			bwxn[0][0] = 0;
			bwxr[StringTable.bvwc(-1060637092)] = null;
			break;
		}
		}
	}

	public int GetMaximum()
	{
		// Starts from bwxo, so the result is never below it, even when every cell is.
		int num = (int)bwxo;
		for (int i = 0; i < bwxl; i++)
		{
			for (int j = 0; j < bwxm; j++)
			{
				int num2 = (int)__n8b7f3d3402d5b0915063026e(i, j);
				if (num < num2)
				{
					num = num2;
				}
			}
		}
		return num;
	}

	public int GetMinimum()
	{
		// Starts from bwxo, so the result is never above it.
		int num = (int)bwxo;
		for (int i = 0; i < bwxl; i++)
		{
			for (int j = 0; j < bwxm; j++)
			{
				int num2 = (int)__n8b7f3d3402d5b0915063026e(i, j);
				if (num > num2)
				{
					num = num2;
				}
			}
		}
		return num;
	}

	public int GetColumnMaximum(int column)
	{
		// Starts at 0, so the result is 0 when bwxl is 0 or when every value in the column is
		// negative.
		int num = 0;
		for (int i = 0; i < bwxl; i++)
		{
			int num2 = (int)__n8b7f3d3402d5b0915063026e(i, column);
			if (num < num2)
			{
				num = num2;
			}
		}
		return num;
	}

	public int GetColumnMinimum(int column)
	{
		// Starts at InitialMinimum, int.MaxValue unless the static field is reassigned, and this
		// is returned when bwxl is 0.
		int num = InitialMinimum;
		for (int i = 0; i < bwxl; i++)
		{
			int num2 = (int)__n8b7f3d3402d5b0915063026e(i, column);
			if (num > num2)
			{
				num = num2;
			}
		}
		return num;
	}

	public int GetRowMaximum(int row)
	{
		// Same scan as the column version, but across the bwxm cells of one row.
		int num = 0;
		for (int i = 0; i < bwxm; i++)
		{
			int num2 = (int)__n8b7f3d3402d5b0915063026e(row, i);
			if (num < num2)
			{
				num = num2;
			}
		}
		return num;
	}

	public int GetRowMinimum(int row)
	{
		int num = InitialMinimum;
		for (int i = 0; i < bwxm; i++)
		{
			int num2 = (int)__n8b7f3d3402d5b0915063026e(row, i);
			if (num > num2)
			{
				num = num2;
			}
		}
		return num;
	}
}
internal sealed class ItemList4 : ProtectedBase, IIndexedTable
{
	/// <summary>
	/// Filled once from doc.GetItems(). GetItem indexes this array directly, so an index outside 0
	/// to GetCount() - 1 throws IndexOutOfRangeException.
	/// </summary>
	private readonly Element4[] items;

	public ItemList4(NamedItemGroup2 doc)
	{
		items = doc.GetItems();
	}

	[SpecialName]
	public int GetCount()
	{
		return items.Length;
	}

	public Element4 GetItem(int index)
	{
		return items[index];
	}

	public static ItemList4? Load(Archive rdr)
	{
		// Returns null when the archive has no part by that name. The using block disposes the
		// reader however the inner call ends.
		if (!rdr.aiog(StringTable.bvwc(-1060718637), out BinaryStreamReader res))
		{
			return null;
		}
		using (res)
		{
			return Load(res);
		}
	}

	public static ItemList4? Load(BinaryStreamReader part)
	{
		throw new NotSupportedException(StringTable.bvwc(-1060718810));
	}
}
internal sealed partial class ValueRecordModel : ObjectBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry numberEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly TypedEntry arrayEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray array;

	static ValueRecordModel()
	{
		// The number slots are Required and the array slot Optional. The factory registered below
		// wraps matching PdfArray instances through the private constructor.
		numberEntry = new TypedEntry(PdfObjectType.Number, 392, ReferenceFlags.Required, null);
		arrayEntry = new TypedEntry(PdfObjectType.Array, 392, ReferenceFlags.Optional, null);
		ObjectSource.tnn(PdfObjectFactory.ForArray<ValueRecordModel>((PdfArray source) => new ValueRecordModel(source)));
	}

	private ValueRecordModel(PdfArray source)
	{
		array = source;
		// Stores this wrapper back onto the array through cfcv.
		array.cfcv = this;
	}

	internal static ValueRecordModel Create()
	{
		// Builds only the three numeric entries; index 3 is written only by SetCaption.
		PdfArray pdfArray = PdfArray.bbxq(3);
		pdfArray.Add(PdfInteger.bqgb);
		pdfArray.Add(PdfInteger.bqgb);
		pdfArray.Add(PdfInteger.bqgc);
		return new ValueRecordModel(pdfArray);
	}

	internal override ObjectSource Source
	{
		get
		{
			return array;
		}
	}

	public void SetFirstValue(double value)
	{
		array[0, numberEntry] = NumericValue.Create(value);
	}

	public void SetSecondValue(double value)
	{
		array[1, numberEntry] = NumericValue.Create(value);
	}

	public void SetThirdValue(double value)
	{
		array[2, numberEntry] = NumericValue.Create(value);
	}

	public void SetCaption(CellValue value)
	{
		// NoDash stores null in slot 3; any other value stores its avds() result.
		array[3, arrayEntry] = ((value != DashPatterns.NoDash) ? value.avds() : null);
	}

	public bool IsEmpty()
	{
		// True only when the three numbers read 0, 0 and 1 and the caption is NoDash.
		if (bupk() == 0.0 && bupm() == 0.0 && bupo() == 1.0)
		{
			return bupq() == DashPatterns.NoDash;
		}
		return false;
	}
}
internal sealed class UintRange : RecordBase2
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint value;

	/// <summary>
	/// The stored value is returned unchanged by the override. The flag override always returns
	/// true and the offset is always 0.
	/// </summary>
	internal UintRange(uint value)
	{
		this.value = value;
	}

	[SpecialName]
	public override uint __n3908a7880dbac16f1a4dca73()
	{
		return value;
	}

	[SpecialName]
	protected override bool __nd64b7d58e8dd77208ccad098()
	{
		return true;
	}

	[SpecialName]
	protected override uint GetOffset()
	{
		return 0u;
	}
}
internal sealed class SegmentList : List<PathPoint>
{
	private SegmentList()
	{
	}

	public SegmentList(int capacity = 0)
		: base(capacity)
	{
	}

	public SegmentList(IEnumerable<PathPoint> collection)
		: base(collection)
	{
	}

	public string JoinFormatted(int cellReferenceFormat)
	{
		// Each point's bcfa text is followed by the separator, the last one included; an empty
		// list yields string.Empty.
		string text = string.Empty;
		foreach (PathPoint current in this)
		{
			text = text + current.bcfa(cellReferenceFormat) + StringTable.bvwc(-1060707010);
		}
		return text;
	}
}
internal sealed class LocalizedText : DataBase, IEquatable<LocalizedText>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextRecord[] elements;

	public LocalizedText(TextRecord[] value)
		: this(value, ColorSpaceKind2.Unknown)
	{
	}

	public LocalizedText(TextRecord[] value, ColorSpaceKind2 language)
		: base(DataKind.MultiLocalizedUnicode, language)
	{
		// A null array throws ArgumentNullException. The array is kept as given, and GetElements
		// returns that same array, so changes through it affect this instance.
		elements = value ?? throw new ArgumentNullException(StringTable.bvwc(-1060755428));
	}

	public TextRecord[] GetElements()
	{
		return elements;
	}

	public override bool Equals(DataBase? other)
	{
		if (!(other is LocalizedText other2))
		{
			return false;
		}
		return Equals(other2);
	}

	public bool Equals(LocalizedText? other)
	{
		if (other == null)
		{
			return false;
		}
		// After the reference check, base.Equals must hold. The elements are then compared
		// pairwise in order by SequenceEqual, so arrays of different lengths are never equal.
		if ((object)this == other)
		{
			return true;
		}
		if (base.Equals(other))
		{
			return GetElements().AsSpan().SequenceEqual(other.GetElements());
		}
		return false;
	}

	public override bool Equals(object? obj)
	{
		if (!(obj is LocalizedText other))
		{
			return false;
		}
		return Equals(other);
	}

	public override int GetHashCode()
	{
		// The hash combines each element in order, so equal instances holding different arrays
		// hash alike.
		HashCode hash = default;
		// The hash starts from bbzg() before the elements.
		hash.Add(bbzg());
		foreach (TextRecord element in GetElements())
		{
			hash.Add(element);
		}
		return hash.ToHashCode();
	}
}
