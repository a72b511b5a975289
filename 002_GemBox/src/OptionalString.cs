/// <summary>
/// Create returns the shared Empty instance, which holds null, for null or empty text, and wraps
/// anything else.
/// </summary>
internal sealed class OptionalString {
	public static readonly OptionalString Empty = new OptionalString(null);

	private readonly string value;

	private OptionalString(string text) {
		value = text;
	}

	public static OptionalString Create(string text) {
		if (!string.IsNullOrEmpty(text)) {
			return new OptionalString(text);
		}
		return Empty;
	}

	public string GetValue() {
		return value;
	}
}
