/*
 * Holds workbook and worksheet data kept as raw outer-XML strings, part paths, colors and
 * in-memory image streams. WorkbookPreservationData owns a case-insensitive map of image parts and
 * a list of part names. WorksheetPreservationData is a plain field bag for each sheet.
 */
using System;


using System.Collections.Generic;
using System.IO;
using GemBox.Spreadsheet.OpenXml.Reading;
using GemBox.Spreadsheet.OpenXml.Writing;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class WorkbookPreservationData
	{
		public WorkbookPreservationData()
		{
			// Keys are compared ignoring case, so part names that differ only in case count as one
			// key.
			PreservedImageParts = new Dictionary<string, MemoryStream>(StringComparer.OrdinalIgnoreCase);
			AdditionalSupportedParts = new List<string>();
		}

		public string DxfsStyleOuterString;
		public string WorkbookContentType;
		public System.Drawing.Color[] IndexedColors;

		public string ExtLstOuterString;
		public string TableStylesOuterString;

		public IDictionary<string, MemoryStream> PreservedImageParts { get; private set; }

		public IList<string> AdditionalSupportedParts { get; private set; }

		public void AddPreservedImageParts(IEnumerable<KeyValuePair<string, MemoryStream>> imageParts)
		{
			// Dictionary.Add throws ArgumentException on a repeated key, and the parts added
			// before it stay in place.
			foreach (var imagePart in imageParts)
				PreservedImageParts.Add(imagePart);
		}
	}

	internal sealed class WorksheetPreservationData
	{
		public WorksheetPreservationData()
		{
		}

		public string SourceSheetPath;
		
		public string AutoFilterOuterString;
		public List<string> ConditionalFormattingOuterString;
		public String LegacyDrawingPath;
		public string TablePartsOuterString;
		public string CodeName;
		public string TabColor;
		public string ProtectedRangesOuterString;
		public int SheetId;
		public string ExtLstOuterString;
		public string McAlternateContent;
		public string Controls;
		public ExcelPicture BackgroundImage;
		public string BackgroundImagePath;
		public bool ZeroHeight;

		private PreservedDrawingPart drawing;
		public PreservedDrawingPart Drawing { get { return drawing; } set { drawing = value; } }
	}
}
