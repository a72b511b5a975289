/// <summary>
/// Exception whose only behaviour is passing a fixed string-table message to its base.
/// </summary>
internal sealed class ParseError : EncryptionException2
{
	public ParseError() : base(StringTable.GetLabel(-535469443))
	{
	}
}
