/*
 * A serializable exception whose parameterless form takes its message from a resource string, with
 * the protected constructor for deserialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class MalformedDataException: Exception
{
    public MalformedDataException()
        : base(ResourceStrings.GetString(-1865396326))
    {
    }

    protected MalformedDataException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
}
