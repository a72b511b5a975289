/// <summary>
/// Holds two separate lists of byte arrays. Each list is created once and returned directly, so
/// callers add to and read the same instances.
/// </summary>
internal sealed class RawDataCollections {
	private readonly System.Collections.Generic.IList<byte[]> primaryBlobs = new System.Collections.Generic.List<byte[]>();
	private readonly System.Collections.Generic.IList<byte[]> secondaryBlobs = new System.Collections.Generic.List<byte[]>();
	public System.Collections.Generic.IList<byte[]> GetPrimaryBlobs() {
		return primaryBlobs;
	}

	public System.Collections.Generic.IList<byte[]> GetSecondaryBlobs() {
		return secondaryBlobs;
	}
}
