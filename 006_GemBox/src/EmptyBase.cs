/// <summary>
/// A concrete cfy subclass that adds nothing but a public parameterless constructor.
/// </summary>
internal sealed class EmptyBase : cfy<EmptyBase> {
	public EmptyBase() {
	}
}
