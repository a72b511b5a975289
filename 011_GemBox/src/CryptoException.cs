/// <summary>
/// Sealed internal exception type whose constructors only pass the message, and optionally an inner
/// exception, to DataException.
/// </summary>
internal sealed class CryptoException : DataException
{
    public CryptoException(string message) : base(message)
    {
    }

    public CryptoException(string message, System.Exception innerException) : base(message, innerException)
    {
    }
}
