/*
 * Collects list-numbering data: a definition for each integer field type, with type 0 supplied at
 * construction, and two lists, one of styles and one of level formats, each paired with owner
 * names. GetDefinition returns null for a field type with no definition. GetStyleByName resolves
 * an optional style name against a StyleCollection.
 */
using System.Collections.Generic;
using GemBox.Document;

internal sealed class ListNumbering
{
	#region Fields

	private readonly Dictionary<int, ListStyleOverrides> defaultFieldByType =
		new Dictionary<int, ListStyleOverrides>();

	private readonly List<KeyValuePair<ListStyle, string>> numberingListStyles =
		new List<KeyValuePair<ListStyle, string>>();

	private readonly List<ListLevelEntry> listLevelFormatInfos =
		new List<ListLevelEntry>();

	#endregion

	#region ListNumbering(ListStyleOverrides)

	public ListNumbering(ListStyleOverrides defaultFormField)
	{
		// Field type 0 has a definition from the start, though SetDefinition can later replace it.
		SetDefinition(0, defaultFormField);
	}

	#endregion

	#region GetDefinition

	public ListStyleOverrides GetDefinition(int fieldType)
	{
		ListStyleOverrides defaultField;

		if (!defaultFieldByType.TryGetValue(fieldType, out defaultField))
			return null;

		return defaultField;
	}

	#endregion

	#region Add...

	internal void SetDefinition(int fieldType, ListStyleOverrides defaultField)
	{
		// The indexer replaces any earlier definition for the same type instead of throwing on a
		// duplicate key.
		defaultFieldByType[fieldType] = defaultField;
	}

	internal void AddStyleName(ListStyle style, string owner)
	{
		// Duplicates are kept and entries stay in the order they were added; the same holds for
		// AddLevelFormat.
		numberingListStyles.Add(new KeyValuePair<ListStyle, string>(style, owner));
	}

	internal void AddLevelFormat(
		ListLevelFormat definition, string listOwner, string listDefinitionOwner, string derivedLevelOwner)
	{
		listLevelFormatInfos.Add(new ListLevelEntry(definition, listOwner, listDefinitionOwner, derivedLevelOwner));
	}

	#endregion

	#region GetStyleByName

	private static TStyle GetStyleByName<TStyle>(string name, StyleCollection styles) where TStyle : Style
	{
		// A null or empty name gives null without a lookup, and a style of another type also gives
		// null through the as cast.
		if (string.IsNullOrEmpty(name))
			return null;

		return styles.GetByName(name) as TStyle;
	}

	#endregion

	#region ListLevelEntry

	/// <summary>
	/// Read-only record of one level format and the three owner names supplied with it.
	/// </summary>
	private sealed class ListLevelEntry
	{
		#region Fields

		readonly ListLevelFormat levelFormat;
		readonly string listOwner;
		readonly string listDefinitionOwner;
		readonly string derivedLevelOwner;

		#endregion

		#region ListLevelEntry(ListLevelFormat, string, string, string)

		public ListLevelEntry(ListLevelFormat definition, string listOwner,
			string listDefinitionOwner, string derivedLevelOwner)
		{
			this.levelFormat = definition;
			this.listOwner = listOwner;
			this.listDefinitionOwner = listDefinitionOwner;
			this.derivedLevelOwner = derivedLevelOwner;
		}

		#endregion
	}

	#endregion
}
