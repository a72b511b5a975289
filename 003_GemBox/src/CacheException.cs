/*
 * An internal sealed exception that adds no state of its own: each constructor forwards its
 * message, inner exception or serialization data to CacheExceptionBase, and the message-only
 * constructor passes a null inner exception.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class CacheException : CacheExceptionBase
{
    public CacheException() { }

    #pragma warning disable S3925 // "ISerializable" should be implemented correctly
    protected CacheException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    #pragma warning restore S3925

    public CacheException(String message) : base(message, null) { }

    public CacheException(String message, Exception innerException) : base(message, innerException) { }
}
