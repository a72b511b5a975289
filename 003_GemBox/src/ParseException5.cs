internal sealed class ParseException5 : ExceptionBase3 {
	internal ParseException5(string message) : base(message) {
	}

	/// <summary>
	/// Uses a fixed default message from the string table.
	/// </summary>
	internal ParseException5() : base(StringTable.GetLabel(-535565057)) {
	}
}
