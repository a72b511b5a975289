/*
 * Filter over a pixel source that takes a block of samples from it and then rescales them with a
 * per-component shift when one exists. Size queries and range creation pass straight through to
 * the source.
 */
using System.Runtime.CompilerServices;

internal sealed class RoiShiftFilter : ezs, dou, IPixelSource, IIntegerMath
{
	private bdu roiShifts;

	private dou source;

	public RoiShiftFilter(dou source, bdu roiShifts)
		: base(source)
	{
		this.source = source;
		this.roiShifts = roiShifts;
	}

	private static readonly string[][] descriptors = new string[1][]
	{
		new string[4]
		{
			ResourceStrings.GetString(-1865209577),
			null,
			ResourceStrings.GetString(-1865209575),
			null
		}
	};

	[SpecialName]
	public int __n9266cea32e0db228175dd628()
	{
		return source.__n9266cea32e0db228175dd628();
	}

	[SpecialName]
	public int __ne7d6f86850f1b4ee362a8b63()
	{
		return source.__ne7d6f86850f1b4ee362a8b63();
	}

	public static string[][] GetDescriptors()
	{
		return descriptors;
	}

	public override TreeNode MakeRange(int x, int y)
	{
		return source.MakeRange(x, y);
	}

	public ImageHeaderBase ApplyShiftCore(int component, int x, int y, TreeNode node, ImageHeaderBase block)
	{
		return ApplyShift(component, x, y, node, block);
	}

	public ImageHeaderBase ApplyShift(int component, int x, int y, TreeNode node, ImageHeaderBase block)
	{
		block = source.ApplyShift(component, x, y, node, block);
		bool skip = false;
		// A null shift table, or no entry for this component, returns the block as the source
		// produced it.
		if (roiShifts == null || roiShifts.__nfffd78629ca7e17da9e93c62(GetSamples(), component) == null)
		{
			skip = true;
		}
		if (skip || block == null)
		{
			return block;
		}
		int[] data = (int[])block.GetRawData();
		int lineLength = block.Height;
		int lineCount = block.Stride;
		// Selects the top rank bits below bit 31: rank 3 gives 7 << 28 = 0x70000000, and lowMask
		// is then 0x0FFFFFFF.
		int mask = (int)((1 << node.rank) - 1 << 31 - node.rank);
		int lowMask = ~mask & 0x7FFFFFFF;
		int skipCount = block.Padding - lineLength;
		// Walks backwards from the last sample of the last row. E.g. offset 0, row step 10, 8 per
		// row and 4 rows start at 37; after a row, skipCount 2 moves index from 29 to 27.
		int index = block.Offset + block.Padding * (lineCount - 1) + lineLength - 1;
		int shift = (int)roiShifts.__nfffd78629ca7e17da9e93c62(GetSamples(), component);
		for (int line = lineCount; line > 0; line--)
		{
			for (int column = lineLength; column > 0; column--)
			{
				int value = data[index];
				if ((value & mask) == 0)
				{
					// Samples with no mask bits are shifted up and keep bit 31. Samples with mask
					// bits and a low bit get their low bits cleared and bit 30 - rank set; others
					// stay unchanged.
					data[index] = (value & int.MinValue) | (value << shift);
				}
				else if ((value & lowMask) != 0)
				{
					data[index] = (value & ~lowMask) | (1 << 30 - node.rank);
				}
				index--;
			}
			index -= skipCount;
		}
		return block;
	}

	public static RoiShiftFilter Create(dou source, ConfigContext config, cef options)
	{
		config.__n4a79d0a78ceb41b6fc060078('R', ConfigContext.aijc(descriptors));
		// The shift is left off when the config lookup under the first descriptor's key returns a
		// value or no shift data is given.
		if (config.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865209577)) != null || options.ahyz == null)
		{
			return new RoiShiftFilter(source, null);
		}
		return new RoiShiftFilter(source, options.ahyz);
	}
}
