/*
 * Reads the workbook part of a spreadsheet package into an ExcelFile. When preservation is on,
 * ReadContent first stores package entries of unrecognised types; ReadWorkbook then sends each
 * child element, by local name, to handlers for protection, views, sheets, defined names, pivot
 * caches, external references or preserved XML. Defined names are remapped through
 * SheetIndexesStartingFromZero, which ReadSheets fills, so they resolve only when the sheets
 * element comes first. The reader also collects sheet part paths and the active tab for
 * ReadSheetNames, and CommitStore hands the SheetModel back to the ExcelFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.PivotTables;

internal sealed partial class WorkbookReader2 : DocumentProcessor
{
	private readonly ExcelFile ExcelFile;

	/// <summary>
	/// Reuses the ExcelFile's existing SheetModel when there is one, so preserved data builds up in
	/// it; otherwise a new model is attached in CommitStore.
	/// </summary>
	private readonly SheetModel Workbook;

	/// <summary>
	/// Set from the last view element that carries the active tab attribute; it is clamped only in
	/// ReadSheetNames.
	/// </summary>
	private int activeSheetIndex;

	/// <summary>
	/// Scratch result for the current pivot cache element; if it is still null after loading, the
	/// cache was not read and its XML is kept instead.
	/// </summary>
	private PivotCache pivotCache;

	/// <summary>
	/// Scratch result for the current external reference element, used the same way pivotCache is.
	/// </summary>
	private string? chartSheetName;

	/// <summary>
	/// Created the first time a defined name holds an external workbook token, then reused for all
	/// later names.
	/// </summary>
	private CellEvaluator externalWorkbookHolder;

	/// <summary>
	/// One entry per created worksheet: the full path of its part, or null when the target is
	/// missing.
	/// </summary>
	private readonly List<string> SheetNames = new List<string>();

	/// <summary>
	/// One entry per sheet element, holding the counter minus one after ProcessSheet, or
	/// int.MaxValue when ProcessSheet returned false; ReadDefinedName uses it to translate
	/// localSheetId.
	/// </summary>
	private readonly List<int> SheetIndexesStartingFromZero = new List<int>();

	private WorkbookReader2(string fileName, PackageLoadContext loadContext, ExcelFile excelFile)
		: base(fileName, loadContext)
	{
		this.ExcelFile = excelFile;
		this.Workbook = excelFile.documentPackageFacade as SheetModel ?? new SheetModel();
	}

	#region Public methods

	/// <summary>
	/// Runs the full read, then clamps the active index into the range of collected sheets. For
	/// example, an active tab of 7 with 3 sheets gives 2, a negative tab gives 0, and with no
	/// sheets the result is -1.
	/// </summary>
	public static string[] ReadSheetNames(string fileName, PackageLoadContext loadContext,
		ExcelFile excelFile, out int activeSheetIndex)
	{
		var reader = new WorkbookReader2(fileName, loadContext, excelFile);
		reader.Read();

		activeSheetIndex = Math.Max(reader.activeSheetIndex, 0);
		if (activeSheetIndex >= reader.SheetNames.Count)
			activeSheetIndex = reader.SheetNames.Count - 1;

		return reader.SheetNames.ToArray();
	}

	/// <summary>
	/// Content types listed in PairTable5 map to Worksheet and those in PairTable6 to Chart; any
	/// other type returns false with sheetType set to Worksheet.
	/// </summary>
	public static bool TryGetSheetType(string contentType, out SheetType sheetType)
	{
		if (ExcludeLists.PairTable5.Any(name => contentType == name.GetExtension()))
		{
			sheetType = SheetType.Worksheet;
		}
		else if (ExcludeLists.PairTable6.Any(name => contentType == name.GetExtension()))
		{
			sheetType = SheetType.Chart;
		}
		else
		{
			sheetType = SheetType.Worksheet;
			return false;
		}

		return true;
	}

	#endregion

	#region DocumentProcessor overrides

	protected override bool SupportsSheets
	{
		get { return true; }
	}

	protected override UniqueItemSet GetStore
	{
		get { return this.Workbook; }
	}

	/// <summary>
	/// Stores each entry whose content type matches none of the listed tables or the single
	/// function entry, so those entries are kept in the SheetModel before any workbook element is
	/// read.
	/// </summary>
	protected override void ReadContent(XElementHandle root)
	{
		if (this.PreserveUnknownParts())
		{
			foreach (ArchiveEntry entry in this.GetEntries())
			{
				bool isKnownPart =
					!ExcludeLists.PairTable5.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable6.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable12.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable13.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable16.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable11.All(name => entry.GetContentType() != name.GetExtension())
					|| !ExcludeLists.PairTable7.All(name => entry.GetContentType() != name.GetExtension())
					|| FunctionDescriptors.FunctionEntry24.GetExtension() == entry.GetContentType();

				if (!isKnownPart)
					this.Workbook.AddUnique(entry);
			}
		}

		this.ReadWorkbook(root);
	}

	protected override void CommitStore()
	{
		if (this.ExcelFile != null)
			this.ExcelFile.documentPackageFacade = this.Workbook;
	}

	#endregion

	#region Workbook

	/// <summary>
	/// Elements are handled in document order. An element that matches no handler reaches
	/// ReadOtherElement only when unknown parts are preserved; otherwise it is skipped.
	/// </summary>
	private void ReadWorkbook(XElementHandle workbook)
	{
		foreach (XElementHandle child in workbook.TakeNodes())
		{
			string localName = child.GetLocalName();

			if (localName == StringTable.GetLabel(-535050634))
				this.ReadFileSharing(child);
			else if (localName == StringTable.GetLabel(-535049846))
				this.ReadWorkbookProperties(child);
			else if (localName == StringTable.GetLabel(-535049797))
				this.ReadWorkbookProtection(child);
			else if (localName == StringTable.GetLabel(-535049820))
				this.ReadBookViews(child);
			else if (localName == StringTable.GetLabel(-535049772))
				this.ReadSheets(child);
			else if (localName == StringTable.GetLabel(-535071306))
				this.ReadDefinedNames(child);
			else if (localName == StringTable.GetLabel(-535049832))
				this.ReadPivotCaches(child);
			else if (localName == StringTable.GetLabel(-535507327))
				this.ReadExternalReferences(child);
			else if (localName == StringTable.GetLabel(-535049791))
				this.ReadCalculationProperties(child);
			else if (this.PreserveUnknownParts())
				this.ReadOtherElement(child);
		}
	}

	/// <summary>
	/// The date-system attribute is applied even when nothing else is preserved, defaulting to
	/// false. When preserving, one other attribute goes to CodeName and the rest are stored in the
	/// model.
	/// </summary>
	private void ReadWorkbookProperties(XElementHandle element)
	{
		this.ExcelFile.Use1904DateSystem = element.GetBool(StringTable.GetLabel(-535084738), false);

		if (!this.PreserveUnknownParts())
			return;

		foreach (KeyValuePair<string, string> attribute in element.Attributes2())
		{
			string key = attribute.Key;
			if (key == StringTable.GetLabel(-535084738))
				continue;

			if (key == StringTable.GetLabel(-535049730))
				this.ExcelFile.CodeName = attribute.Value;
			else
				this.Workbook.AddFirstPair(attribute.Key, attribute.Value);
		}
	}

	/// <summary>
	/// A hex hash attribute takes precedence; for example, "CC1A" parses to 0xCC1A, and more than
	/// four hex digits overflow ushort and throw. Only without it are the hashed value, algorithm,
	/// salt and spin count (default 1) read. Author and the read-only flag are read in both cases.
	/// </summary>
	private void ReadFileSharing(XElementHandle element)
	{
		WriteProtection writeProtection = this.ExcelFile.WriteProtectionSettings;

		var password = element[StringTable.GetLabel(-535049747)];
		if (!string.IsNullOrEmpty(password))
		{
			writeProtection.PasswordHash = ushort.Parse(password, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}
		else
		{
			writeProtection.SetPasswordHashedValue(element[StringTable.GetLabel(-535049961)]);
			writeProtection.SetAlgorithmNameSid(element[StringTable.GetLabel(-535434550)]);
			writeProtection.SetSaltValue(element[StringTable.GetLabel(-535468728)]);
			writeProtection.SetSpinCount(element.GetInt(StringTable.GetLabel(-535468803), 1));
		}

		writeProtection.Author = element[StringTable.GetLabel(-535049925)];
		writeProtection.ReadOnlyRecommended = element.GetBool(StringTable.GetLabel(-535049942), false);
	}

	/// <summary>
	/// Uses the same precedence as ReadFileSharing: a hex hash is parsed into PasswordHash,
	/// otherwise the hashed value, algorithm, salt and spin count are copied. Both protection flags
	/// default to false.
	/// </summary>
	private void ReadWorkbookProtection(XElementHandle element)
	{
		WorkbookProtection protectionSettings = this.ExcelFile.ProtectionSettings;

		var password = element[StringTable.GetLabel(-535049900)];
		if (!string.IsNullOrEmpty(password))
		{
			protectionSettings.PasswordHash = ushort.Parse(password, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}
		else
		{
			protectionSettings.SetPasswordHashedValue(element[StringTable.GetLabel(-535049861)]);
			protectionSettings.SetAlgorithmNameSid(element[StringTable.GetLabel(-535049881)]);
			protectionSettings.SetSaltValue(element[StringTable.GetLabel(-535050097)]);
			protectionSettings.SetSpinCount(element.GetInt(StringTable.GetLabel(-535050057), 1));
		}

		protectionSettings.ProtectStructure = element.GetBool(StringTable.GetLabel(-535050017), false);
		protectionSettings.ProtectWindows = element.GetBool(StringTable.GetLabel(-535050045), false);
	}

	/// <summary>
	/// Only matching view elements are read, and if several set the active tab the last one wins.
	/// int.Parse throws on a value that is not numeric.
	/// </summary>
	private void ReadBookViews(XElementHandle element)
	{
		foreach (XElementHandle workbookView in element.TakeNodes())
		{
			if (workbookView.GetLocalName() != StringTable.GetLabel(-535049995))
				continue;

			var activeTab = workbookView[StringTable.GetLabel(-535050216)];
			if (!string.IsNullOrEmpty(activeTab))
				this.activeSheetIndex = int.Parse(activeTab, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Only the listed names are kept, stored in the model's options under the element's local name
	/// together with its XML text.
	/// </summary>
	private void ReadOtherElement(XElementHandle element)
	{
		string localName = element.GetLocalName();

		bool isPreserved =
			localName == StringTable.GetLabel(-535049791)
			|| localName == StringTable.GetLabel(-535091187)
			|| localName == StringTable.GetLabel(-535049453)
			|| localName == StringTable.GetLabel(-535049465)
			|| localName == StringTable.GetLabel(-535049256)
			|| localName == StringTable.GetLabel(-535514472)
			|| localName == StringTable.GetLabel(-535049270)
			|| localName == StringTable.GetLabel(-535049224)
			|| localName == StringTable.GetLabel(-535049246)
			|| localName == StringTable.GetLabel(-535049429)
			|| localName == StringTable.GetLabel(-535049392)
			|| localName == StringTable.GetLabel(-535507327);

		if (isPreserved)
			this.Workbook.GetOptions2()[element.GetLocalName()] = this.PreserveXml(element.TakeText());
	}

	#endregion

	#region Sheets

	/// <summary>
	/// The counter is shared by all sheet elements, and each element ProcessSheet accepts advances
	/// it by one.
	/// </summary>
	private void ReadSheets(XElementHandle sheets)
	{
		var createdSheetIndex = 0;

		foreach (XElementHandle sheet in sheets.TakeNodes())
		{
			if (sheet.GetLocalName() != StringTable.GetLabel(-535717681))
				continue;

			var isSheetProcessed = this.ProcessSheet(sheet, ref createdSheetIndex);
			// Rejected elements still get a slot so that list positions match the sheet element
			// order used by localSheetId. The int.MaxValue entry makes ReadDefinedName skip names
			// scoped to such a sheet.
			this.SheetIndexesStartingFromZero.Add(isSheetProcessed ? createdSheetIndex - 1 : int.MaxValue);
		}
	}

	/// <summary>
	/// Returns true whenever the element passed the limit check, even if it created nothing. Only a
	/// missing or unresolved relationship id or an unknown part type returns false and leaves the
	/// counter unchanged.
	/// </summary>
	private bool ProcessSheet(XElementHandle sheet, ref int createdSheetIndex)
	{
		var versionOffset = this.ExcelFile.LicenseVersion - this.ExcelFile.LicenseBaseVersion;

		// A worksheet is created when the offset is at most 69, or when it is 150 and either fewer
		// than five sheets have been counted or the product type is 3. Because && short-circuits,
		// GetActiveProductType and its context side effects run only once five sheets have been
		// counted.
		if (versionOffset - 5 == 145 && (createdSheetIndex < 5 || this.GetActiveProductType() == 3) || versionOffset <= 69)
		{
			var sheetName = UnicodeEscaper.UnescapeUnicode(sheet[StringTable.GetLabel(-535606557)]);

			var relationshipId = sheet[StringTable.GetLabel(-535811653)];
			if (string.IsNullOrEmpty(relationshipId))
				return false;

			// A null lookup result means the relationship id did not resolve; the element is then
			// skipped without advancing the counter.
			ArchiveEntry sheetPart = this.GetEntries()[relationshipId];
			if (sheetPart == null)
				return false;

			SheetType sheetType;
			if (!TryGetSheetType(sheetPart.GetContentType(), out sheetType))
				return false;

			// The sheet is added before metadata and visibility are set, and the depth attribute
			// is read only when preserving.
			ExcelWorksheet worksheet = this.ExcelFile.Worksheets.Add(sheetType, sheetName);

			if (this.PreserveUnknownParts())
			{
				var metadata = new CellMetadata();
				metadata.SetDepth(sheet.GetInt(StringTable.GetLabel(-535071459)));
				worksheet.Metadata = metadata;
			}

			var visibility = sheet[StringTable.GetLabel(-535050232)];
			if (!string.IsNullOrEmpty(visibility))
			{
				// Any visibility value other than the two recognised ones leaves the default
				// visibility.
				if (visibility == StringTable.GetLabel(-535713030))
					worksheet.Visibility = SheetVisibility.Hidden;
				else if (visibility == StringTable.GetLabel(-535050236))
					worksheet.Visibility = SheetVisibility.VeryHidden;
			}

			// Records the part's full path, not the display name, so ReadSheetNames returns these
			// paths.
			this.SheetNames.Add(sheetPart.GetTarget()?.FullPath);
		}
		else if (this.GetLoadContext().GetCurrentIndex() == 1)
		{
			SpreadsheetInfo.Count();
		}

		// Reached from both branches, so a sheet skipped by the check above still uses up an
		// index.
		createdSheetIndex++;
		return true;
	}

	/// <summary>
	/// Sets the context index once: from 0 it becomes 3, 2 or 1 according to the ExcelFile's
	/// free-limit action, and ContinueAsTrial also creates a Random. Later calls just return the
	/// stored index.
	/// </summary>
	private int GetActiveProductType()
	{
		if (this.GetLoadContext().GetCurrentIndex() == 0)
		{
			switch (SpreadsheetInfo.GetFreeLimitReachedAction(this.ExcelFile))
			{
				case FreeLimitReachedAction.ContinueAsTrial:
					this.GetLoadContext().SetCurrentIndex(3);
					this.GetLoadContext().SetRandom(new Random());
					break;
				case FreeLimitReachedAction.Stop:
					this.GetLoadContext().SetCurrentIndex(2);
					break;
				case FreeLimitReachedAction.ThrowException:
					this.GetLoadContext().SetCurrentIndex(1);
					break;
			}
		}

		return this.GetLoadContext().GetCurrentIndex();
	}

	#endregion

	#region DefinedNames

	private void ReadDefinedNames(XElementHandle definedNames)
	{
		foreach (XElementHandle definedName in definedNames.TakeNodes())
		{
			if (definedName.GetLocalName() == StringTable.GetLabel(-535071236))
				this.ReadDefinedName(definedName);
		}
	}

	private void ReadDefinedName(XElementHandle definedName)
	{
		// When the attribute is absent the default is -1, which is not remapped.
		var localSheetId = definedName.GetInt(StringTable.GetLabel(-535050187), -1);
		var isHidden = definedName.GetBool(StringTable.GetLabel(-535713030), false);
		var definedNameName = definedName[StringTable.GetLabel(-535606557)];
		var formula = definedName.TakeValue();

		// Ids beyond the sheet elements seen are dropped; for example, with 3 sheet elements a
		// localSheetId of 3 returns here.
		if (localSheetId >= this.SheetIndexesStartingFromZero.Count)
			return;

		if (localSheetId != -1)
			localSheetId = this.SheetIndexesStartingFromZero[localSheetId];

		// Remapped ids of rejected sheets (int.MaxValue) and ids past the worksheet count stop
		// here.
		if (localSheetId >= this.ExcelFile.Worksheets.Count)
			return;

		CellRow parsedFormula;
		try
		{
			// A formula that fails to parse drops the whole name without any error.
			parsedFormula = CellRow.Parse(this.ExcelFile, formula, null, this.GetLoadContext().GetContentTypeMap());
		}
		catch (GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException)
		{
			return;
		}

		// Each external workbook token is parsed again, with a prefix, through the shared holder;
		// when ContainsPictures accepts the result, the token is replaced by a text token built
		// from it.
		for (var i = 0; i < parsedFormula.Size(); i++)
		{
			FormulaReference token = parsedFormula[i];
			if (token.Target != TokenType.ExternalHolder)
				continue;

			if (this.externalWorkbookHolder == null)
			{
				// The holder is anchored on a cell of the first worksheet, so at least one
				// worksheet must exist by this point.
				var holder = new CellEvaluator(this.ExcelFile.Worksheets[0].Cells[StringTable.GetLabel(-535522970)], default(bool?));
				holder.SetDependencyGraph(this.GetLoadContext().GetContentTypeMap());
				this.externalWorkbookHolder = holder;
			}

			var workbookUrl = (string)token.Value;
			Argument externalWorkbook;
			try
			{
				externalWorkbook = this.externalWorkbookHolder.GetOwner().ParseWorkbookText(StringTable.GetLabel(-535704661) + workbookUrl, this.externalWorkbookHolder);
			}
			catch (GemBox.Spreadsheet.CalculationEngine.SpreadsheetParserException)
			{
				externalWorkbook = null;
			}

			if (PackageLoadContext.ContainsPictures(externalWorkbook))
				parsedFormula[i] = FormulaReference.FromText(token.File, externalWorkbook.ToString());
		}

		// index stays -1 when the branch below declines the name, so nothing is added. At offset
		// 150 only names with localSheetId below 5 are added, which includes workbook-scoped -1,
		// unless the context index is 3.
		var index = -1;
		if (this.ExcelFile.LicenseVersion - this.ExcelFile.LicenseBaseVersion + 5 == 155)
		{
			if (localSheetId < 5 || this.GetLoadContext().GetCurrentIndex() == 3)
				index = this.ExcelFile.DefinedNames.AddDefinedName(definedNameName, null, localSheetId);
		}
		else
		{
			index = this.ExcelFile.DefinedNames.AddDefinedName(definedNameName, null, localSheetId);
		}

		// The formula and hidden flag are set only when a name was actually added.
		if (index >= 0)
		{
			DefinedName dn = this.ExcelFile.DefinedNames[index];
			dn.SetFormula(parsedFormula);
			dn.Hidden = isHidden;
		}
	}

	#endregion

	#region PivotCaches

	private void ReadPivotCaches(XElementHandle pivotCaches)
	{
		foreach (XElementHandle child in pivotCaches.TakeNodes())
		{
			if (child.GetLocalName() != StringTable.GetLabel(-535050152))
				continue;

			// Reset before each element, so a null after loading shows this element produced no
			// cache and its raw XML is stored instead.
			this.pivotCache = null;
			var text = child.TakeText();
			XElementHandle.Load(text, this.ReadPivotCache);

			if (this.pivotCache == null)
				this.Workbook.AddName2(this.PreserveXml(text));
		}
	}

	private void ReadPivotCache(XElementHandle element)
	{
		var cacheId = element.GetInt(StringTable.GetLabel(-535068477));

		ArchiveEntry cachePart = this.GetEntries()[element[StringTable.GetLabel(-535811653)]];
		if (cachePart == null)
			return;

		var cachePath = cachePart.GetTarget()?.FullPath;
		if (cachePath == null)
			return;

		// A missing part, a missing path or a failed Create each leave pivotCache null; only a
		// created cache is registered under its cacheId.
		this.pivotCache = PivotCacheReader.Create(cachePath, this.GetLoadContext(), this.ExcelFile);
		if (this.pivotCache != null)
			this.GetLoadContext().GetPivotCaches()[cacheId] = this.pivotCache;
	}

	#endregion

	#region ExternalReferences

	private void ReadExternalReferences(XElementHandle externalReferences)
	{
		// Indexes start at 1 and advance for every matching element, whether it was read or not,
		// so they follow element position.
		var externalReferenceIndex = 1;

		foreach (XElementHandle child in externalReferences.TakeNodes())
		{
			if (child.GetLocalName() != StringTable.GetLabel(-535050167))
				continue;

			this.chartSheetName = null;
			var text = child.TakeText();
			XElementHandle.Load(text, reference => this.ReadExternalReference(reference, externalReferenceIndex));

			if (this.chartSheetName == null)
				this.Workbook.AddLabel(this.PreserveXml(text));

			externalReferenceIndex++;
		}
	}

	private void ReadExternalReference(XElementHandle element, int externalReferenceIndex)
	{
		ArchiveEntry linkPart = this.GetEntries()[element[StringTable.GetLabel(-535811653)]];
		if (linkPart == null)
			return;

		var linkPath = linkPart.GetTarget()?.FullPath;
		if (linkPath == null)
			return;

		// The returned value decides whether ReadExternalReferences keeps the element's raw XML,
		// and it is also added to the context's root paths.
		this.chartSheetName = ExternalLinkReader.Read(linkPath, externalReferenceIndex, this.GetLoadContext(), this.ExcelFile);
		this.GetLoadContext().GetRootPaths().Add(this.chartSheetName);
	}

	#endregion
}
