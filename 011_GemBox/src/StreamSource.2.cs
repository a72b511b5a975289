/*
 * Reads characters one at a time from a stream through a StreamReader and keeps the current
 * character and its index in the base cursor, where a value below zero marks the end. The
 * constructor reads the first character at once and rejects an empty stream. Disposing closes the
 * reader unless leaveOpen is set, then clears it so a second Dispose returns early.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class StreamSource : CursorBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private StreamReader reader;

	public StreamSource(Stream stream, Encoding encoding, bool leaveOpen = false)
	{
		Guard2.CheckNotNull(stream, StringTable.Get(-1060920910));

		reader = new StreamReader(stream, encoding);
		this.leaveOpen = leaveOpen;

		SetCurrentChar(reader.Read());
		if (GetCurrentChar() < 0)
			throw new ArgumentException(StringTable.Get(-1060920954), StringTable.Get(-1060920860));
	}

	protected override void Dispose(bool disposing)
	{
		if (reader == null)
			return;

		if (!leaveOpen & disposing)
			reader.Dispose();

		reader = null!;
	}

	protected override bool MoveNext()
	{
		// Once the end has been reached, the method returns false without reading again or moving
		// the index.
		if (GetCurrentChar() >= 0)
		{
			var charIndex = GetCurrentIndex();
			SetCurrentIndex(charIndex + 1);

			SetCurrentChar(reader.Read());

			return GetCurrentChar() >= 0;
		}
		else
			return false;
	}
}
