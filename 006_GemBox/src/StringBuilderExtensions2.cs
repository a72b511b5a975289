internal static class StringBuilderExtensions2 {

	// Methods.
	public static string ToStringAndClear(this System.Text.StringBuilder builder) {
		string text = builder.ToString();
		builder.Length = 0;
		return text;
	}
	/// <summary>
	/// Reverses length chars in place from startIndex; with an odd length the middle char stays
	/// put, e.g. length 5 swaps 2 pairs.
	/// </summary>
	public static void Reverse(this System.Text.StringBuilder builder, int startIndex, int length) {
		int i = 0;
		int count = length / 2;
		int lastCharIndex = startIndex + length - 1;
		for (; i < count; i++) {
			int index = startIndex + i;
			int rotatedIndex = lastCharIndex - i;

			char swapCharTemp = builder[index];
			builder[index] = builder[rotatedIndex];
			builder[rotatedIndex] = swapCharTemp;
		}
	}

	// Reads the code point at the specified index, which may be represented by a surrogate pair.
	public static int ReadCodePoint(this System.Text.StringBuilder builder, int index) {
		return ReadCodePoint(builder, ref index);
	}

	// Reads the code point at the specified index; for a surrogate pair the index is moved to the low surrogate.
	public static int ReadCodePoint(this System.Text.StringBuilder builder, ref int index) {
		char c = builder[index];

		// A lone high surrogate or one at the end of the buffer is returned as a single char
		// value.
		if (char.IsHighSurrogate(c) && (index + 1) < builder.Length && char.IsLowSurrogate(builder[index + 1])) {
			// The pre-increment leaves the index on the low surrogate, so the caller's next step
			// passes the pair.
			return char.ConvertToUtf32(c, builder[++index]);
		}
		else {
			return c;
		}
	}
}
