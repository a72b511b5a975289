/// <summary>
/// Marks types that expose a parameterless Reset operation and nothing else.
/// </summary>
internal interface IResettable2
{
	void Reset();
}
