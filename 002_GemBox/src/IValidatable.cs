/// <summary>
/// Provides an interface for visuals.
/// </summary>
internal interface IValidatable {

	/// <summary>
	/// Takes no arguments; the interface declares nothing else to implement.
	/// </summary>
	bool IsFlagged();
}
