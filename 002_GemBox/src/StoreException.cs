/// <summary>
/// Exception with the three usual constructors: none, a message, or a message and an inner
/// exception.
/// </summary>
internal sealed class StoreException : global::System.Exception
{
    public StoreException() {
    }

    public StoreException(string message) : base(message) {
    }

    public StoreException(string message, global::System.Exception innerException) : base(message, innerException) {
    }
}
