/*
 * Equatable base for records; each subclass builds a FillType2 through CreateRecord.
 */
using GemBox.Spreadsheet;

internal abstract class RecordBase
	: EquatableBase<RecordBase>
{
	public abstract FillType2 CreateRecord();
}
