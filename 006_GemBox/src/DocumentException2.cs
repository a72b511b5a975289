/*
 * Exception type derived from DecodeException2 that offers the usual constructor set, including a
 * serialization constructor that hands SerializationInfo to the base; the message-only constructor
 * passes a null inner exception.
 */
using System.Runtime.Serialization;
using System;

[Serializable]
internal sealed class DocumentException2 : DecodeException2
{
    public DocumentException2()
    {
    }

    protected DocumentException2(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    public DocumentException2(string message)
        : base(message, null)
    {
    }

    public DocumentException2(string message, Exception error)
        : base(message, error)
    {
    }
}
