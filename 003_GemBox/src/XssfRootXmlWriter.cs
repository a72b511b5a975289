/*
 * Builds the XML for a spreadsheet package's workbook part. GetContent creates a writer over one
 * workbook and its export options, and returns what Save produces. WriteContent first emits the
 * workbook element through WriteWorkbook, then adds relationships to sibling parts whose data
 * exists. Child elements go out in a fixed order that mixes values from the object model with raw
 * XML strings kept in the SheetModel taken from the file's CustomData. Relationship ids created
 * while writing sheets, pivot caches and custom views become attributes of those elements.
 * ExportFlags is a separate holder of nullable export settings and a property bag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.CalculationEngine;

internal sealed class WorkbookXmlWriter : ImagePartWriter
{
	private readonly ExcelFile _excelFile;
	private readonly string[] _xlsxWorksheetDataStreamNames;
	private readonly ExportOptions _options;
	private readonly SheetModel _sheetModel;
	/// <summary>
	/// Created lazily in GetDefinedNames the first time an unparsed reference appears, then reused
	/// for all later names in the same writer.
	/// </summary>
	private CellEvaluator _evaluator;

	private WorkbookXmlWriter(
		WorkbookWriter writer,
		ExcelFile excelFile,
		string[] xlsxWorksheetDataStreamNames,
		ExportOptions options
		) : base(writer)
	{
		_excelFile = excelFile;
		_xlsxWorksheetDataStreamNames = xlsxWorksheetDataStreamNames;
		_options = options;

		// A non-SheetModel or null CustomData falls back to a new empty SheetModel, so _sheetModel
		// is never null after construction.
		_sheetModel = excelFile.CustomData as SheetModel ?? new SheetModel();
	}

	/// <summary>
	/// Each call builds a fresh writer, so the lazily created evaluator does not carry over between
	/// saves.
	/// </summary>
	public static string GetContent(WorkbookWriter writer, ExcelFile excelFile, string[] xlsxWorksheetDataStreamNames, ExportOptions options)
	{
		return new WorkbookXmlWriter(writer, excelFile, xlsxWorksheetDataStreamNames, options).Save();
	}

	protected override bool ShouldWrite => true;

	protected override UniqueItemSet GetParts => _sheetModel;

	protected override string GetBaseName => FunctionDescriptors.FunctionEntry01.GetFileName();

	protected override string BaseDefaultContentType
	{
		get
		{
			// Based on XlsxType or specified package format or fallback to XlsxType.Xlsx.
			XlsxType? xlsxType = _options.GetXlsxType();

			// An XlsxType outside the four handled cases falls past the switch into the
			// title-based path below.
			if (xlsxType != null)
			{
				switch (xlsxType.GetValueOrDefault())
				{
					case XlsxType.Xlsx:
						return FunctionDescriptors.FunctionEntry01.GetSuffix();
					case XlsxType.Xlsm:
						return FunctionDescriptors.FunctionEntry03.GetSuffix();
					case XlsxType.Xltm:
						return FunctionDescriptors.FunctionEntry04.GetSuffix();
					case XlsxType.Xltx:
						return FunctionDescriptors.FunctionEntry02.GetSuffix();
				}
			}

			// With no type from the options, the SheetModel title is used when present, otherwise
			// the default descriptor's suffix.
			string contentType = _sheetModel != null && _sheetModel.GetTitle() != null ?
				_sheetModel.GetTitle() : FunctionDescriptors.FunctionEntry01.GetSuffix();

			// The search is ordinal, and Replace swaps every occurrence of the first label for the
			// second, not just the first one found.
			if (contentType.IndexOf(StringTable.GetLabel(-535049352), StringComparison.Ordinal) != -1)
			{
				contentType = contentType.Replace(StringTable.GetLabel(-535049352), StringTable.GetLabel(-535049367));
			}

			return contentType;
		}
	}

	protected override void WriteContent(XmlWriter2 node)
	{
		// The workbook XML is written before the relationships below are added, so relationships
		// created while writing sheets, pivot caches and custom views come first.
		this.WriteWorkbook(node);

		if (this.GetPackage().GetSharedItems().Count > 0)
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry13.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry13.GetFileName()), false);
		}
		this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry14.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry14.GetFileName()), false);

		// The custom entry relationship is added only when none of that type exists yet, so a
		// second one is not created.
		if (this.GetRelations().Find(PartDescriptors.CustomEntry.GetExtension()) == null)
		{
			this.GetRelations().Add(null, PartDescriptors.CustomEntry.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), PartDescriptors.CustomEntry.GetNamedFileName(StringTable.GetLabel(-535805238))), false);
		}

		// When the file and options pass IsValidXlsxType the relationship is added; otherwise any
		// existing one of that type is removed, so the result follows the current options.
		if (ExcelFileExtensions.IsValidXlsxType(_excelFile, _options.GetXlsxType()))
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry24.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry24.GetFileName()), false);
		}
		else
		{
			this.GetRelations().Remove(FunctionDescriptors.FunctionEntry24.GetExtension());
		}

		if (!this.GetPackage().GetWorkbookData().GetConnections().IsEmpty())
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry25.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry25.GetFileName()), false);
		}

		this.AddOptionalRelations();

		if (_sheetModel?.GetPrintOptions() != null)
		{
			this.GetRelations().Add(null, FunctionDescriptors.ElementNames.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.ElementNames.GetFileName()), false);
		}
	}

	/// <summary>
	/// Adds one relationship for each non-empty style collection, checked in the order second,
	/// first, third, fourth; empty collections get no relationship.
	/// </summary>
	private void AddOptionalRelations()
	{
		if (!this.GetPackage().GetStyleData().GetCollections().GetSecondSet().IsEmpty())
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry27.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry27.GetFileName()), false);
		}
		if (!this.GetPackage().GetStyleData().GetCollections().GetFirstSet().IsEmpty())
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry26.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry26.GetFileName()), false);
		}
		if (!this.GetPackage().GetStyleData().GetCollections().GetThirdSet().IsEmpty())
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry28.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry28.GetFileName()), false);
		}
		if (!this.GetPackage().GetStyleData().GetCollections().GetFourthSet().IsEmpty())
		{
			this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry29.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), FunctionDescriptors.FunctionEntry29.GetFileName()), false);
		}
	}

	private void WriteWorkbook(XmlWriter2 node)
	{
		node.StartElement(FunctionDescriptors.FunctionEntry01.GetFullTitle());
		node.WriteNamespace(FunctionDescriptors.FunctionEntry01.GetSubtitle(), FunctionDescriptors.FunctionEntry01.GetFolder());
		node.WriteNamespace(PartDescriptors.NamespaceEntry.GetSubtitle(), PartDescriptors.NamespaceEntry.GetFolder());
		ChartDrawingHelper.WriteIgnorable(node, StringTable.GetLabel(-535049369));

		string fileVersion = _sheetModel != null ? _sheetModel.GetOptions2()[StringTable.GetLabel(-535049256)] : null;
		// The value stored under this label in the SheetModel options is written verbatim; when it
		// is missing or empty, a default label string is written instead.
		node.WriteRaw(!string.IsNullOrEmpty(fileVersion) ? fileVersion : StringTable.GetLabel(-535049676));

		this.WriteFileSharing(node);
		this.WriteWorkbookPr(node);
		this.WriteStoredXml(node, -535514472);
		this.WriteWorkbookProtection(node);
		this.WriteWorkbookViews(node);
		this.WriteSheets(node);

		// Defined names are resolved to formula strings here but written after the custom views,
		// matching the element order below.
		KeyValuePair<DefinedName, string>[] definedNames = this.GetDefinedNames();

		// Custom views are written when there is more than one view key (WriteCustomWorkbookViews
		// skips index 0) or when preserved raw views exist.
		if (this.GetPackage().GetViewKeys().Count > 1 || _sheetModel.GetLabels().Count > 0)
		{
			this.WriteCustomWorkbookViews(node);
		}
		if (definedNames.Length != 0)
		{
			WriteDefinedNames(node, definedNames);
		}

		this.WriteCalcPr(node);

		this.WriteStoredXml(node, -535049270);
		this.WriteStoredXml(node, -535049224);

		// The pivot cache element is needed when the workbook has pivot caches or when preserved
		// raw cache fragments exist.
		if (_excelFile.PivotCaches.Count > 0 || _sheetModel.GetNames2().Count > 0)
		{
			this.WritePivotCaches(node);
		}

		this.WriteStoredXml(node, -535049246);
		this.WriteStoredXml(node, -535049453);
		this.WriteStoredXml(node, -535049465);
		this.WriteStoredXml(node, -535049429);
		this.WriteStoredXml(node, -535049392);
		this.WriteStoredXml(node, -535091187);

		node.EndElement();
	}

	/// <summary>
	/// Looks up a preserved XML fragment by label key and writes it raw, unchanged, when non-empty;
	/// where the caller places the call decides where the fragment lands in the output.
	/// </summary>
	private void WriteStoredXml(XmlWriter2 node, int labelId)
	{
		if (_sheetModel == null)
		{
			return;
		}

		string xml = _sheetModel.GetOptions2()[StringTable.GetLabel(labelId)];
		if (!string.IsNullOrEmpty(xml))
		{
			node.WriteRaw(xml);
		}
	}

	private void WriteWorkbookPr(XmlWriter2 node)
	{
		node.StartElement(StringTable.GetLabel(-535049846));

		if (_excelFile.Use1904DateSystem)
		{
			node.WriteAttribute(StringTable.GetLabel(-535084738), StringTable.GetLabel(-535703666));
		}
		if (_excelFile.CodeName != null)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049730), _excelFile.CodeName);
		}

		if (_sheetModel != null)
		{
			// Every preserved pair is copied as an attribute after the 1904 and code name
			// attributes, in the order FirstPairs yields them.
			foreach (KeyValuePair<string, string> attribute in _sheetModel.FirstPairs)
			{
				node.WriteAttribute(attribute.Key, attribute.Value);
			}
		}

		node.EndElement();
	}

	private void WriteFileSharing(XmlWriter2 node)
	{
		// The whole element is skipped unless the workbook reports write protection.
		if (!_excelFile.HasWriteProtection())
		{
			return;
		}

		WriteProtection protection = _excelFile.WriteProtectionSettings;

		node.StartElement(StringTable.GetLabel(-535050634));

		if (protection.ReadOnlyRecommended)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049942), StringTable.GetLabel(-535703666));
		}
		if (!string.IsNullOrEmpty(protection.Author))
		{
			node.WriteAttribute(StringTable.GetLabel(-535049925), protection.Author);
		}

		// A non-zero legacy hash wins and is written from its low 16 bits; for example 0x1CDEF is
		// cast to 0xCDEF. The algorithm, hash, salt and spin count attributes are written only
		// when that hash is zero.
		if (protection.PasswordHash != 0)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049747), ((ushort)protection.PasswordHash).ToString(StringTable.GetLabel(-535376485), CultureInfo.InvariantCulture));
		}
		else if (!string.IsNullOrEmpty(protection.GetAlgorithmName()))
		{
			node.WriteAttribute(StringTable.GetLabel(-535049961), protection.GetAlgorithmName());
			node.WriteAttribute(StringTable.GetLabel(-535434550), protection.GetHashValue());
			node.WriteAttribute(StringTable.GetLabel(-535468728), protection.GetSaltValue());
			node.WriteAttribute(StringTable.GetLabel(-535468803), protection.GetSpinCount());
		}

		node.EndElement();
	}

	private void WriteWorkbookProtection(XmlWriter2 node)
	{
		WorkbookProtection protection = _excelFile.ProtectionSettings;

		// Nothing is written unless structure or windows protection is on, even when a password
		// hash is set.
		if (!protection.ProtectStructure && !protection.ProtectWindows)
		{
			return;
		}

		node.StartElement(StringTable.GetLabel(-535049797));

		// Same precedence as in WriteFileSharing: a non-zero legacy hash excludes the
		// algorithm-based attributes.
		if (protection.PasswordHash != 0)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049900), ((ushort)protection.PasswordHash).ToString(StringTable.GetLabel(-535376485), CultureInfo.InvariantCulture));
		}
		else if (!string.IsNullOrEmpty(protection.GetAlgorithmName()))
		{
			node.WriteAttribute(StringTable.GetLabel(-535049861), protection.GetAlgorithmName());
			node.WriteAttribute(StringTable.GetLabel(-535049881), protection.GetHashValue());
			node.WriteAttribute(StringTable.GetLabel(-535050097), protection.GetSaltValue());
			node.WriteAttribute(StringTable.GetLabel(-535050057), protection.GetSpinCount());
		}

		if (protection.ProtectStructure)
		{
			node.WriteAttribute(StringTable.GetLabel(-535050017), StringTable.GetLabel(-535703666));
		}
		if (protection.ProtectWindows)
		{
			node.WriteAttribute(StringTable.GetLabel(-535050045), StringTable.GetLabel(-535703666));
		}

		node.EndElement();
	}

	private void WriteWorkbookViews(XmlWriter2 node)
	{
		node.StartElement(StringTable.GetLabel(-535049820));
		node.StartElement(StringTable.GetLabel(-535049995));

		int firstVisibleSheet = GetFirstVisibleSheet(_excelFile.Worksheets);
		// Written only when the first visible sheet is past index 0; 0 and the all-hidden result
		// of -1 both leave the attribute out.
		if (firstVisibleSheet > 0)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049626), firstVisibleSheet);
		}

		// The active sheet index is always written, whatever the visibility of that sheet.
		int activeSheet = _excelFile.Worksheets.ActiveWorksheet.Index;
		node.WriteAttribute(StringTable.GetLabel(-535050216), activeSheet);

		node.EndElement();
		node.EndElement();
	}

	private void WriteSheets(XmlWriter2 node)
	{
		node.StartElement(StringTable.GetLabel(-535049772));

		int i, count;
		ExcelWorksheet worksheet;
		OutputFileName sheetPart;
		string dataStreamName;
		// Ids are computed for every worksheet, even when fewer sheets are listed below, so each
		// sheet keeps the same id.
		int[] xlsxSheetIds = GetXlsxSheetIds(_excelFile.Worksheets);

		count = _excelFile.Worksheets.Count;

		// Unless the license checks pass, or the package reports it is unlimited, at most five
		// sheets are listed; the sheets after them get no element.
		if (!SpreadsheetInfo.CommercialVersion || _excelFile.LicenseChecksum != _excelFile.LicenseKeyLow * 47 + _excelFile.LicenseKeyHigh * 59)
		{
			if (count > 5 && !this.GetPackage().IsUnlimited())
			{
				count = Math.Min(5, count);
			}
		}

		for (i = 0; i < count; i++)
		{
			worksheet = _excelFile.Worksheets[i];

			// The stream name array is indexed by sheet position and must have at least count
			// entries; a null entry skips that sheet entirely, though its id was still assigned.
			dataStreamName = _xlsxWorksheetDataStreamNames[i];

			if (dataStreamName != null)
			{
				if (worksheet.Type == SheetType.Chart)
				{
					sheetPart = FunctionDescriptors.FunctionEntry06;
				}
				else
				{
					sheetPart = FunctionDescriptors.FunctionEntry05;
				}

				// The relationship type depends on whether the sheet is a chart sheet, and the
				// returned relationship id is written on the sheet element.
				string innerText = this.GetRelations().Add(null, sheetPart.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), dataStreamName), false).GetId();

				node.StartElement(StringTable.GetLabel(-535717681));
				node.WriteAttribute(StringTable.GetLabel(-535606557), UnicodeEscaper.Capitalize(worksheet.Name, false));
				node.WriteAttribute(StringTable.GetLabel(-535071459), xlsxSheetIds[i]);
				node.WriteAttribute(StringTable.GetLabel(-535082666), innerText);

				// A Hidden sheet gets one label; any other non-Visible value gets the second
				// label.
				if (worksheet.Visibility != SheetVisibility.Visible)
				{
					node.WriteAttribute(StringTable.GetLabel(-535050232), worksheet.Visibility == SheetVisibility.Hidden ?
						StringTable.GetLabel(-535713030) : StringTable.GetLabel(-535050236));
				}

				node.EndElement();
			}
		}

		node.EndElement();
	}

	private KeyValuePair<DefinedName, string>[] GetDefinedNames()
	{
		Argument formula;
		List<KeyValuePair<DefinedName, string>> options = new List<KeyValuePair<DefinedName, string>>();
		StringBuilder messageFormat = new StringBuilder();

		foreach (DefinedName definedName in _excelFile.DefinedNames)
		{
			bool isWorkbookScoped = true;
			string text;
			// A LocalSheetIndex of -1 means workbook scope; any other value marks the name as
			// sheet-scoped.
			int count = definedName.LocalSheetIndex;

			if (definedName.LocalSheetIndex != -1)
			{
				isWorkbookScoped = false;
			}

			// A sheet-scoped name whose index is greater than the worksheet count is left out of
			// the result.
			if (!isWorkbookScoped && count > _excelFile.Worksheets.Count)
			{
				continue;
			}

			foreach (FormulaReference reference in definedName.GetReferences())
			{
				if (reference == null)
				{
					continue;
				}

				// Unparsed references are parsed through an evaluator anchored on a cell of the
				// first worksheet, so at least one worksheet must exist when one occurs.
				if (reference.Target == ReferenceKind.Unparsed)
				{
					if (_evaluator == null)
					{
						CellEvaluator evaluator = new CellEvaluator(_excelFile.Worksheets[0].Cells[StringTable.GetLabel(-535522970)], null);
						evaluator.SetCalcState(this.GetPackage().GetFormatSettings());
						_evaluator = evaluator;
					}

					text = (string)reference.Value;

					try
					{
						// A parse error leaves formula null instead of propagating the exception;
						// CanReformat then decides between the reformatted string and the original
						// text.
						formula = _evaluator.GetOwner().Parse(StringTable.GetLabel(-535704661) + text, _evaluator);
					}
					catch (SpreadsheetParserException)
					{
						formula = null;
					}

					// Each reference is appended followed by a comma, so references of one name
					// end up comma-joined.
					messageFormat.Append(this.GetPackage().CanReformat(formula) ?
						formula.ToFormulaString(true, _evaluator) :
						text).Append(',');
				}
				else
				{
					messageFormat.Append(reference.ToFormulaString(this.GetPackage().GetFormatSettings())).Append(',');
				}
			}

			// Drops the trailing comma, for example "A1,B2," becomes "A1,B2".
			if (messageFormat.Length > 0)
			{
				int count1 = messageFormat.Length - 1;
				messageFormat.Length = count1;
			}

			// A name whose references were all null gets a null value, which WriteDefinedName
			// later skips.
			options.Add(new KeyValuePair<DefinedName, string>(definedName, messageFormat.Length > 0 ? messageFormat.ToString() : null));
			// The shared builder is reset so the next name starts empty.
			messageFormat.Length = 0;
		}

		return options.ToArray();
	}

	private static void WriteDefinedNames(XmlWriter2 node, KeyValuePair<DefinedName, string>[] definedNames)
	{
		node.StartElement(StringTable.GetLabel(-535071306));

		foreach (KeyValuePair<DefinedName, string> kvp in definedNames)
		{
			DefinedName definedName = kvp.Key;
			// True for a workbook-scoped name, which suppresses the sheet index attribute.
			bool itemIndex = definedName.LocalSheetIndex == -1;

			WriteDefinedName(node, kvp.Value, definedName.LocalSheetIndex, definedName.Name, itemIndex, definedName.Hidden);
		}

		node.EndElement();
	}

	private static void WriteDefinedName(XmlWriter2 node, string value, int sheetIndex, string itemName,
		bool isWorkbookScoped, bool isHidden)
	{
		// Names with no formula text produce no element at all.
		if (string.IsNullOrEmpty(value))
		{
			return;
		}

		// A value starting with this label is cut down to the label alone, dropping the rest of
		// the text.
		if (value.StartsWith(StringTable.GetLabel(-535717479)))
		{
			value = StringTable.GetLabel(-535717479);
		}

		node.StartElement(StringTable.GetLabel(-535071236));

		ChartDrawingHelper.WriteEscapedAttribute(node, StringTable.GetLabel(-535606557), itemName);

		if (!isWorkbookScoped)
		{
			node.WriteAttribute(StringTable.GetLabel(-535050187), sheetIndex);
		}
		// The hidden attribute is written for hidden names and also, always, for one specific name
		// label.
		if (isHidden || itemName == StringTable.GetLabel(-535099695))
		{
			node.WriteAttribute(StringTable.GetLabel(-535713030), true);
		}

		ChartDrawingHelper.WriteEscapedText(node, value);
		node.EndElement();
	}

	/// <summary>
	/// Caches known to the package each get an element with a fresh relationship; preserved raw
	/// cache fragments follow, unchanged.
	/// </summary>
	private void WritePivotCaches(XmlWriter2 node)
	{
		node.StartElement(StringTable.GetLabel(-535049832));

		foreach (WorkbookWriter.PivotCacheRef pivotCache in this.GetPackage().GetPivotCacheRefs())
		{
			WritePivotCache(node, pivotCache.GetCacheId(), pivotCache.GetPath());
		}

		foreach (string pivotCacheXml in _sheetModel.GetNames2())
		{
			node.WriteRaw(pivotCacheXml);
		}

		node.EndElement();
	}

	private void WritePivotCache(XmlWriter2 node, int cacheId, string path)
	{
		node.StartElement(StringTable.GetLabel(-535050152));
		node.WriteAttribute(StringTable.GetLabel(-535068477), cacheId);

		// The relationship id from the package path is written beside the cache id.
		string innerText = this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry17.GetExtension(), FieldNameResolver.GetRelativePath(this.PartName(), path), false).GetId();

		node.WriteAttribute(StringTable.GetLabel(-535082666), innerText);
		node.EndElement();
	}

	private void WriteCustomWorkbookViews(XmlWriter2 node)
	{
		node.StartElement(StringTable.GetLabel(-535507327));

		// Starts at 1, so the first view key never gets a custom view element. The id, name and
		// optional data for each key come from parallel package dictionaries.
		for (int i = 1; i < this.GetPackage().GetViewKeys().Count; i++)
		{
			object key = this.GetPackage().GetViewKeys()[i];
			object guid = this.GetPackage().GetViewIds()[key];
			string item = this.GetPackage().GetViewNames()[key];

			string data;
			// Data is null when the key has no entry in the view data dictionary.
			string str = this.GetPackage().GetViewData().TryGetValue(key, out data) ? data : null;

			this.WriteCustomWorkbookView(node, guid, item, str);
		}

		foreach (string customWorkbookView in _sheetModel.GetLabels())
		{
			node.WriteRaw(customWorkbookView);
		}

		node.EndElement();
	}

	private void WriteCustomWorkbookView(XmlWriter2 node, object guid, string name, string binaryData)
	{
		node.StartElement(StringTable.GetLabel(-535050167));

		// The target path comes from SpreadsheetDataFormat.Serialize over the package, id, name
		// and data; the new relationship id becomes the element's attribute.
		string innerText = this.GetRelations().Add(null, FunctionDescriptors.FunctionEntry12.GetExtension(),
			FieldNameResolver.GetRelativePath(this.PartName(), SpreadsheetDataFormat.Serialize(this.GetPackage(), guid, name, binaryData)), false).GetId();

		node.WriteAttribute(StringTable.GetLabel(-535082666), innerText);

		node.EndElement();
	}

	/// <summary>
	/// Keeps each sheet's stored id (from CellMetadata.GetDepth) the first time it appears; sheets
	/// without metadata or with a repeated id get numbers above the highest kept id. Example:
	/// stored ids 3, 3 and none give 3, 4, 5; with no stored ids the result is 1 through n.
	/// </summary>
	private static int[] GetXlsxSheetIds(ExcelWorksheetCollection worksheets)
	{
		int i;

		int maxId = 0;
		int[] ids = new int[worksheets.Count];

		for (i = 0; i < ids.Length; i++)
		{
			// -1 marks a sheet still needing an id in the final pass.
			ids[i] = -1;
		}

		Dictionary<int, object> uniqueIds = new Dictionary<int, object>();

		for (i = 0; i < ids.Length; i++)
		{
			CellMetadata sheetEx = worksheets[i].Metadata as CellMetadata;
			if (sheetEx != null)
			{
				int id = sheetEx.GetDepth();

				if (!uniqueIds.ContainsKey(id))
				{
					ids[i] = id;
					uniqueIds.Add(id, null);

					if (id > maxId)
					{
						maxId = id;
					}
				}
			}
		}

		for (int j = 0; j < ids.Length; j++)
		{
			if (ids[j] == -1)
			{
				ids[j] = ++maxId;
			}
		}

		return ids;
	}

	/// <summary>
	/// Counts the leading non-visible sheets, which equals the index of the first visible sheet.
	/// Example: hidden, hidden, visible gives 2; when no sheet is visible the count reaches
	/// Worksheets.Count and -1 is returned.
	/// </summary>
	private static int GetFirstVisibleSheet(ExcelWorksheetCollection worksheets)
	{
		int count = 0;

		for (int i = 0; i < worksheets.Count; i++)
		{
			if (worksheets[i].Visibility == SheetVisibility.Visible)
			{
				break;
			}

			count++;
		}

		if (count >= worksheets.Count)
		{
			return -1;
		}

		return count;
	}

	private void WriteCalcPr(XmlWriter2 node)
	{
		bool workbookExcel = false;

		node.StartElement(StringTable.GetLabel(-535049791));

		if (_sheetModel != null)
		{
			// Preserved attributes are copied, and the code notes whether one specific key was
			// among them.
			foreach (KeyValuePair<string, string> attribute in _sheetModel.SecondPairs)
			{
				if (!workbookExcel && attribute.Key == StringTable.GetLabel(-535048809))
				{
					workbookExcel = true;
				}

				node.WriteAttribute(attribute.Key, attribute.Value);
			}
		}
		// When that key was not preserved, it is written with a default label value so it is
		// present in every output.
		if (!workbookExcel)
		{
			node.WriteAttribute(StringTable.GetLabel(-535048809), StringTable.GetLabel(-535048828));
		}

		if (_excelFile.CalculationOptions.EnableIterativeCalculation)
		{
			node.WriteAttribute(StringTable.GetLabel(-535050127), true);
		}
		// Iteration count, maximum change and calculation mode are written only when they differ
		// from 100, 0.001 and Automatic.
		if (_excelFile.CalculationOptions.MaximumIterations != 100)
		{
			node.WriteAttribute(StringTable.GetLabel(-535050129), _excelFile.CalculationOptions.MaximumIterations);
		}
		if (_excelFile.CalculationOptions.MaximumChange != 0.001)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049326), _excelFile.CalculationOptions.MaximumChange);
		}
		if (_excelFile.CalculationOptions.CalculationMode != CalculationMode.Automatic)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049339), EnumMappings.FormatCalculationMode(_excelFile.CalculationOptions.CalculationMode));
		}
		// When PrecisionAsDisplayed is set, the attribute for it is written with the value false.
		if (_excelFile.CalculationOptions.PrecisionAsDisplayed)
		{
			node.WriteAttribute(StringTable.GetLabel(-535049292), false);
		}

		node.EndElement();
	}
}

/// <summary>
/// Holds export settings as nullable flags, where null means not set, apart from false. Each flag
/// has a same-named getter and a setter overload. The property bag is created once and exposed
/// without a setter.
/// </summary>
internal sealed class ExportFlags
{
	/// <summary>
	/// Backs GetWorkbookPassword and SetWorkbookPassword; no check is made on the value.
	/// </summary>
	private string _manager;
	private bool? _headerFooterScaleWithDoc;
	private bool? _summaryRight;
	private bool? _printHeadings;
	private bool? _printGridLines;
	private bool? _pageBreakPreview;
	private bool? _selected;
	private bool? _tabSelected;
	private bool? _firstSheet;
	private bool? _shared;
	private bool? _sync;

	/// <summary>
	/// Readonly, so callers fill this one bag and cannot replace it.
	/// </summary>
	private readonly PropertyBag _output = new PropertyBag();

	public ExportFlags()
	{
	}

	public string GetWorkbookPassword()
	{
		return _manager;
	}

	public void SetWorkbookPassword(string value)
	{
		_manager = value;
	}

	public bool? IsHeaderFooterScaleWithDoc()
	{
		return _headerFooterScaleWithDoc;
	}

	public void IsHeaderFooterScaleWithDoc(bool? value)
	{
		_headerFooterScaleWithDoc = value;
	}

	public bool? IsSummaryRight()
	{
		return _summaryRight;
	}

	public void IsSummaryRight(bool? value)
	{
		_summaryRight = value;
	}

	public bool? IsPrintHeadings()
	{
		return _printHeadings;
	}

	public void IsPrintHeadings(bool? value)
	{
		_printHeadings = value;
	}

	public bool? IsPrintGridLines()
	{
		return _printGridLines;
	}

	public void IsPrintGridLines(bool? value)
	{
		_printGridLines = value;
	}

	public bool? IsPageBreakPreview()
	{
		return _pageBreakPreview;
	}

	public void IsPageBreakPreview(bool? value)
	{
		_pageBreakPreview = value;
	}

	public bool? IsSelected()
	{
		return _selected;
	}

	public void IsSelected(bool? value)
	{
		_selected = value;
	}

	public bool? IsTabSelected()
	{
		return _tabSelected;
	}

	public void IsTabSelected(bool? value)
	{
		_tabSelected = value;
	}

	public bool? IsFirstSheet()
	{
		return _firstSheet;
	}

	public void IsFirstSheet(bool? value)
	{
		_firstSheet = value;
	}

	public bool? IsShared()
	{
		return _shared;
	}

	public void IsShared(bool? value)
	{
		_shared = value;
	}

	public bool? IsSync()
	{
		return _sync;
	}

	public void IsSync(bool? value)
	{
		_sync = value;
	}

	public PropertyBag Output
	{
		get
		{
			return _output;
		}
	}
}
