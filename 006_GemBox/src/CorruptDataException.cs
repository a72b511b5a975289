/*
 * An exception whose message places the caller's text between two resource strings. A second
 * overload appends a reason after a different separator string.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class CorruptDataException : System.Exception
{
    public CorruptDataException(string message) : base(string.Concat(ResourceStrings.GetString(-1865397630), message, ResourceStrings.GetString(-1865397523))) { }

    public CorruptDataException(string message, string reason) : base(string.Concat(ResourceStrings.GetString(-1865397630), message, ResourceStrings.GetString(-1865397965), reason)) { }

    /// <summary>
    /// Deserialization constructor, used to restore a serialized instance.
    /// </summary>
    protected CorruptDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
