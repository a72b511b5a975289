/// <summary>
/// CryptoFormatException raised with one fixed message from StringTable.
/// </summary>
internal sealed class DefaultNamedRecord : CryptoFormatException
{
	public DefaultNamedRecord() : base(StringTable.GetString(-1060949108)) { }
}
