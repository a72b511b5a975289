/*
 * Binary record with id 536 holding a format version, a list of cell range bounds and a trailing
 * blob. The reading constructor and ProcessRecord use the same field order: a 16-bit version, a
 * 32-bit item count, each item, then the footer. A change to one of them must be mirrored in the
 * other.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class RecordWithItems : RecordBase4
{
	private ushort formatVersion;

	private BlobRecord footer;

	private IList<CellRangeBounds> items = new List<CellRangeBounds>();

	public RecordWithItems()
	{
	}

	public RecordWithItems(BinaryRecordReader data)
	{
		SetFormatVersion(data.GetUInt16());

		var itemsCount = data.GetInt32();

		for (int i = 0; i < itemsCount; i++)
			GetItems().Add(new CellRangeBounds(data));

		SetFooter(new BlobRecord(data));
	}

	public override int GetRecordId() => 536;

	public ushort GetFormatVersion() => formatVersion;

	public void SetFormatVersion(ushort value) => formatVersion = value;

	public IList<CellRangeBounds> GetItems() => items;

	public void SetItems(IList<CellRangeBounds> value) => items = value;

	public BlobRecord GetFooter() => footer;

	public void SetFooter(BlobRecord value) => footer = value;

	[SuppressMessage("ReSharper", "ParameterHidesMember")]
	protected override void ProcessRecord(BinaryBitWriter dataWriter)
	{
		dataWriter.Write(GetFormatVersion());
		dataWriter.Write(GetItems().Count);

		foreach (CellRangeBounds item in GetItems())
			item.WriteTo(dataWriter);

		// The parameterless constructor leaves the footer unset, so SetFooter must be called
		// before a record built that way is written.
		GetFooter().WriteTo(dataWriter);
	}
}
