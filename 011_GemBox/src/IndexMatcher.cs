/// <summary>
/// Offers three overridable ways to map a byte code to an index: the constant 1, the code's first
/// byte, or -1 with a false result.
/// </summary>
internal class IndexMatcher {
	public static readonly IndexMatcher Default = new IndexMatcher();

	public virtual bool TryGetIndexOne(ByteSegment code, out int index) {
		index = 1;
		return true;
	}

	public virtual bool TryGetIndexFromFirstByte(ByteSegment code, out int index) {
		index = code[0];
		return true;
	}

	public virtual bool TryGetNoIndex(ByteSegment code, out int index) {
		index = -1;
		return false;
	}
}
