/*
 * Holds a ushort flags value and the ushort entries read from a stream offset.
 */
#nullable disable

using System.IO;

internal sealed class LengthPrefixedBlock
{
	private ushort m_flags;
	private ushort[] m_entries;

	public LengthPrefixedBlock()
	{
	}

	public ushort GetFlags()
	{
		return m_flags;
	}

	internal void SetFlags(ushort value)
	{
		m_flags = value;
	}

	public ushort[] GetEntries()
	{
		return m_entries;
	}

	internal void SetEntries(ushort[] value)
	{
		m_entries = value;
	}

	public static LengthPrefixedBlock Read(
		BinaryStreamReader reader, long start)
	{
		// Seeks from the start of the stream, so the reader's earlier position does not matter;
		// the layout read is flags, then a count, then that many entries.
		reader.bkpr(start, SeekOrigin.Begin);

		LengthPrefixedBlock result = new LengthPrefixedBlock();
		result.SetFlags(reader.bkqc());
		ushort numOfEntries = reader.bkqc();
		result.SetEntries(reader.bkqe(numOfEntries));

		return result;
	}
}
