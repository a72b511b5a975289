/*
 * Seeks reader to offset and reads a format value; 1 parses a ClassSubstitution, anything else
 * yields a RejectingFilter.
 */
using System.IO;

internal static class TableLoader
{
	public static ProcessorBase LoadAt(ByteReader reader, long offset, ParseContext2 context)
	{
		reader.lag(offset, SeekOrigin.Begin);

		ProcessorBase result;

		if (reader.lar() == 1)
			result = ClassSubstitution.Read(reader, offset, context);

		else
			result = new RejectingFilter();

		return result;
	}
}
