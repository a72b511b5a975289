/*
 * Keeps pivot cache data for round-tripping: a cache-level XML fragment, optional saveData and
 * missing-items values, and per-field state. The PreservedPivotCacheFields indexer creates an
 * entry the first time a PivotCacheField is looked up, so reading never returns null and every
 * lookup of a new field adds it to the dictionary. Each field entry holds two fragments and a
 * group of nullable shared-items flags that SetSharedItemsAttributes writes together and
 * UnsetSharedItemsAttributes clears together.
 */
using System.Collections.Generic;

using GemBox.OpenXml;
using GemBox.Spreadsheet.PivotTables;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedPivotCachePart : PreservedPartBase
	{
		public PreservedOpenXmlFragment PivotCacheOpenXmlFragment { get; private set; }
		public PreservedPivotCacheFields PivotCacheFields { get; private set; }


		public bool? SaveData { get; set; }

		public int? MissingItemsLimit { get; set; }
		
		public PreservedPivotCachePart()
		{
			this.PivotCacheOpenXmlFragment = new PreservedOpenXmlFragment();
			this.PivotCacheFields = new PreservedPivotCacheFields();
		}

		internal sealed class PreservedPivotCacheFields
		{
			private readonly Dictionary<PivotCacheField, PreservedPivotCacheField> items = new Dictionary<PivotCacheField, PreservedPivotCacheField>();

			public PreservedPivotCacheField this[PivotCacheField field]
			{
				get
				{
					// The entry is added on first read, so two reads with the same field return
					// the same instance.
					if (!this.items.ContainsKey(field))
						this.items[field] = new PreservedPivotCacheField();

					return this.items[field];
				}
			}
		}

		internal sealed class PreservedPivotCacheField
		{
			public PreservedOpenXmlFragment PivotCacheFieldOpenXmlFragment { get; private set; }
			public PreservedOpenXmlFragment PivotFieldGroupOpenXmlFragment { get; private set; }

			/// <summary>
			/// This is true only after SetSharedItemsAttributes, which lets a caller tell "set with
			/// all nulls" apart from "never set".
			/// </summary>
			public bool AreSharedItemsAttributesSet { get; private set; }
			public bool? ContainsMixedTypes { get; private set; }
			public bool? ContainsSemiMixedTypes { get; private set; }
			public bool? ContainsBlank { get; private set; }
			public bool? ContainsDate { get; private set; }
			public bool? ContainsNonDate { get; private set; }
			public bool? ContainsInteger { get; private set; }
			public bool? ContainsNumber { get; private set; }
			public bool? ContainsString { get; private set; }
			public bool? LongText { get; private set; }

			public PreservedPivotCacheField()
			{
				this.PivotCacheFieldOpenXmlFragment = new PreservedOpenXmlFragment();
				this.PivotFieldGroupOpenXmlFragment = new PreservedOpenXmlFragment();
			}

			public void SetSharedItemsAttributes(bool? containsMixedTypes, bool? containsSemiMixedTypes, bool? containsBlank,
												 bool? containsDate, bool? containsNonDate, bool? containsInteger,
												 bool? containsNumber, bool? containsString, bool? longText)
			{
				this.ContainsMixedTypes = containsMixedTypes;
				this.ContainsSemiMixedTypes = containsSemiMixedTypes;
				this.ContainsBlank = containsBlank;
				this.ContainsDate = containsDate;
				this.ContainsNonDate = containsNonDate;
				this.ContainsInteger = containsInteger;
				this.ContainsNumber = containsNumber;
				this.ContainsString = containsString;
				this.LongText = longText;
				// The flag is set even when every argument is null.
				this.AreSharedItemsAttributesSet = true;
			}

			public void UnsetSharedItemsAttributes()
			{
				this.ContainsMixedTypes = null;
				this.ContainsSemiMixedTypes = null;
				this.ContainsBlank = null;
				this.ContainsDate = null;
				this.ContainsNonDate = null;
				this.ContainsInteger = null;
				this.ContainsNumber = null;
				this.ContainsString = null;
				this.LongText = null;
				// This returns these properties to the same state as a newly constructed field.
				this.AreSharedItemsAttributesSet = false;
			}
		}
	}
}
