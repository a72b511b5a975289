/// <summary>
/// Buffer state record that adds one flag, set at construction and read through IsCompressed, to
/// the six options the base type keeps.
/// </summary>
internal sealed class ByteBlockRecord : BufferStateBase
{
	private readonly bool compressed;

	internal ByteBlockRecord(byte[] data, int length, bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool compressed)
		: base(data, length, option1, option2, option3, option4, option5, option6)
	{
		this.compressed = compressed;
	}

	internal bool IsCompressed()
	{
		return compressed;
	}
}
