/*
 * Defines a serializable exception whose message is the caller's text placed between two strings
 * looked up from StringTable.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class WrappedMessageException : Exception
{
	public WrappedMessageException(string message) : base(string.Concat(StringTable.GetString(-1060877724), message, StringTable.GetString(-1060877710))) {
	}

	/// <summary>
	/// Rebuilds the exception from serialized data when it is deserialized.
	/// </summary>
	private WrappedMessageException(SerializationInfo info, StreamingContext context) : base(info, context) {
	}
}
