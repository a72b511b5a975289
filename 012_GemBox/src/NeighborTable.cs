/*
 * Singleton table of ColorCoefficients, built once in a fixed order, so an entry's index is its
 * position in construction. The constructor calls AddItems once per group; AddItems expands the
 * pattern lists into one entry per pattern and direction, and AddItem appends it. Changing the
 * calls or their order shifts every later index.
 */
using System.Collections.Generic;

internal sealed class NeighborTable
{
	private const sbyte LEFT = -1;
	private const sbyte RIGHT = 1;
	private const sbyte TOP = -1;
	private const sbyte BOTTOM = 1;

	private readonly List<ColorCoefficients> list = new();

	private NeighborTable()
	{
		// These groups add 10, 10, then 16, 12 and 4 entries per call, for 128 entries at indices
		// 0 to 127.
		this.AddItems(2, 0, 8, System.Array.Empty<ushort>(), new ushort[] { 0, 256, 512, 768, 1024 });
		this.AddItems(2, 8, 0, new ushort[] { 0, 256, 512, 768, 1024 }, System.Array.Empty<ushort>());
		this.AddItems(2, 4, 4, new ushort[] { 1 }, new ushort[] { 1, 17, 33, 49 });
		this.AddItems(2, 4, 4, new ushort[] { 17 }, new ushort[] { 1, 17, 33, 49 });
		this.AddItems(2, 4, 4, new ushort[] { 33 }, new ushort[] { 1, 17, 33, 49 });
		this.AddItems(2, 4, 4, new ushort[] { 49 }, new ushort[] { 1, 17, 33, 49 });
		this.AddItems(3, 8, 8, new ushort[] { 1 }, new ushort[] { 1, 257, 513 });
		this.AddItems(3, 8, 8, new ushort[] { 257 }, new ushort[] { 1, 257, 513 });
		this.AddItems(3, 8, 8, new ushort[] { 513 }, new ushort[] { 1, 257, 513 });
		// new ushort[1] is a one-element array holding 0, not the empty array, so these calls take
		// the combined branch and add four entries each.
		this.AddItems(4, 12, 12, new ushort[1], new ushort[1]);
		this.AddItems(5, 16, 16, new ushort[1], new ushort[1]);
	}

	public static readonly NeighborTable Instance = new();

	public ColorCoefficients this[int index]
	{
		get { return this.list[index]; }
	}

	private void AddItems(byte depth, byte bitsWidth, byte bitsHeight, ushort[] extraBitPatternsWidth, ushort[] extraBitPatternsHeight)
	{
		// Array Equals compares references, and Array.Empty returns one cached instance. So only
		// callers that pass Array.Empty itself reach the single-axis branches.
		if (extraBitPatternsWidth.Equals(System.Array.Empty<ushort>()))
		{
			for (int i = 0; i < extraBitPatternsHeight.Length; i++)
			{
				// Each height pattern yields a TOP entry and then a BOTTOM entry, with a zero
				// width pattern and zero horizontal direction.
				this.AddItem(depth, bitsWidth, bitsHeight, 0, extraBitPatternsHeight[i], 0, TOP);
				this.AddItem(depth, bitsWidth, bitsHeight, 0, extraBitPatternsHeight[i], 0, BOTTOM);
			}
		}
		else if (extraBitPatternsHeight.Equals(System.Array.Empty<ushort>()))
		{
			for (int i = 0; i < extraBitPatternsWidth.Length; i++)
			{
				this.AddItem(depth, bitsWidth, bitsHeight, extraBitPatternsWidth[i], 0, LEFT, 0);
				this.AddItem(depth, bitsWidth, bitsHeight, extraBitPatternsWidth[i], 0, RIGHT, 0);
			}
		}
		else
		{
			for (int i = 0; i < extraBitPatternsWidth.Length; i++)
			{
				var widthValue = extraBitPatternsWidth[i];
				for (int j = 0; j < extraBitPatternsHeight.Length; j++)
				{
					var heightValue = extraBitPatternsHeight[j];
					// Each pair of width and height patterns yields four entries, in the order
					// left-top, right-top, left-bottom, right-bottom.
					this.AddItem(depth, bitsWidth, bitsHeight, widthValue, heightValue, LEFT, TOP);
					this.AddItem(depth, bitsWidth, bitsHeight, widthValue, heightValue, RIGHT, TOP);
					this.AddItem(depth, bitsWidth, bitsHeight, widthValue, heightValue, LEFT, BOTTOM);
					this.AddItem(depth, bitsWidth, bitsHeight, widthValue, heightValue, RIGHT, BOTTOM);
				}
			}
		}
	}

	private void AddItem(byte depth, byte bitsWidth, byte bitsHeight, ushort extraBitPatternWidth, ushort extraBitPatternHeight, sbyte x, sbyte y)
	{
		var item = new ColorCoefficients(depth, bitsWidth, bitsHeight, extraBitPatternWidth, extraBitPatternHeight, x, y);
		this.list.Add(item);
	}
}
