/// <summary>
/// Pairs a source ObjectSource with a target that starts null, with IsPending starting true.
/// </summary>
internal sealed class PairedObjectState {
	public ObjectSource Source;
	public ObjectSource Target;
	public bool IsPending;

	public PairedObjectState(ObjectSource writer) {
		Source = writer;
		Target = null;
		IsPending = true;
	}
}
