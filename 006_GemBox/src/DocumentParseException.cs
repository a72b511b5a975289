/*
 * Serializable exception whose message is the caller's text wrapped between two fixed resource
 * strings; the private constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class DocumentParseException : Exception
{
    public DocumentParseException(string m)
      : base(string.Concat(ResourceStrings.GetString(-1865396472), m, ResourceStrings.GetString(-1865397944)))
    {

    }

    private DocumentParseException(SerializationInfo si, StreamingContext sc)
      : base(si, sc)
    {

    }
}
