/// <summary>
/// Enumerable wrapper over StreamSource items that also carries a base URI. Enumeration goes
/// straight to the wrapped sequence, so nothing is copied and a lazy sequence is re-evaluated each
/// time.
/// </summary>
internal sealed class ResourceSequence : System.Collections.Generic.IEnumerable<StreamSource> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Collections.Generic.IEnumerable<StreamSource> items;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Uri baseUri;

	/// <summary>
	/// Neither argument is checked; a null sequence fails only when enumeration starts.
	/// </summary>
	internal ResourceSequence(System.Uri fileName, System.Collections.Generic.IEnumerable<StreamSource> xfaPackets) {
		baseUri = fileName;
		items = xfaPackets;
	}

	internal System.Uri GetBaseUri() {
		return baseUri;
	}

	public System.Collections.Generic.IEnumerator<StreamSource> GetEnumerator() {
		return items.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
		return items.GetEnumerator();
	}
}
