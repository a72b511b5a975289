/// <summary>
/// An unsealed akx subclass that adds only a public parameterless constructor.
/// </summary>
internal class ListHost : akx {
	public ListHost() {
	}
}
