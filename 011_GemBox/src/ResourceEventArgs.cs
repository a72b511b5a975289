/// <summary>
/// Event data for a stream segment, holding a name, the stream, a long start value, two int sizes,
/// a separator char and a string of allowed characters, plus a separator a handler may choose. The
/// constructor turns the segment index into the separator char through ByteClassifier.avzk, and
/// GetKey formats defaultBinaryByte each time it is called. A handler calls SelectSeparator with a
/// character from GetAllowedChars and can test HasSelectedSeparator before reading
/// GetSelectedSeparator. ToDescriptor copies the fixed values into a chp and leaves out the chosen
/// separator.
/// </summary>
internal sealed class ResourceEventArgs : System.EventArgs
{
	internal ResourceEventArgs(string name, System.IO.Stream mainStream, long lastStreamStartIndex, int lastStreamLength, int lastStreamDataLength, int lastStreamOriginalSegmentIndex, string binaryString, int defaultBinaryByte)
	{
		this.defaultBinaryByte = defaultBinaryByte;
		this.name = name;
		this.mainStream = mainStream;
		this.lastStreamStartIndex = lastStreamStartIndex;
		this.lastStreamLength = lastStreamLength;
		this.lastStreamDataLength = lastStreamDataLength;
		this.binaryByte = ByteClassifier.avzk(lastStreamOriginalSegmentIndex);
		this.binaryString = binaryString;
	}

	public string GetName()
	{
		return this.name;
	}

	public string GetKey()
	{
		return MessageFormatter2.nyk(this.defaultBinaryByte, false);
	}

	public System.IO.Stream GetData()
	{
		return this.mainStream;
	}

	public long GetLength()
	{
		// Returns the value passed in as lastStreamStartIndex.
		return this.lastStreamStartIndex;
	}

	public int GetWidth()
	{
		return this.lastStreamLength;
	}

	public int GetHeight()
	{
		return this.lastStreamDataLength;
	}

	public char GetSeparator()
	{
		return this.binaryByte;
	}

	public string GetAllowedChars()
	{
		return this.binaryString;
	}

	public char GetSelectedSeparator()
	{
		// Reads Value directly, so it throws InvalidOperationException when nothing has been
		// selected; call HasSelectedSeparator first.
		return ByteClassifier.avzk(this.binaryByteTrigger.Value);
	}

	public void SelectSeparator(char binaryByteTrigger)
	{
		// The character must occur in the allowed string, matched by exact char; otherwise
		// ArgumentException is thrown and any earlier choice stays.
		if (this.GetAllowedChars().IndexOf(binaryByteTrigger) < 0)
		{
			throw new System.ArgumentException(StringTable.bvwc(-1061119275), StringTable.bvwc(-1061119387));
		}
		else
		{
			// Stored as its int code and turned back into a char through ByteClassifier.avzk when
			// read.
			this.binaryByteTrigger = (int)binaryByteTrigger;
		}
	}

	public bool HasSelectedSeparator()
	{
		return this.binaryByteTrigger.HasValue;
	}

	internal chp ToDescriptor()
	{
		return new chp(this.GetName(), this.GetKey(), this.GetData(), this.GetLength(), this.GetWidth(), this.GetHeight(), this.GetSeparator(), this.GetAllowedChars());
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int defaultBinaryByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal int? binaryByteTrigger;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.IO.Stream mainStream;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly long lastStreamStartIndex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int lastStreamLength;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int lastStreamDataLength;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly char binaryByte;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string binaryString;
}
