internal sealed partial class IndexCounter : cfy<IndexCounter> {
	public IndexCounter() : this(0) {
	}

	/// <summary>
	/// Both constructors end here, so atip always receives the starting value.
	/// </summary>
	public IndexCounter(uint value) {
		atip(value);
	}
}
