/*
 * Pairs a bfa.bfb mode with a NamedObject buffer. Create forwards both arguments to the
 * constructor, SetMode replaces the mode at any time, and GetBuffer returns the buffer field as it
 * stands.
 */
using System;

internal sealed partial class StreamWrapper3 : bfa
{
[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
protected bfa.bfb mode;

[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
protected NamedObject Buffer;

public static StreamWrapper3 Create(System.IO.Stream stream, bfa.bfb entry)
	{
		return new StreamWrapper3(stream, entry);
	}

	public bfa.bfb GetMode()
	{
		return mode;
	}

	public void SetMode(bfa.bfb entry)
	{
		mode = entry;
	}

	public NamedObject GetBuffer()
	{
		return Buffer;
	}
}
