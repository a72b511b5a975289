/// <summary>
/// Sealed exception visible only inside its assembly; every constructor chains to the two-argument
/// one, which hands the message and inner exception to System.Exception.
/// </summary>
internal sealed class InternalOperationException : System.Exception
{
	public InternalOperationException()
		: this(null, null)
	{
	}

	public InternalOperationException(string message)
		: this(message, null)
	{
	}

	public InternalOperationException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}
}
