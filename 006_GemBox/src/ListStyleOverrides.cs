/*
 * Holds per-level overrides for a list style and links paragraph styles to list levels. For each
 * of the nine levels, lookups check the override slot first, then the level style of the owner's
 * base style, or of the owner itself when it has no base. The link methods walk the paragraph
 * style's base chain, and ApplyLinkedLevel rewrites the links in both places. Clone and IsSameAs
 * work slot by slot.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Document;
internal sealed partial class ListStyleOverrides : IListLevelSource
{
	internal readonly ListStyle ownerStyle;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ListLevelFormatCollection levelFormats;
	/// <summary>
	/// One slot per list level, indices 0 to 8; a null slot means that level has no override.
	/// </summary>
	internal readonly ListLevelOverride[] overrides = new ListLevelOverride[9];
	internal ListStyleOverrides(ListStyle listStyle)
	{
		this.ownerStyle = listStyle;
	}
	public ListLevelFormatCollection GetLevelFormats()
	{
		if (this.levelFormats == null)
		{
			this.levelFormats = new ListLevelFormatCollection(this);
		}
		return this.levelFormats;
	}
	internal bool HasNoLevels()
	{
		for (int num = 0; num < this.overrides.Length; num++)
		{
			bool flag = this.overrides[num] != null;
			if (flag)
			{
				return false;
			}
		}
		return true;
	}
	[IndexerName("Level")]
	public ListLevelHandle this[int ilvl]
	{
		get
		{
			return new ListStyleOverrides.SlotAccessor(this, ilvl);
		}
	}
	/// <summary>
	/// True when the paragraph style, or any style in its base chain, is linked at level ilvl,
	/// either through the override or through the list style's own level. ilvl must be 0 to 8 to
	/// index the overrides.
	/// </summary>
	internal bool IsLevelLinked(ParagraphStyle paragraphStyle, int ilvl)
	{
		ListStyle listStyle = ((this.ownerStyle.BaseStyle != null) ? this.ownerStyle.BaseStyle : this.ownerStyle);
		while (paragraphStyle != null)
		{
			ListLevelStyle levelStyle = ((this.overrides[ilvl] != null) ? this.overrides[ilvl].LevelStyle : null);
			bool flag = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
			if (flag)
			{
				return true;
			}
			levelStyle = listStyle.LevelStyles[ilvl];
			bool flag2 = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
			if (flag2)
			{
				return true;
			}
			paragraphStyle = paragraphStyle.BaseStyle;
		}
		return false;
	}
	/// <summary>
	/// Checks the paragraph style first, then each base style in turn. For each style it tries
	/// levels from 0 upward, looking at the override before the list style, so the nearest style
	/// and the lowest level win. Example: if the style itself links nowhere and its base links at
	/// level 2, ilvl is 2. When nothing matches, ilvl is -1.
	/// </summary>
	internal bool TryFindLinkedLevel(ParagraphStyle paragraphStyle, out int ilvl)
	{
		ListStyle listStyle = ((this.ownerStyle.BaseStyle != null) ? this.ownerStyle.BaseStyle : this.ownerStyle);
		while (paragraphStyle != null)
		{
			for (int i = 0; i < this.overrides.Length; i++)
			{
				ListLevelStyle levelStyle = ((this.overrides[i] != null) ? this.overrides[i].LevelStyle : null);
				bool flag = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
				if (flag)
				{
					ilvl = i;
					return true;
				}
				levelStyle = listStyle.LevelStyles[i];
				bool flag2 = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
				if (flag2)
				{
					ilvl = i;
					return true;
				}
			}
			paragraphStyle = paragraphStyle.BaseStyle;
		}
		ilvl = -1;
		return false;
	}
	/// <summary>
	/// Links paragraphStyle to level ilvlOverride in the override and in the list style, wherever
	/// each exists, and removes its link from every other level in both places. An ilvlOverride
	/// outside 0 to 8 only removes links. When the owner has a base style, changes made through
	/// listStyle go to that base style.
	/// </summary>
	internal void ApplyLinkedLevel(ParagraphStyle paragraphStyle, int ilvlOverride)
	{
		int i = 0;
		ListStyle listStyle = ((this.ownerStyle.BaseStyle != null) ? this.ownerStyle.BaseStyle : this.ownerStyle);
		while (i < this.overrides.Length)
		{
			bool flag = i == ilvlOverride;
			if (flag)
			{
				bool flag2 = ((this.overrides[i] != null) ? this.overrides[i].LevelStyle : null) != null;
				if (flag2)
				{
					NodeHelpers.InvokeAndDetach<ListLevelStyle>(this[i], delegate(ListLevelStyle x)
					{
						x.SetParagraphStyle(paragraphStyle);
					});
				}
				bool flag3 = listStyle.LevelStyles[i] != null;
				if (flag3)
				{
					NodeHelpers.InvokeAndDetach<ListLevelStyle>(listStyle[i], delegate(ListLevelStyle x)
					{
						x.SetParagraphStyle(paragraphStyle);
					});
				}
			}
			else
			{
				ListLevelStyle levelStyle = ((this.overrides[i] != null) ? this.overrides[i].LevelStyle : null);
				bool flag4 = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
				if (flag4)
				{
					NodeHelpers.InvokeAndDetach<ListLevelStyle>(this[i], delegate(ListLevelStyle x)
					{
						x.SetParagraphStyle(null);
					});
				}
				levelStyle = listStyle.LevelStyles[i];
				bool flag5 = levelStyle != null && levelStyle.GetParagraphStyle() == paragraphStyle;
				if (flag5)
				{
					NodeHelpers.InvokeAndDetach<ListLevelStyle>(listStyle[i], delegate(ListLevelStyle x)
					{
						x.SetParagraphStyle(null);
					});
				}
			}
			i++;
		}
	}
	/// <summary>
	/// Returns false for null. Otherwise every slot must match, meaning both are null or the
	/// override's IsSameAs is true, and the owner styles must be the same object or equivalent.
	/// </summary>
	internal bool IsSameAs(ListStyleOverrides listLevelFormatContainer)
	{
		bool flag = listLevelFormatContainer == null;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			for (int i = 0; i < this.overrides.Length; i++)
			{
				bool flag2;
				if (this.overrides[i] != null)
				{
					flag2 = !this.overrides[i].IsSameAs(listLevelFormatContainer.overrides[i]);
				}
				else
				{
					flag2 = listLevelFormatContainer.overrides[i] != null;
				}
				bool flag3 = flag2;
				if (flag3)
				{
					return false;
				}
			}
			result = ((this.ownerStyle == listLevelFormatContainer.ownerStyle) || (this.ownerStyle != null && this.ownerStyle.IsEquivalentTo(listLevelFormatContainer.ownerStyle)));
		}
		return result;
	}
	/// <summary>
	/// The copy shares ownerStyle and receives cloned overrides; empty slots stay null.
	/// </summary>
	internal ListStyleOverrides Clone()
	{
		ListStyleOverrides copy = new ListStyleOverrides(this.ownerStyle);
		for (int i = 0; i < this.overrides.Length; i++)
		{
			bool flag = this.overrides[i] != null;
			if (flag)
			{
				copy.overrides[i] = this.overrides[i].Clone();
			}
		}
		return copy;
	}
}
