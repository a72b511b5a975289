/// <summary>
/// Holds a zeroed 68-entry ushort count array that callers change in place.
/// </summary>
internal sealed class SymbolCountTable
{
	private readonly ushort[] _symbolCounts;

	public SymbolCountTable()
	{
		_symbolCounts = new ushort[68];
	}

	public ushort[] GetSymbolCounts()
	{
		return _symbolCounts;
	}
}
