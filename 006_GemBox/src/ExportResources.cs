/*
 * Assigns export indices to list-style overrides and, as a side effect, to the list styles and
 * bullet pictures they reach. Overrides are numbered from 1 in order of first request; the default
 * overrides always get 0 and are never stored. List styles and pictures are numbered from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GemBox.Document;

internal sealed class ExportResources
{
	private readonly Dictionary<Picture, int> pictures = new Dictionary<Picture, int>();

	private readonly Dictionary<ListStyle, int> listStyles = new Dictionary<ListStyle, int>();

	private readonly Dictionary<ListStyleOverrides, int> overrides = new Dictionary<ListStyleOverrides, int>();

	private readonly ListStyleOverrides defaultOverrides;

	public ExportResources(ListStyleOverrides defaultOverrides)
	{
		this.defaultOverrides = defaultOverrides;
	}

	public bool IsEmpty()
	{
		return overrides.Count == 0;
	}

	public IEnumerable<KeyValuePair<Picture, int>> PictureIndices => pictures;

	public IEnumerable<KeyValuePair<ListStyle, int>> ListStyleIndices => listStyles;

	public IEnumerable<KeyValuePair<ListStyleOverrides, int>> ElementIndices => overrides;

	public int GetIndex(ListStyleOverrides listOverrides)
	{
		if (listOverrides == defaultOverrides)
		{
			return 0;
		}
		// Example: a first new override A gets 1 and its list style S gets 0; a second override B
		// on S gets 2, and S is not added or scanned for pictures again.
		if (!overrides.TryGetValue(listOverrides, out var value))
		{
			overrides.Add(listOverrides, value = overrides.Count + 1);
			AddPictures(listOverrides.LevelOverrides);
			if (!listStyles.ContainsKey(listOverrides.ListStyle))
			{
				listStyles.Add(listOverrides.ListStyle, listStyles.Count);
				AddPictures(listOverrides.ListStyle.ListLevelStyles);
			}
		}
		return value;
	}

	/// <summary>
	/// This lookup and PictureIndexOf throw KeyNotFoundException for items not yet registered
	/// through GetIndex.
	/// </summary>
	public int ListStyleIndexOf(ListStyle listStyle)
	{
		return listStyles[listStyle];
	}

	public int PictureIndexOf(Picture picture)
	{
		return pictures[picture];
	}

	public int GetListStyleIndex(ListStyle listStyle)
	{
		// An override already stored for this style with no levels is reused; otherwise a new
		// ListStyleOverrides wrapping the style is registered.
		if (listStyles.ContainsKey(listStyle))
		{
			foreach (KeyValuePair<ListStyleOverrides, int> item in overrides)
			{
				if (item.Key.ListStyle == listStyle && item.Key.HasNoLevels())
				{
					return item.Value;
				}
			}
		}
		return GetIndex(new ListStyleOverrides(listStyle));
	}

	private void AddPictures(ListLevelStyle[] levelStyles)
	{
		foreach (ListLevelStyle levelStyle in levelStyles)
		{
			// Null levels and levels without a bullet picture are skipped, and a repeated picture
			// keeps its first index.
			if (levelStyle != null && levelStyle.GetBulletPicture() != null && !pictures.ContainsKey(levelStyle.GetBulletPicture()))
			{
				pictures.Add(levelStyle.GetBulletPicture(), pictures.Count);
			}
		}
	}

	private void AddPictures(ListLevelOverride[] levelOverrides)
	{
		foreach (ListLevelOverride levelOverride in levelOverrides)
		{
			if (levelOverride != null && levelOverride.LevelStyle != null && levelOverride.LevelStyle.GetBulletPicture() != null && !pictures.ContainsKey(levelOverride.LevelStyle.GetBulletPicture()))
			{
				pictures.Add(levelOverride.LevelStyle.GetBulletPicture(), pictures.Count);
			}
		}
	}
}
