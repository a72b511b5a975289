/// <summary>
/// Fill step for one item: it skips glyph id 0. When the loader returns a non-negative result for
/// the item's glyph, it applies the stored value record at that index and reports success.
/// </summary>
internal sealed class TagMatchHandler : ShadingFillBase
{
	private readonly GlyphValueRecord record;
	private readonly ItemLoader loader;

	private TagMatchHandler(GlyphValueRecord record, ItemLoader loader, LookupFlags flags) : base(flags)
	{
		this.record = record;
		this.loader = loader;
	}

	public override bool FillPixels(SheetDataBase data, CellRef cell, ItemCollection5 items, FourCharTag tag, int index, int count)
	{
		ushort glyphId = items[index].GetGlyphId();
		if (glyphId == 0)
		{
			return false;
		}

		if (loader.Load(glyphId) > -1)
		{
			GlyphValueRecord value = this.record;
			RuleMatcher.Apply(items, index, value);
			return true;
		}

		return false;
	}
}
