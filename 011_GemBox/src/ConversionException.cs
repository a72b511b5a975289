/// <summary>
/// Internal exception that carries just a message and no inner exception.
/// </summary>
internal sealed class ConversionException : global::System.Exception {
	
	internal ConversionException(string message) : base(message) { }
	
}
