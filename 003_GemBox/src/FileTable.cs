/*
 * Reads a table from a stream: first a header, then as many items as the header's afpb count, read
 * back to back.
 */
using System.Collections.Generic;
using System.IO;
internal sealed class FileTable
{
	private readonly ccd header;

	private readonly IReadOnlyList<RectL> items;

	private FileTable(ccd a, IReadOnlyList<RectL> b)
	{
		header = a;
		items = b;
	}

	public ccd GetHeader()
	{
		return header;
	}

	public IReadOnlyList<RectL> GetItems()
	{
		return items;
	}

	public static FileTable Read(Stream a)
	{
		ccd tableHeader = ccd.afpe(a);
		List<RectL> list = new List<RectL>();
		// The count is widened through ulong to long, so an unsigned count never turns negative in
		// the comparison.
		for (int i = 0; i < (long)(ulong)tableHeader.afpb(); i++)
		{
			list.Add(RectL.cdhm(a));
		}
		return new FileTable(tableHeader, list);
	}
}
