/*
 * Exception type derived from DecodeException2 with the usual constructors: the message-only form
 * passes a null inner exception, and the protected form supports serialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable] internal sealed class ScoreException : DecodeException2
{
    public ScoreException()
    {
    }

    protected ScoreException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }


    public ScoreException(string message) : base(message, null)
    {
    }

    public ScoreException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
