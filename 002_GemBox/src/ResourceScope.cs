/// <summary>
/// Pairs a settable parent PageResources with an entry list that is created once and returned
/// directly for callers to fill.
/// </summary>
internal sealed class ResourceScope {
	private PageResources parent;
	private readonly System.Collections.Generic.List<ResourceEntry> entries = new System.Collections.Generic.List<ResourceEntry>();
	public PageResources GetParent() {
		return parent;
	}

	public void SetParent(PageResources value) {
		parent = value;
	}

	public System.Collections.Generic.List<ResourceEntry> GetEntries() {
		return entries;
	}
}
