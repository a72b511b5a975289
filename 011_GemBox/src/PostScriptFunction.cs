/// <summary>
/// An exception type whose message is taken from the shared string table.
/// </summary>
sealed class PostScriptFunction : CryptoFormatException
{
    public PostScriptFunction() : base(StringTable.bvwc(-1060949382))
    {
    }
}
