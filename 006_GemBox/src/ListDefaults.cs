/// <summary>
/// A concrete ListBase that adds only a public parameterless constructor.
/// </summary>
internal sealed class ListDefaults : ListBase {
	public ListDefaults() {
	}
}
