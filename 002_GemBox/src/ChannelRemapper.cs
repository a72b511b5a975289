/// <summary>
/// Picks a substitution table each time the wrapped Source is positioned, and answers lookups from
/// it; GetSubstitute reads Map, which this class fills only in ComputeMap or ResetMap. The
/// constructor throws when baseMap's length differs from the source's count. Both methods first
/// forward to Source and refresh lsx, then keep BaseMap for mode 0 or pass it to MapBuilder.axhq
/// with mode 1 or 2. ResetMap takes the mode straight from bidiRule; ComputeMap, when bidiRule
/// gives nonzero, checks at most three channels in cellGrid: three empty gives mode 1, none empty
/// gives mode 2, a mix throws.
/// </summary>
internal abstract class ChannelRemapper : MapperBase, IFontTableTransform, IFontTable, IGlyphMap2
{
	protected internal IImageCompositor Source;
	protected internal int[] Map;
	protected internal int[] BaseMap;

	public abstract PixelFormat4 ApplyFeature(
		int first,
		int second,
		int third,
		QuadTreeNode node,
		PixelFormat4 format);

	public abstract int GetAlternate(int index);

	public abstract PixelFormat4 __n7b7c27fba3f2ddbeab4ed4e5(
		int first,
		int second,
		int third,
		QuadTreeNode node,
		PixelFormat4 format);

	private static readonly string[][] names;
	private BidiRuleBase bidiRule;
	private CellGrid cellGrid;

	public ChannelRemapper(IImageCompositor source, int[] baseMap, LookupContext context)
		: base(source)
	{
		if (baseMap.Length != source.__n2a9ab91fd76a431bca7e6b1c())
		{
			throw new System.ArgumentException();
		}

		Source = source;
		BaseMap = baseMap;
		bidiRule = context.akge;
		cellGrid = context.akfz;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Width() =>
		Source.__n675c3e4dc6cc7de46fb75eec();

	[System.Runtime.CompilerServices.SpecialName]
	public virtual int Height() =>
		Source.__na97cdb268fd66637fa82e20f();

	public static string[][] GetNames() =>
		names;

	public virtual int GetSubstitute(int index) =>
		Map[index];

	public override QuadTreeNode GetRegion(int x, int y) =>
		Source.__n0de27daf7c94ddf215fa0a3c(x, y);

	public override void ComputeMap(
		int x,
		int y)
	{
		Source.__na6df194ea0c2418306bb1508(x, y);
		lsx = __n8d42246762eb1d53b445d6bf();

		int mode;

		if ((int)bidiRule.__n60cbcc26f66bcab07bd2852e(lsx) == 0)
		{
			mode = 0;
		}
		else
		{
			int channelCount = Source.__n2a9ab91fd76a431bca7e6b1c() > 3 ?
				3 :
				Source.__n2a9ab91fd76a431bca7e6b1c();

			int emptyCount = 0;

			for (int channel = 0; channel < channelCount; channel++)
			{
				emptyCount += (cellGrid.AreCellsEmpty(lsx, channel)) ?
					1 :
					0;
			}

			if (emptyCount == 3)
			{
				mode = 1;
			}
			else if (emptyCount == 0)
			{
				mode = 2;
			}
			else
			{
				throw new System.ArgumentException(ResourceStrings.ResolveString(
					1898358788) + lsx.ToString());
			}
		}

		switch (mode)
		{
			case 0:
				Map = BaseMap;
				break;
			case 1:
				Map = MapBuilder.axhq(BaseMap, 1, null);
				break;
			case 2:
				Map = MapBuilder.axhq(BaseMap, 2, null);
				break;
			default:
				throw new System.ArgumentException(ResourceStrings.ResolveString(1898360089) +
					lsx.ToString());
		}
	}

	public override void ResetMap()
	{
		Source.__nab79137289379114b1dd7cca();
		lsx = __n8d42246762eb1d53b445d6bf();

		switch ((int)bidiRule.__n60cbcc26f66bcab07bd2852e(lsx))
		{
			case 0:
				Map = BaseMap;
				break;
			case 1:
				Map = MapBuilder.axhq(BaseMap, 1, null);
				break;
			case 2:
				Map = MapBuilder.axhq(BaseMap, 2, null);
				break;
			default:
				throw new System.ArgumentException(ResourceStrings.ResolveString(1898360089) +
					lsx.ToString());
		}
	}
}
