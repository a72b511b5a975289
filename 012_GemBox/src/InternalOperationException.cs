internal sealed class InternalOperationException : System.Exception
{
	/// <summary>
	/// A null message makes Message fall back to the runtime's default text.
	/// </summary>
	public InternalOperationException()
		: this((string)null, (System.Exception)null)
	{
	}

	public InternalOperationException(string message)
		: this(message, (System.Exception)null)
	{
	}

	public InternalOperationException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}
}
