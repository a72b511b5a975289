/// <summary>
/// Singleton formatter that passes every object to NumberFormatter.Format with one fixed format
/// label.
/// </summary>
internal sealed class InvariantTextFormatter : IFormatter {
	InvariantTextFormatter() {
	}

	public static InvariantTextFormatter Instance = new InvariantTextFormatter();

	public string Format(object obj)
    {
		return NumberFormatter.Format(obj, StringTable.GetLabel(-535599630), null);
	}
}
