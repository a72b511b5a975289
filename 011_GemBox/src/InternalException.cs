/*
 * Serializable exception whose message text comes from StringTable entries looked up by fixed
 * integer keys.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
sealed class InternalException : Exception
{
    public InternalException()
        : base(StringTable.bvwc(-1060877413))
    {
    }

    /// <summary>
    /// Appends the caller's message directly after the looked-up prefix string.
    /// </summary>
    public InternalException(string message)
        : base(StringTable.bvwc(-1060877327) + message)
    {
    }

    protected InternalException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
