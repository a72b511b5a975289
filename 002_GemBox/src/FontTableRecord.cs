/// <summary>
/// Tagged record that reads FirstWord at offset o and SecondWord at o + 4 through alaa; the base
/// receives the range o to o + 8.
/// </summary>
internal sealed class FontTableRecord : TaggedRecord
{
	public int FirstWord;

	public int SecondWord;

	public int ThirdWord;

	protected internal FontTableRecord(int tag, byte[] data, int o, int length) : base(tag, data, o, o + 8)
	{
		this.FirstWord = BinaryRecordBase.alaa(data, o);
		this.SecondWord = BinaryRecordBase.alaa(data, o + 4);
	}
}
