internal sealed partial class ListContext : cfy<ListContext> {
	public ListContext() {
		// Both fields get fixed starting values here instead of their type defaults.
		avxv = 65535;
		avxx = euw<byte>.axvr;
	}
}
