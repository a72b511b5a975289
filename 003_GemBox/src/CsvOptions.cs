/// <summary>
/// CSV buffer settings: a newline character that defaults to '\n' and a maximum length that
/// defaults to 256, both changeable through the setters.
/// </summary>
internal sealed class CsvOptions : BufferStateBase
{
	private char newLineChar = '\n';
	private int maxLength = 256;

	internal CsvOptions() : base(CharClass.Csv, 7, true, true, false, true, false, false)
	{
	}

	internal char GetNewLineChar()
	{
		return newLineChar;
	}

	internal void SetNewLineChar(char value)
	{
		newLineChar = value;
	}

	internal int GetMaxLength()
	{
		return maxLength;
	}

	internal void SetMaxLength(int value)
	{
		maxLength = value;
	}
}
