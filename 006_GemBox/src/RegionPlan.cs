/*
 * Applies a per-component mask to code blocks coming from a FilterBase2 source, while geometry and
 * navigation pass straight through. Create reads the settings from ConfigContext under the keys in
 * keyNames, parses the spec into jle shapes with ParseSpec, and picks SpanMaskFiller or hji to
 * fill the mask. The constructor records a shift for each tile and component. Alternate uses the
 * filled mask and that shift to rescale each block's samples or its counters. With no spec the
 * plan is disabled and blocks pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class RegionPlan : IFilterSource, ILookupTable, IPixelGrid, IEquatableStructure
{
	/// <summary>
	/// Four rows of names registered with ConfigContext under 'R'. Create reads the first entry of
	/// each row as an option key.
	/// </summary>
	private static readonly string[][] keyNames = new string[][]
	{
		new string[] { ResourceStrings.GetString(-1865195347), ResourceStrings.GetString(-1865209610), ResourceStrings.GetString(-1865207953), null },
		new string[] { ResourceStrings.GetString(-1865208417), ResourceStrings.GetString(-1865172144), ResourceStrings.GetString(-1865208446), ResourceStrings.GetString(-1865167978) },
		new string[] { ResourceStrings.GetString(-1865208664), ResourceStrings.GetString(-1865208699), ResourceStrings.GetString(-1865208585), ResourceStrings.GetString(-1865174650) },
		new string[] { ResourceStrings.GetString(-1865210935), ResourceStrings.GetString(-1865172144), ResourceStrings.GetString(-1865211334), ResourceStrings.GetString(-1865167978) }
	};

	private int[][] levels;

	private bool enabled;

	private bool reversed;

	private int threshold;

	private ChunkedStateBase filter;

	private IntegerMatrix mask;

	private FilterBase2 source;

	public RegionPlan(FilterBase2 source, ChunkedStateBase filter, bool enabled, int threshold, bool reversed, StreamFilterSet filters) : base(source)
	{
		this.source = source;
		this.enabled = enabled;
		this.threshold = threshold;
		// When disabled, filter, mask and levels stay null and reversed stays false; Alternate,
		// MoveTo and Step test enabled before touching them.
		if (enabled)
		{
			this.filter = filter;
			this.mask = new IntegerMatrix();
			this.InitializeLevels(filters);
			this.reversed = reversed;
		}
	}

	public int GetWidth()
	{
		return this.source.GetWidth();
	}

	public int GetHeight()
	{
		return this.source.GetHeight();
	}

	public ChunkedStateBase Filter()
	{
		return this.filter;
	}

	public bool IsReversed()
	{
		return this.reversed;
	}

	public static string[][] GetKeyNames()
	{
		return RegionPlan.keyNames;
	}

	public bool IsInside(int x, int y)
	{
		return this.source.IsInside(x, y);
	}

	public SubdivisionNode GetPixel(int x, int y)
	{
		return this.source.GetPixel(x, y);
	}

	public static RegionPlan Create(FilterBase2 source, ConfigContext config, StreamFilterSet filters)
	{
		List<jle> regions = new List<jle>(10);
		ChunkedStateBase filter;
		config.__n4a79d0a78ceb41b6fc060078('R', ConfigContext.aijc(RegionPlan.keyNames));
		string spec = config.__n6cef86b170417ed919a3684d(ResourceStrings.GetString(-1865195347));
		if (spec == null)
		{
			return new RegionPlan(source, null, false, -1, false, filters);
		}
		int threshold = config.__n9b46825bf6099b97b6973ff5(ResourceStrings.GetString(-1865208664));
		bool reversed = config.__n7e046e280d56f0945525df71(ResourceStrings.GetString(-1865208417));
		// The span filler is used only when the option keyed by keyNames[3][0] is off and every
		// parsed region has cdzf set; a single region without it switches to hji.
		bool useSpanFiller = !config.__n7e046e280d56f0945525df71(ResourceStrings.GetString(-1865210935));
		RegionPlan.ParseSpec(spec, source.__na080880d1efb4cff343c4978(), regions);
		jle[] regionArray = new jle[regions.Count];
		regions.CopyTo(regionArray);
		if (useSpanFiller)
		{
			for (int i = regionArray.Length - 1; i >= 0; i--)
			{
				if (!regionArray[i].cdzf)
				{
					useSpanFiller = false;
					break;
				}
			}
		}
		if (useSpanFiller)
		{
			filter = new SpanMaskFiller(regionArray, source.__na080880d1efb4cff343c4978());
		}
		else
		{
			filter = new hji(regionArray, source.__na080880d1efb4cff343c4978(), source);
		}
		return new RegionPlan(source, filter, true, threshold, reversed, filters);
	}

	protected internal static List<jle> ParseSpec(string spec, int componentCount, List<jle> regions)
	{
		string token;
		bool[] selected = null;
		ByteText.TokenReader reader = new ByteText.TokenReader(spec);
		while (reader.bomz())
		{
			token = reader.bomx();
			// A 'c' token sets the component selection for every later shape until the next 'c'.
			// With no selection each shape is added once per component; for example, with
			// componentCount 3 a rectangle 0, 0, 64, 32 adds three regions, for components 0, 1
			// and 2.
			switch (token[0])
			{
			case 'c':
				selected = GridBase.bngq(token, componentCount);
				break;
			case 'R':
			{
				int x;
				int y;
				int width;
				int height;
				try
				{
					token = reader.bomx();
					x = int.Parse(token);
					token = reader.bomx();
					y = int.Parse(token);
					token = reader.bomx();
					width = int.Parse(token);
					token = reader.bomx();
					height = int.Parse(token);
				}
				catch (FormatException)
				{
					// The message ends with the token that failed to parse; an
					// ArgumentOutOfRangeException from the reader is reported without it.
					throw new ArgumentException(ResourceStrings.GetString(-1865211142) + token);
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(ResourceStrings.GetString(-1865211186));
				}
				for (int component = 0; component < componentCount; component++)
				{
					if (selected == null || selected[component])
					{
						regions.Add(new jle(component, x, y, width, height));
					}
				}
				break;
			}
			case 'C':
			{
				int centerX;
				int centerY;
				int radius;
				try
				{
					token = reader.bomx();
					centerX = int.Parse(token);
					token = reader.bomx();
					centerY = int.Parse(token);
					token = reader.bomx();
					radius = int.Parse(token);
				}
				catch (FormatException)
				{
					throw new ArgumentException(ResourceStrings.GetString(-1865211643) + token);
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(ResourceStrings.GetString(-1865211543));
				}
				for (int component = 0; component < componentCount; component++)
				{
					if (selected == null || selected[component])
					{
						regions.Add(new jle(component, centerX, centerY, radius));
					}
				}
				break;
			}
			case 'A':
			{
				string fileName;
				try
				{
					fileName = reader.bomx();
				}
				catch (ArgumentOutOfRangeException)
				{
					throw new ArgumentException(ResourceStrings.GetString(-1865211486));
				}
				hwm shape;
				try
				{
					shape = new hwm(fileName);
				}
				catch (IOException)
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865211397));
				}
				for (int component = 0; component < componentCount; component++)
				{
					if (selected == null || selected[component])
					{
						regions.Add(new jle(component, shape));
					}
				}
				break;
			}
			default:
				// A token starting with any other character stops parsing, and the message carries
				// the number of regions added so far.
				throw new InvalidOperationException(ResourceStrings.GetString(-1865211449) + regions.Count.ToString());
			}
		}
		return regions;
	}

	public GridCell Substitute(int component, GridCell block)
	{
		return this.Alternate(component, block);
	}

	public GridCell Alternate(int component, GridCell block)
	{
		// The mask buffer is reused across blocks. It grows when a block holds more samples than
		// it, and otherwise only its first width*height entries are cleared.
		IntegerMatrix mask = this.mask;
		int count = 0;
		block = this.source.Substitute(component, block);
		if (!this.enabled || block == null)
		{
			return block;
		}
		int[] data = (int[])block.GetRawData();
		SubdivisionNode node = block.cdsh;
		int x = block.cdsd;
		int y = block.cdse;
		int width = block.cdsi;
		int height = block.cdsj;
		bool belowThreshold = node.bbmk <= this.threshold;
		int[] maskData = mask.__nfb358daceacf4a6702f74dcc();
		if (maskData == null || width * height > maskData.Length)
		{
			maskData = new int[width * height];
			mask.SetValues(maskData);
		}
		else
		{
			for (int i = width * height - 1; i >= 0; i--)
			{
				maskData[i] = 0;
			}
		}
		mask.bxjp = x;
		mask.bxjq = y;
		mask.bxjr = width;
		mask.bxjs = height;
		SubdivisionNode tileNode = this.source.GetPixel(bztg, component);
		int shift = this.levels[bztg][component];
		// When the filter marks nothing and the block is above threshold, cdsr is zeroed and the
		// samples are left alone.
		if (!this.filter.ProcessRun(mask, tileNode, shift, component) && !belowThreshold)
		{
			block.cdsr = 0;
			return block;
		}
		block.cdsr = block.cdsm;
		if (belowThreshold)
		{
			// 1 << (shift << 1) is 4 to the power of shift; for example, shift 3 gives 1 << 6 =
			// 64.
			block.cdsn *= 1 << (shift << 1);
			block.cdsq = width * height;
			return block;
		}
		if (this.reversed)
		{
			// In reversed mode samples are never rewritten; the counters are scaled only if at
			// least one mask entry is set.
			int nonZero = 0;
			for (int i = width * height - 1; i >= 0; i--)
			{
				if (maskData[i] != 0)
				{
					nonZero++;
				}
			}
			if (nonZero != 0)
			{
				block.cdsn *= 1 << (shift << 1);
				block.cdsq = width * height;
			}
			return block;
		}
		// Selects the cdsm bits just below the sign bit; with cdsm 3 this is 7 << 28 = 0x70000000,
		// bits 28 to 30.
		int magnitudeMask = ((1 << block.cdsm) - 1) << (31 - block.cdsm);
		int lineSkip = block.cdsl - width;
		int maskIndex = width * height - 1;
		// The walk starts at the block's last sample and runs backwards. Subtracting lineSkip
		// (stride minus width) after each row lands on the end of the row above.
		int dataIndex = block.cdsk + block.cdsl * (height - 1) + width - 1;
		for (int row = height; row > 0; row--)
		{
			for (int column = width; column > 0; column--)
			{
				int value = data[dataIndex];
				if (maskData[maskIndex] != 0)
				{
					// Masked samples keep their sign and only their top cdsm magnitude bits;
					// unmasked ones keep the sign and have the magnitude shifted down by shift.
					// Afterwards cdsm grows by shift and cdsq holds the masked count.
					data[dataIndex] = (int.MinValue & value) | (value & magnitudeMask);
					count++;
				}
				else
				{
					data[dataIndex] = (int.MinValue & value) | ((value & int.MaxValue) >> shift);
				}
				dataIndex--;
				maskIndex--;
			}
			dataIndex -= lineSkip;
		}
		block.cdsm += shift;
		block.cdsq = count;
		return block;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public override void MoveTo(int x, int y)
	{
		base.MoveTo(x, y);
		if (this.enabled)
		{
			// The filter call follows every base move, and happens only when enabled, since a
			// disabled plan has no filter.
			this.filter.__na86c98cf5e5dffe78cd4ae97();
		}
	}

	public override void Step()
	{
		base.Step();
		if (this.enabled)
		{
			this.filter.__na86c98cf5e5dffe78cd4ae97();
		}
	}

	private void InitializeLevels(StreamFilterSet filters)
	{
		ByteGrid codec = filters.BitmapCodec;
		int tileCount = this.source.__n790b12d1551d159a0c3c76e9();
		int componentCount = this.source.__na080880d1efb4cff343c4978();
		this.levels = new int[tileCount][];
		for (int tile = 0; tile < tileCount; tile++)
		{
			this.levels[tile] = new int[componentCount];
		}
		// The source is rewound to tile 0 before the levels are read and again afterwards, so
		// processing starts from the first tile. Each level is also recorded in the codec for its
		// tile and component.
		this.source.MoveTo(0, 0);
		for (int tile = 0; tile < tileCount; tile++)
		{
			for (int component = componentCount - 1; component >= 0; component--)
			{
				int level = this.source.__nb5e878c2ac5608901be2affe(component);
				this.levels[tile][component] = level;
				codec.__n2f05703ea88f00ca6cc38898(tile, component, level);
			}
			if (tile < tileCount - 1)
			{
				this.source.Step();
			}
		}
		this.source.MoveTo(0, 0);
	}
}
