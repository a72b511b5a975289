/// <summary>
/// Item that reports whether it holds state, exposes a tag, and can reset its state.
/// </summary>
internal interface IStatefulItem
{
	bool HasState();

	object GetTag();

	void ResetState();
}
