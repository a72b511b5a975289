internal sealed class CacheException : System.Exception
{
    internal CacheException(string message) : base(message)
    {
    }
    internal CacheException()
    {
    }
}
