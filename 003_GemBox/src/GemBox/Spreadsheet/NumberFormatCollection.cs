using System;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// This class exist because it helps us to manage all number formats.
	/// This class is internal.
	/// </summary>
	internal sealed class NumberFormatCollection : IndexedHashCollection
	{
		/// <summary>
		/// The StringBuilder argument here is a capacity, so this builder holds no text and
		/// ToString yields an empty string.
		/// </summary>
		public static readonly string ShortDatePattern = new System.Text.StringBuilder(123403).ToString();
		public static readonly string ShortDateTimePattern = new System.Text.StringBuilder(123412).ToString();

		#region Constructor

		/// <summary>
		/// Creates an instance of NumberFormatCollection class.
		/// </summary>
		public NumberFormatCollection(bool arrayOnly)
		{
			int nestedPredefinedFormatsCounter = 0;
			
			// Slots 0 to 163 are always filled, so custom formats added later start at index 164;
			// ids absent from the table get empty placeholders.
			for (int i = 0; i < 164; i++)
			{
				// This relies on NestedPredefinedFormats being sorted by ascending id; an
				// out-of-order row would never be matched and would leave its slot empty.
				if (nestedPredefinedFormatsCounter < NestedPredefinedFormats.GetLength(0) && (int) NestedPredefinedFormats[nestedPredefinedFormatsCounter, 0] == i)
				{
					// With arrayOnly, the predefined formats are placed by index only, without
					// going through AddInternal.
					if (arrayOnly)
						AddArrayOnly(NestedPredefinedFormats[nestedPredefinedFormatsCounter, 1]);
					else
						AddInternal(NestedPredefinedFormats[nestedPredefinedFormatsCounter, 1]);
					nestedPredefinedFormatsCounter++;
				}
				else
					AddArrayOnly(String.Empty);
			}
		}

		#endregion

		#region SetNumberFormat

		/// <summary>
		/// Sets number formats in the array on appropriate indexes if those indexes do not exist yet.
		/// Otherwise it changes number format at appropriate index.
		/// </summary>
		/// <param name="index">Index for specific number format.</param>
		/// <param name="numberFormat">The number format to set or change.</param>
		public void SetNumberFormat(int index, string numberFormat)
		{
			// An existing index is overwritten in place, so its position never shifts.
			if (index < Count)
			{
				this[index] = numberFormat;
			}
			else
			{
				// Gaps up to the requested index are padded with empty strings so that the new
				// format lands exactly at that index.
				for (int i = Count; i < index; i++)
					AddArrayOnly(String.Empty);
				AddArrayOnly(numberFormat);
			}
		}

		#endregion

		#region NestedPredefinedFormats

		// Gets all predefined number formats from it's format id.
		static object[,] NestedPredefinedFormats = new object[,]
		{
			{1, "0"},
			{2, "0.00"},
			{3, "#,##0"},
			{4, "#,##0.00"},
			{5, "$#,##0;-$#,##0"},
			{6, "$#,##0;[Red]-$#,##0"},
			{7, "$#,##0.00;-$#,##0.00"},
			{8, "$#,##0.00;[Red]-$#,##0.00"},
			{9, "0%"},
			{10, "0.00%"},
			{11, "0.00E+00"},
			{12, "# ?/?"},
			{13, "# ??/??"},
			{14, ShortDatePattern},
			{15, "D-MMM-YY"},
			{16, "D-MMM"},
			{17, "MMM-YY"},
			{18, "h:mm AM/PM"},
			{19, "h:mm:ss AM/PM"},
			{20, "h:mm"},
			{21, "h:mm:ss"},
			{22, ShortDateTimePattern},

			// 23-36 are reserved
			{37, "#,##0;-#,##0"},
			{38, "#,##0;[Red]-#,##0"},
			{39, "#,##0.00;-#,##0.00"},
			{40, "#,##0.00;[Red]-#,##0.00"},
			{41, "_-* #,##0_-;-* #,##0_-;_-* \"-\"_-;_-@_-"},
			{42, "_-$* #,##0_-;\\-$* #,##0_-;_-$* \"-\"_-;_-@_-"},
			{43, "_-* #,##0.00_-;-* #,##0.00_-;_-* \"-\"??_-;_-@_-"},
			{44, "_-$* #,##0.00_-;\\-$* #,##0.00_-;_-$* \"-\"??_-;_-@_-"},
			{45, "mm:ss"},
			{46, "[h]:mm:ss"},
			{47, "mm:ss.0"},
			{48, "##0.0E+0"},
			{49, "@"}
		};

		#endregion
	}
}
