/*
 * Turns a reference target into a file name for the streaming sheet reader.
 */
using System.Globalization;

internal sealed class SharedStringResolver : ReferenceParser
{
	private readonly StreamingSheetReader reader;

	internal SharedStringResolver(StreamingSheetReader reader)
	{
		this.reader = reader;
	}

	protected override string NormalizeFileName(string target)
	{
		// Text that parses as an invariant integer is treated as an index into the workbook's
		// extern sheet entries; any other text is returned unchanged.
		if (int.TryParse(target, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			ExternSheetEntry entry = reader.GetWorkbook().bpot().ayym()[result];
			RecordBase4 record = reader.GetWorkbook().bpos()[(int)entry.awfj()].afsw();
			// aoz and eur records map to the reader's first root path, ContentRecord entries to
			// their mapped name, and other records leave the target unchanged.
			if (!(record is aoz) && !(record is eur))
			{
				if (record is ContentRecord contentRecord)
				{
					return reader.GetWorkbook().bpow()[contentRecord];
				}
				return target;
			}
			return reader.GetRootPaths()[0];
		}
		return target;
	}
}
