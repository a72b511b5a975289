/*
 * Serializes the records of one PivotCache as an XML part. Generate builds a writer and calls the
 * base class's Save. The overrides here report that the part is always written, has no parts, and
 * uses the base name pivotCacheDefinition. WriteRecords writes a record count, then one "r"
 * element per record. Inside each record, an item whose owner shares items is written as an index
 * into the owner's shared list, and any other item is written by its value type.
 */
using System.Collections.Generic;
using System.Globalization;
using GemBox.Spreadsheet.PivotTables;

/// <summary>
/// Writes the records of a <see cref="PivotCache"/>.
/// </summary>
internal sealed class PivotCacheXmlWriter : ImagePartWriter
{
	private readonly PivotCache cache;
	/// <summary>
	/// Only the keys are read: an owner listed here has its items written as shared indexes even
	/// when cjtt() is false.
	/// </summary>
	private readonly Dictionary<Book, object> sharedOwners;

	#region Constructors

	private PivotCacheXmlWriter(WorkbookWriter writer, PivotCache cache, Dictionary<Book, object> sharedOwners) : base(writer)
	{
		this.cache = cache;
		this.sharedOwners = sharedOwners;
	}
	#endregion

	#region Methods

	public static string Generate(WorkbookWriter writer, PivotCache cache, Dictionary<Book, object> sharedOwners) => new PivotCacheXmlWriter(writer, cache, sharedOwners).Save();

	protected override bool ShouldWrite() => true;

	protected override UniqueItemSet GetParts() => null;

	protected override string GetBaseName() => "pivotCacheDefinition";

	protected override string __n97ad30ceee43cbb42015c30d() => FunctionDescriptors.FunctionEntry18.bpbc();

	protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
	{
		WriteRecords(writer);
	}

	#region Other

	private void WriteRecords(XmlWriter2 writer)
	{
		writer.bnna(FunctionDescriptors.FunctionEntry18.bpbh());
		writer.bnnh(FunctionDescriptors.FunctionEntry18.bpbg(), FunctionDescriptors.FunctionEntry18.bpbd());

		var records = cache.csyn();
		// The count is written before any record and comes from records.qga().
		writer.bnnf("recordCount", records.qga());

		foreach (ChartContext record in records)
			WriteRecord(writer, record);

		writer.bnnb();
	}

	private void WriteRecord(XmlWriter2 writer, ChartContext record)
	{
		writer.bnna("r");
		var items = record.GetScope();
		for (int index = 0; index < items.GetCount(); index++)
		{
			var item = items[index];
			var owner = item.GetOwner();

			// Check for shared item.
			if ((sharedOwners.ContainsKey(owner) || owner.cjtt()) && owner.cjtx().GetCount() > 0)
			{
				// Reached only when the owner is in sharedOwners or cjtt() is true, and the owner
				// has at least one shared entry. The index written is that of the first entry for
				// which mb.pjg().Equals(candidate, item) holds.
				var sharedIndex = owner.cjtx().FindIndex(candidate => mb.pjg().Equals(candidate, item));
				WriteSharedItemIndex(writer, sharedIndex);
				// Skips the value-type switch so the item is not written a second time by value.
				continue;
			}

			// Write it as it is.
			switch (item.GetContext().__ne8e41a373785c36deeb2fd86())
			{
				// Each case writes through the matching PivotCacheWriter helper; a value type not
				// listed writes nothing for the item.
				case CellValueType2.NoValue: PivotCacheWriter.WriteMissingItem(writer, item); continue;
				case CellValueType2.Boolean: PivotCacheWriter.WriteBooleanItem(writer, item); continue;
				case CellValueType2.DateTime: PivotCacheWriter.WriteDateItem(writer, item); continue;
				case CellValueType2.Numeric: PivotCacheWriter.WriteNumericItem(writer, item); continue;
				case CellValueType2.Character: PivotCacheWriter.WriteStringItem(writer, item); continue;
				case CellValueType2.Error: PivotCacheWriter.WriteErrorItem(writer, item); continue;
			}
		}
		writer.bnnb();
	}

	private static void WriteSharedItemIndex(XmlWriter2 writer, int index)
	{
		writer.bnna(StringTable.GetLabel(-535606028));
		// Formatted with the invariant culture so the digits do not depend on the current culture.
		writer.bnnf(StringTable.GetLabel(-535599790), index.ToString(CultureInfo.InvariantCulture));
		writer.bnnb();
	}
	#endregion
	#endregion
}
