/// <summary>
/// An Exception subclass. Its parameterless constructor takes the message from the resource
/// strings; the other two pass message and inner exception to the base.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[System.Diagnostics.DebuggerNonUserCode]
internal sealed class ParseException : System.Exception
{
	public ParseException() : base(ResourceStrings.ResolveString(1898111513))
	{
	}

	public ParseException(string message) : base(message)
	{
	}

	public ParseException(string message, System.Exception innerException) : base(message, innerException)
	{
	}
};
