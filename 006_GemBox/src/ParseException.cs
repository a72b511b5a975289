/*
 * An exception whose message is either a fixed resource text or a resource prefix followed by the
 * given message; the protected constructor supports serialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class ParseException
    : Exception
{
    // Constructors and destructors
    public ParseException() : base(ResourceStrings.GetString(-1865398125)) { }

    public ParseException( string message)
        : base(ResourceStrings.GetString(-1865398019) + message) { }

    // Serialization helpers.
    protected ParseException( SerializationInfo info,  StreamingContext context) : base(info, context) { }
}
