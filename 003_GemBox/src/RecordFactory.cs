#pragma warning disable
using System.IO;

/// <summary>
/// Reads a 16-bit format at the given offset and builds the matching subtable reader, handing each
/// reader the start offset. Any format other than 1, 2 or 3 yields a NeverMatchRule.
/// </summary>
internal static class RecordFactory
{
	public static LookupSubtable ReadRecord(ByteReader file, long offset, LookupFlags flags)
	{
		file.Seek(offset, SeekOrigin.Begin);
		ushort format = file.ReadUInt16();
		LookupSubtable result;
		switch (format)
		{
		case 1:
			result = LookupSubstitution.FromStream(file, offset, flags);
			break;
		case 2:
			result = ContextSubtable.Read(file, offset, flags);
			break;
		case 3:
			result = BoundSheetRecord.chyw(file, offset, flags);
			break;
		default:
			result = new NeverMatchRule();
			break;
		}
		return result;
	}
}
