internal sealed partial class NamedLabel : ErrorFormatterBase {
	/// <summary>
	/// Stores name in bqhx as given; null is not rejected.
	/// </summary>
	public NamedLabel(string name) {
		bqhx = name;
	}
}
