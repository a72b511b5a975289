/// <summary>
/// Untyped iteration state with a presence check, an object-valued current value and a reset.
/// </summary>
internal interface IIteratorState {
	bool HasValue();
	object Value();
	void Reset();
}
