internal sealed partial class FieldResultFormatter : FieldFormatterBase
{
	protected override string ResolveFieldResult(bool toReplace, FieldCode character, FieldOptions fontPair, ref FieldReference breakOpportunity, ref string latin, ref string eastAsian, ref int index)
	{
		// A negative countIndex ends resolution with a fixed resource string. Otherwise eastAsian
		// is set only when the break opportunity has a forwards bidi level, and null is returned
		// either way.
		index = character.countIndex;
		if (index < 0)
		{
			return StringResources.GetString(-985317064);
		}
		if (breakOpportunity?.GetBidiLevelForwards() != null)
		{
			eastAsian = ComputeFieldResult(this, breakOpportunity.GetBidiLevel(), GetBcp47TagWithoutRegion());
		}
		return null;
	}

	internal static string ComputeFieldResult(FieldHost @this, int index, string bcp47TagWithoutRegion)
	{
		if (index == -1)
		{
			return null;
		}
		// Steps back from index one character at a time, and the first run with a font pair that
		// starts at index - i wins: with index 5 and such runs at 3 and 1, the run at 3 is chosen.
		for (int i = 0; i <= index; i++)
		{
			foreach (RunSegment item in GetFieldRuns(@this))
			{
				if (item.GetFontPair() != null && index - item.GetCharacter().GetIndex() == i)
				{
					return FieldFormatter.GetReplacementFontName(item.GetFontPair().GetFontNames()[item.GetFontPair().GetFontNameIndex()], item.GetFontPair().GetFontSizeInPoints(), bcp47TagWithoutRegion);
				}
			}
		}
		return null;
	}

	private static ChildList FindContainingList(FieldHost host, out int index)
	{
		// Climbs owner by owner until a node is its container's child list, then reports the
		// host's position in that list. If none is found, index is -1 and null is returned.
		for (ContentNode node = host.GetParentNode(); node != null; node = host.GetParentNode())
		{
			ContainerElement container = node.GetOwner() as ContainerElement;
			if (container != null && (object)node == container.GetChildList())
			{
				index = container.GetChildList().IndexOf((ElementItem)host);
				return container.GetChildList();
			}
			host = node.GetOwner();
		}
		index = -1;
		return null;
	}
}
