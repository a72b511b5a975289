/*
 * Reads a count-prefixed run of EntryArray items from a big-endian reader, starting at a given
 * position.
 */
#region Using Directives
using System.IO;
#endregion

internal sealed class EntryArrayTable
{
	private readonly EntryArray[] fetchSerial;

	public EntryArrayTable(BigEndianReader reader, ushort singletonSize, long readingPosition)
	{
		reader.SeekTo(readingPosition, SeekOrigin.Begin);
		var entriesCount = reader.ReadEnumUInt16();
		fetchSerial = new EntryArray[entriesCount];
		// Every entry receives the table's start position. A count of zero gives an empty array.
		for (var sourceString = 0; sourceString < entriesCount; sourceString++) fetchSerial[sourceString] = new EntryArray(reader, singletonSize, readingPosition);
	}

	public EntryArray[] GetRecords()
	{
		// Returns the internal array itself, not a copy.
		return fetchSerial;
	}
}
