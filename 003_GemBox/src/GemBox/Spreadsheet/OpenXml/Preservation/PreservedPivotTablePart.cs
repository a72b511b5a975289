/*
 * Keeps pivot table data for round-tripping: a table-level XML fragment, many nullable version and
 * formatting values, a style name, and three separate field maps for pivot, page and data fields.
 * Each map's indexer creates a PreservedPivotField on first lookup, so the same PivotField can
 * have a distinct entry in each of the three maps.
 */
using System;
using System.Collections.Generic;

using GemBox.OpenXml;
using GemBox.Spreadsheet.PivotTables;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedPivotTablePart : PreservedPartBase
	{
		public PreservedOpenXmlFragment PivotTableOpenXmlFragment { get; private set; }
		public PreservedPivotFields PivotFields { get; private set; }
		public PreservedPivotFields PageFields { get; private set; }
		public PreservedPivotFields DataFields { get; private set; }
		
		public int? CreatedVersion { get; set; }
		public int? UpdatedVersion { get; set; }
		public int? MinRefreshableVersion { get; set; }
		public int? AutoFormatId { get; set; }
		public bool? ApplyNumberFormats { get; set; }
		public bool? ApplyBorderFormats { get; set; }
		public bool? ApplyFontFormats { get; set; }
		public bool? ApplyPatternFormats { get; set; }
		public bool? ApplyAlignmentFormats { get; set; }
		public bool? ApplyWidthHeightFormats { get; set; }
		public bool? UseAutoFormatting { get; set; }
		public bool? ShowHeaders { get; set; }
		public bool? MergeItem { get; set; }
		public bool? DisableFieldList { get; set; }
		public bool? EnableDrill { get; set; }
		public bool? EnableFieldProperties { get; set; }
		public bool? MultipleFieldFilters { get; set; }
		public bool? Compact { get; set; }
		public bool? CompactData { get; set; }
		public bool? Outline { get; set; }
		public bool? OutlineData { get; set; }
		public string StyleName { get; set; }

		public PreservedPivotTablePart()
		{
			this.PivotTableOpenXmlFragment = new PreservedOpenXmlFragment();
			// Separate instances keep pivot, page and data field state apart.
			this.PivotFields = new PreservedPivotFields();
			this.PageFields = new PreservedPivotFields();
			this.DataFields = new PreservedPivotFields();
		}

		internal sealed class PreservedPivotFields
		{
			private readonly Dictionary<PivotField, PreservedPivotField> items = new Dictionary<PivotField, PreservedPivotField>();

			public PreservedPivotField this[PivotField field]
			{
				get
				{
					// Reading an unknown field adds it, so lookups always succeed and return the
					// stored instance.
					if (!this.items.ContainsKey(field))
						this.items[field] = new PreservedPivotField();

					return this.items[field];
				}
			}
		}

		internal sealed class PreservedPivotField
		{
			public PreservedOpenXmlFragment PivotFieldOpenXmlFragment { get; }
			/// <summary>
			/// ExtLst starts null, unlike the fragment, so callers must check it before use.
			/// </summary>
			public List<String> ExtLst { get; set; }

			public PreservedPivotField()
			{
				this.PivotFieldOpenXmlFragment = new PreservedOpenXmlFragment();
			}
		}
	}
}
