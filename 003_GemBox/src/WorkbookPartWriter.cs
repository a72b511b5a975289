/*
 * Builds the workbook part as an ordered list of records, where list order is output order. Each
 * group reuses records stored in _workbookData under string-table keys and fills defaults when a
 * group is missing, while live file settings (active sheet, 1904 dates, calculation options) are
 * written over stored values. Generate(list) adds these records, then registers relationships; the
 * static Generate creates the writer and returns the result of the inherited cmgy.
 * CollectDefinedNames is a separate static step whose result is passed in as definedNames, and it
 * also stores the list on the session workbook.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class WorkbookPartWriter : PartWriterBase {

	private readonly GemBox.Spreadsheet.ExcelFile _file;
	private readonly string[] _relativePaths;
	private readonly System.Collections.Generic.IList<ChartFlagsRecord> _definedNames;
	private readonly ResultBuilder _workbookData;

	private WorkbookPartWriter(WorkbookWriter contentTypes, GemBox.Spreadsheet.ExcelFile file, string[] relativePaths, System.Collections.Generic.IList<ChartFlagsRecord> definedNames) : base(contentTypes) {
		_file = file;
		_relativePaths = relativePaths;
		_definedNames = definedNames;
		// Uses the file's stored ResultBuilder when deqx holds one, otherwise a new one, so the
		// writer always has one.
		_workbookData = file.deqx as ResultBuilder ?? new ResultBuilder();
	}

	public static string Generate(WorkbookWriter contentTypes, GemBox.Spreadsheet.ExcelFile file, string[] relativePaths, System.Collections.Generic.IList<ChartFlagsRecord> definedNames) {
		return new WorkbookPartWriter(contentTypes, file, relativePaths, definedNames).cmgy();
	}

	protected override bool AllowsEmptyContent() {
		return true;
	}

	protected override UniqueItemSet GetWorkbookData() {
		return _workbookData;
	}

	protected override string GetContentType() {
		return ContentTypeNames2.cavg.bzky();
	}

	protected override string __n97ad30ceee43cbb42015c30d() {
		return ContentTypeNames2.cavg.bzks();
	}

	protected override void Generate(System.Collections.Generic.IList<RecordBase4> list) {

		// Items come first; then one relationship is added only when cutq has entries, one always,
		// and one only if none yet exists for that extension.
		AddWorkbookItems(list);

		if (cmgu().cutq().Count > 0)
			cmgw().azqa(null, ContentTypeNames2.cavk.bzkt(), FieldNameResolver.bpfv(cmgs(), ContentTypeNames2.cavk.bzky()), false);

		cmgw().azqa(null, ContentTypeNames2.cavl.bzkt(), FieldNameResolver.bpfv(cmgs(), ContentTypeNames2.cavl.bzky()), false);

		if (cmgw().azqc(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.GetExtension()) == null)
			cmgw().azqa(null, dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.GetExtension(), FieldNameResolver.bpfv(cmgs(), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyll.GetNamedFileName(StringTable.GetLabel(-535805238))), false);
	}

	private void AddWorkbookItems(System.Collections.Generic.IList<RecordBase4> list) {

		// Starts with FormatTag and ends with enz; every group in between keeps its place relative
		// to the others.
		list.Add(new FormatTag());

		AddFileVersion(list);

		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535155865)]);

		AddWorkbookProperties(list);
		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535156003)]);
		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535156019)]);
		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535156087)]);

		AddBookViews(list);
		AddSheets(list);
		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535156034)]);
		AddExternalReferences(list);
		// Defined names come from CollectDefinedNames and are cast to the list's record type.
		CollectionExtensions.AddAll(list, System.Linq.Enumerable.Cast<RecordBase4>(_definedNames));
		AddCalculationProperties(list);
		CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535156052)]);

		list.Add(new enz());
	}

	private void AddBookViews(System.Collections.Generic.IList<RecordBase4> list) {

		var existingItems = _workbookData.bnvw()[StringTable.GetLabel(-535155999)];

		// With a stored SheetSettingsRecord only its tab value is refreshed from the active sheet
		// and all stored items are reused; otherwise a new record with default settings is added
		// between DefaultRecordPart and BlankRecord.
		SheetSettingsRecord? bookViews = System.Linq.Enumerable.FirstOrDefault(existingItems, item => item is SheetSettingsRecord) as SheetSettingsRecord;

		if (bookViews != null) {
			bookViews.SetTabRatio((uint)_file.Worksheets.ActiveWorksheet.Index);
		}
		else {

			bookViews = new SheetSettingsRecord();

			bookViews.SetTabRatio((uint)_file.Worksheets.ActiveWorksheet.Index);
			bookViews.SetXOffset(600);
			bookViews.SetShowHeaders(true);
			bookViews.SetShowFormulas(true);
			bookViews.SetShowGridlines(true);
			bookViews.SetProtectedView(true);

			list.Add(new DefaultRecordPart());
			list.Add(bookViews);
			list.Add(new BlankRecord());

			return;
		}

		CollectionExtensions.AddAll(list, existingItems);
	}

	private void AddFileVersion(System.Collections.Generic.IList<RecordBase4> list) {

		// Stored file-version records are reused as they are; otherwise a new geh is filled from
		// string-table labels.
		if (_workbookData.bnvw()[StringTable.GetLabel(-535155854)].Count > 0) {
			CollectionExtensions.AddAll(list, _workbookData.bnvw()[StringTable.GetLabel(-535155854)]);
		}
		else {
			var fileVersion = new geh();
			fileVersion.bgag(StringTable.GetLabel(-535805238));
			fileVersion.bgai(StringTable.GetLabel(-535504717));
			fileVersion.bgak(StringTable.GetLabel(-535504717));
			fileVersion.bgam(StringTable.GetLabel(-535156132));
			list.Add(fileVersion);
		}
	}

	private void AddWorkbookProperties(System.Collections.Generic.IList<RecordBase4> list) {
		// The first stored record under this key is cast to AttributeRecord, which throws if it is
		// another type; a new one is made when none is stored. Its flag always follows
		// Use1904DateSystem.
		var partHeader = (AttributeRecord)System.Linq.Enumerable.FirstOrDefault(_workbookData.bnvw()[StringTable.GetLabel(-535155983)]) ?? new AttributeRecord();
		partHeader.SetFlag(_file.Use1904DateSystem);
		list.Add(partHeader);
	}

	private void AddSheets(System.Collections.Generic.IList<RecordBase4> list) {

		list.Add(new BinaryOperator());

		// Ids are worked out for every sheet even when fewer are written.
		int[] sheetIds = GetSheetIds(_file.Worksheets);

		int sheetCount = _file.Worksheets.Count;

		// Unless ctpc holds and criw equals criu × 47 + criv × 59, more than five sheets are cut
		// to five whenever cuuj returns false.
		if (!GemBox.Spreadsheet.SpreadsheetInfo.ctpc || _file.criw != _file.criu * 47 + _file.criv * 59) {

			if (sheetCount > 5 && !cmgu().cuuj())
				sheetCount = System.Math.Min(5, sheetCount);
		}

		for (int i = 0; i < sheetCount; i++) {

			var sheet = _file.Worksheets[i];

			string worksheetReferenceId = _relativePaths[sheet.Index];

			// Chart sheets use FunctionEntry06 and all others FunctionEntry05 for their
			// relationship.
			var worksheetType = sheet.Type == GemBox.Spreadsheet.SheetType.Chart ? FunctionDescriptors.FunctionEntry06 : FunctionDescriptors.FunctionEntry05;
			var worksheetRelationship = cmgw().azqa(null, worksheetType.GetExtension(), FieldNameResolver.bpfv(cmgs(), worksheetReferenceId), false);

			var partHeader = new RangeLabelRecord();
			partHeader.SetEndLabel(sheet.Name);
			partHeader.SetStartLabel(worksheetRelationship.bsxz());

			partHeader.SetEndRow(sheetIds[i]);

			// Hidden gives 1, very hidden gives 2, and a visible sheet leaves the default.
			if (sheet.Visibility == GemBox.Spreadsheet.SheetVisibility.Hidden)
				partHeader.SetStartRow(1);
			else if (sheet.Visibility == GemBox.Spreadsheet.SheetVisibility.VeryHidden)
				partHeader.SetStartRow(2);

			list.Add(partHeader);
		}

		list.Add(new hpu());
	}

	/// <summary>
	/// Keeps each sheet's stored id when no earlier sheet took it; duplicates and sheets without
	/// one get ids counting up from the largest kept. E.g. stored 3, 3, none gives [3, -1, -1] and
	/// then [3, 4, 5].
	/// </summary>
	private static int[] GetSheetIds(GemBox.Spreadsheet.ExcelWorksheetCollection worksheets) {

		int[] newSheetIds = new int[worksheets.Count];

		int i;
		for (i = 0; i < newSheetIds.Length; i++)
			newSheetIds[i] = -1;

		int maxId = 0;
		var addedIdSet = new System.Collections.Generic.Dictionary<int, object>();

		for (i = 0; i < newSheetIds.Length; i++) {

			var sheet = worksheets[i];

			if (sheet.csbb is CellMetadata existingSheet) {

				int sheetId = existingSheet.GetDepth();

				if (!addedIdSet.ContainsKey(sheetId)) {

					newSheetIds[i] = sheetId;
					addedIdSet.Add(sheetId, null);

					if (sheetId > maxId)
						maxId = sheetId;
				}
			}
		}

		for (int j = 0; j < newSheetIds.Length; j++) {
			if (newSheetIds[j] == -1)
				newSheetIds[j] = ++maxId;
		}

		return newSheetIds;
	}

	public static System.Collections.Generic.IList<ChartFlagsRecord> CollectDefinedNames(GemBox.Spreadsheet.ExcelFile file, WorkbookSession document) {

		var definedNames = new List<ChartFlagsRecord>((file.deqx as ResultBuilder ?? new ResultBuilder()).bnwc());

		// Key is name plus sheet index as uint; a global name's -1 becomes uint.MaxValue, which
		// matches how ApplyDefinedName stores it. ToDictionary throws if two stored names share a
		// key.
		var definedNameDictionary = definedNames.ToDictionary(i => new System.Tuple<string, uint>(i.GetTitle(), i.GetIdentifier()), j => j);

		foreach (var item in file.DefinedNames) {

			// A matched stored name is updated in place; an unmatched one is added only when no
			// DefinedNameReference among cqgw() is marked and its formula parsed.
			if (definedNameDictionary.TryGetValue(new System.Tuple<string, uint>(item.Name, (uint)(item.LocalSheetIndex == -1 ? -1 : item.LocalSheetIndex)), out var definedName))
				ApplyDefinedName(definedName, item, document, true);
			else if (System.Linq.Enumerable.All(item.cqgw(), i => !(i is DefinedNameReference && i.IsMarked()))) {
				var newDefinedName = new ChartFlagsRecord();
				ApplyDefinedName(newDefinedName, item, document, false);
				if (newDefinedName.GetProperties() != null)
					definedNames.Add(newDefinedName);
			}
		}

		// The final list is stored on the session workbook as well as returned.
		document.GetWorkbook().SetNameRecords(definedNames);

		return definedNames;
	}

	private static void ApplyDefinedName(ChartFlagsRecord target, GemBox.Spreadsheet.DefinedName source, WorkbookSession document, bool keepHiddenName) {

		target.SetTitle(source.Name);
		target.SetIdentifier((uint)(source.LocalSheetIndex == -1 ? -1 : source.LocalSheetIndex));

		// Locked when the name is hidden or equals one fixed label.
		target.SetLocked(source.Hidden || source.Name == StringTable.GetLabel(-535099695));

		// On a parse error the method returns and leaves Properties unchanged; for a new record
		// that stays null, so CollectDefinedNames does not add it.
		try {
			target.SetProperties(FormulaCodec.ParseFormula(source.Value, (SheetNameResolver)document.GetWorkbook(), ReferenceKind.NamedRange, -1));
		}
		catch {
			return;
		}

		// A null parse result is replaced by parsing a fixed fallback formula.
		if (target.GetProperties() == null)
			target.SetProperties(FormulaCodec.ParseFormula(StringTable.GetLabel(-535156137), (SheetNameResolver)document.GetWorkbook(), ReferenceKind.NamedRange, -1));
	}

	private void AddExternalReferences(System.Collections.Generic.IList<RecordBase4> list) {

		var document = (WorkbookSession)cmgu();

		var workbook = document.GetWorkbook();
		var externalReferences = workbook.GetExternalRefs();

		// With no external references nothing is added, not even the enclosing records.
		if (externalReferences.Count == 0)
			return;

		list.Add(new keb());

		// Each reference adds its afsw record followed by its afsx items; the name table and
		// DefaultRecord close the group.
		foreach (var item in externalReferences) {
			list.Add(item.afsw());
			CollectionExtensions.AddAll(list, System.Linq.Enumerable.Cast<RecordBase4>(item.afsx()));
		}

		list.Add(workbook.GetNameTable());

		list.Add(new DefaultRecord());
	}

	private void AddCalculationProperties(System.Collections.Generic.IList<RecordBase4> list) {

		FormatOptionsRecord calculationProperties;
		// The first stored calculation record is reused; otherwise a new one gets default values.
		if (_workbookData.bnvw()[StringTable.GetLabel(-535156182)].Count > 0) {
			calculationProperties = (FormatOptionsRecord)(object)System.Linq.Enumerable.First(_workbookData.bnvw()[StringTable.GetLabel(-535156182)]);
		}
		else {
			calculationProperties = new FormatOptionsRecord();
			calculationProperties.SetLeftMargin(162913);
			calculationProperties.SetItalic(true);
		}

		// These four settings always overwrite the stored record from the file's calculation
		// options.
		calculationProperties.SetUnderline(_file.CalculationOptions.EnableIterativeCalculation);
		calculationProperties.SetStrikeout(!_file.CalculationOptions.PrecisionAsDisplayed);
		calculationProperties.SetRightMargin((uint)_file.CalculationOptions.MaximumIterations);
		calculationProperties.SetScale(_file.CalculationOptions.MaximumChange);

		uint calcMode;
		// Manual maps to 0, Automatic to 1, AutomaticNoTable to 2, and any other value falls back
		// to 1.
		switch (_file.CalculationOptions.CalculationMode) {
			case GemBox.Spreadsheet.CalculationEngine.CalculationMode.Manual:
				calcMode = 0u;
				break;
			case GemBox.Spreadsheet.CalculationEngine.CalculationMode.Automatic:
				calcMode = 1u;
				break;
			case GemBox.Spreadsheet.CalculationEngine.CalculationMode.AutomaticNoTable:
				calcMode = 2u;
				break;
			default:
				calcMode = 1u;
				break;
		}

		calculationProperties.SetTopMargin(calcMode);

		list.Add(calculationProperties);
	}
}
