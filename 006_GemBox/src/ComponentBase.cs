/// <summary>
/// Abstract base for components that act through Execute; only derived types in this assembly can
/// construct it.
/// </summary>
internal abstract class ComponentBase : CidSystemInfoBase {
	#region Constructors
	private protected ComponentBase() {
	}
	#endregion

	#region Internal Methods
	internal abstract void Execute();
	#endregion
}
