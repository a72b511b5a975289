/*
 * Builds per-tile progression-order specs from an option string. Each order name opens a spec that
 * can be followed by up to five numbers. A token starting with 't' starts a tile group. Specs read
 * before any tile token become the default, and later groups go to their listed tiles. When the
 * string is missing, yields no specs in its last group, or leaves a tile/component pair uncovered,
 * a single fallback spec becomes the default.
 */
using System;
using System.Collections.Generic;

internal sealed class StyleTableData : RangeBase
{
	public StyleTableData(int tileCount, int componentCount, byte specType) : base(tileCount, componentCount, specType)
	{
		// This constructor accepts only spec type 1.
		if (specType != 1)
		{
			throw new InvalidOperationException(StringResources.GetString(1104401184));
		}
	}

	public StyleTableData(int tileCount, int componentCount, int layerCount, NameRecordTable levels, byte specType, OptionMap options) : base(tileCount, componentCount, specType)
	{
		string parameter = options.GetParameter(StringResources.GetString(1104401271));
		if (parameter == null)
		{
			SetFallbackOrder(parameter, componentCount, layerCount, levels, options);
			return;
		}
		var tokens = new FileSystemHelper.Tokenizer(parameter);
		byte mode = 0;
		bool[] tiles = null;
		bool inSpec = false;
		int field = 0;
		var specs = new List<ViewportSpec>(10);
		ViewportSpec current = null;
		while (tokens.HasMoreTokens())
		{
			string token = tokens.NextToken();
			if (token[0] == 't')
			{
				// The group closed by this token is stored under the previous mode: the default
				// for the first group, and its tiles after that.
				if (specs.Count > 0)
				{
					StoreSpecs(specs, current, mode, tiles, componentCount, layerCount, levels);
				}
				specs.Clear();
				field = -1;
				inSpec = false;
				tiles = RangeBase.ParseIndices(token, TileCount);
				mode = 2;
			}
			else if (inSpec)
			{
				int value;
				try
				{
					value = int.Parse(token);
				}
				catch (FormatException)
				{
					throw new ArgumentException(StringResources.GetString(1104400572) + parameter);
				}
				// Fields follow in order. The first two must already be in range or the parse
				// throws; the last three are clamped, e.g. a layer value 99 with 20 layers becomes
				// 20.
				switch (field)
				{
				case 0:
					if (value < 0 || value > levels.GetMaxValue() + 1)
					{
						throw new ArgumentException(StringResources.GetString(1104400637) + value.ToString());
					}
					current.ExtentX = value;
					break;
				case 1:
					if (value < 0 || value > componentCount)
					{
						throw new ArgumentException(StringResources.GetString(1104400387) + value.ToString());
					}
					current.OriginX = value;
					break;
				case 2:
					if (value < 0)
					{
						throw new ArgumentException(StringResources.GetString(1104400464) + value.ToString());
					}
					if (value > layerCount)
					{
						value = layerCount;
					}
					current.Spacing = value;
					break;
				case 3:
					if (value < 0)
					{
						throw new ArgumentException(StringResources.GetString(1104400486) + value.ToString());
					}
					if (value > levels.GetMaxValue() + 1)
					{
						value = levels.GetMaxValue() + 1;
					}
					current.ExtentY = value;
					break;
				case 4:
					if (value < 0)
					{
						throw new ArgumentException(StringResources.GetString(1104400778) + value.ToString());
					}
					if (value > componentCount)
					{
						value = componentCount;
					}
					current.OriginY = value;
					break;
				}
				if (field < 4)
				{
					field++;
					inSpec = true;
				}
				else if (field == 4)
				{
					field = 0;
					inSpec = false;
				}
				else
				{
					throw new InvalidOperationException(StringResources.GetString(1104400857) + parameter);
				}
			}
			else
			{
				int order = ParseOrder(token);
				if (order == -1)
				{
					throw new ArgumentException(StringResources.GetString(1104400531) + token + StringResources.GetString(1104342097));
				}
				inSpec = true;
				field = 0;
				// A new spec starts at full ranges, so omitted numbers keep them.
				current = new ViewportSpec(order, 0, componentCount, 0, levels.GetMaxValue() + 1, layerCount);
				specs.Add(current);
			}
		}
		// An empty last group, e.g. one ending in a tile token, makes the fallback the default.
		if (specs.Count == 0)
		{
			SetFallbackOrder(parameter, componentCount, layerCount, levels, options);
			return;
		}
		StoreSpecs(specs, current, mode, tiles, componentCount, layerCount, levels);
		if (GetDefault() != null)
		{
			return;
		}
		int unset = 0;
		// Counts tile/component pairs with spec type 0, which means nothing has been stored for
		// them.
		for (int tile = tileCount - 1; tile >= 0; tile--)
		{
			for (int component = componentCount - 1; component >= 0; component--)
			{
				if (SpecValueTypes[tile][component] == 0)
				{
					unset++;
				}
			}
		}
		if (unset != 0)
		{
			SetFallbackOrder(parameter, componentCount, layerCount, levels, options);
			return;
		}
		// With every pair covered, the value at tile 0, component 0 becomes the default, and the
		// entries that held it are reset to type 0 so they fall through to it.
		SetDefault(GetValue(0, 0));
		switch (SpecValueTypes[0][0])
		{
		case 2:
			for (int component = componentCount - 1; component >= 0; component--)
			{
				if (SpecValueTypes[0][component] == 2)
				{
					SpecValueTypes[0][component] = 0;
				}
			}
			TileDefaults[0] = null;
			break;
		case 1:
			for (int tile = tileCount - 1; tile >= 0; tile--)
			{
				if (SpecValueTypes[tile][0] == 1)
				{
					SpecValueTypes[tile][0] = 0;
				}
			}
			ComponentDefaults[0] = null;
			break;
		case 3:
			SpecValueTypes[0][0] = 0;
			TileComponentValues[StringResources.GetString(1104291322)] = null;
			break;
		}
	}

	private void SetFallbackOrder(string parameter, int componentCount, int layerCount, NameRecordTable levels, OptionMap options)
	{
		// The fallback order is 1 when the other option is absent and 0 when it is present.
		int order = options.GetParameter(StringResources.GetString(1104401274)) == null
			? ParseOrder(StringResources.GetString(1104284440))
			: ParseOrder(StringResources.GetString(1104401263));
		if (order == -1)
		{
			throw new ArgumentException(StringResources.GetString(1104400531) + parameter + StringResources.GetString(1104342097));
		}
		var specs = new ViewportSpec[1];
		specs[0] = new ViewportSpec(order, 0, componentCount, 0, levels.GetMaxValue() + 1, layerCount);
		SetDefault(specs);
	}

	private void StoreSpecs(List<ViewportSpec> specs, ViewportSpec last, byte mode, bool[] tiles, int componentCount, int layerCount, NameRecordTable levels)
	{
		// The last spec always runs to the end of every range, so any numbers given for its last
		// three fields have no effect.
		last.OriginY = componentCount;
		last.Spacing = layerCount;
		last.ExtentY = levels.GetMaxValue() + 1;
		var array = new ViewportSpec[specs.Count];
		specs.CopyTo(array);
		if (mode == 0)
		{
			SetDefault(array);
		}
		else if (mode == 2)
		{
			// The same array instance is shared by every selected tile.
			for (int tile = tiles.Length - 1; tile >= 0; tile--)
			{
				if (tiles[tile])
				{
					SetTileDefault(tile, array);
				}
			}
		}
	}

	/// <summary>
	/// Maps five exact, case-sensitive names to orders 0 to 4, and anything else to -1.
	/// </summary>
	private int ParseOrder(string name)
	{
		if (name.Equals(StringResources.GetString(1104284440)))
		{
			return 1;
		}
		if (name.Equals(StringResources.GetString(1104401263)))
		{
			return 0;
		}
		if (name.Equals(StringResources.GetString(1104400867)))
		{
			return 3;
		}
		if (name.Equals(StringResources.GetString(1104400656)))
		{
			return 4;
		}
		if (name.Equals(StringResources.GetString(1104400641)))
		{
			return 2;
		}
		return -1;
	}
}
