/// <summary>
/// Serves as a base class for content containers.
/// </summary>
internal interface ContainerElement {

	/// <summary>
	/// Returns the list adapter; the box layout comes from GetSecondary instead.
	/// </summary>
	ElementListAdapter GetPrimary();

	BoxLayout GetSecondary();
}
