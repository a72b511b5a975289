/// <summary>
/// Passes the name, offset, length and flags unchanged to ItemBase2 and adds nothing of its own.
/// </summary>
internal sealed class OffsetEntry2 : ItemBase2 {
	public OffsetEntry2(string
		name, uint offset, uint length, uint flags)
		: base(name, offset, length, flags)
	{
	}
}
