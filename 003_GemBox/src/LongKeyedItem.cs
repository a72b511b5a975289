/// <summary>
/// Decode error carrying the position and the problem found there.
/// </summary>
[global::System.Serializable]
internal sealed class LongKeyedItem : DecodeException {

	/// <summary>
	/// Initializes a new instance of the <see cref="LongKeyedItem" /> class.
	/// </summary>
	/// <param name="position">The position of the error.</param>
	/// <param name="problem">The problem that occurred at the position.</param>
	public LongKeyedItem(long position, object problem)
		: base(position, problem) {
	}
}
