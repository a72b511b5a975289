/*
 * Sealed, serializable exception derived from DecodeException2. The parameterless constructor
 * takes its message from a resource string; the others pass the message and optional inner
 * exception to the base.
 */
using System;

[Serializable]
internal sealed class ProcessingException2 : DecodeException2
{
	#region Serialization implementation

	/// <summary>
	/// Deserialization constructor that lets the Serializable type be rebuilt from stored data.
	/// </summary>
	protected ProcessingException2(System.Runtime.Serialization.SerializationInfo info,
		System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{ }

	#endregion

	#region Constructors

	public ProcessingException2() : base(ResourceStrings.GetString(-1865238773))
	{ }

	public ProcessingException2(string message) : base(message, null)
	{ }

	public ProcessingException2(string message, Exception innerException) : base(message, innerException)
	{ }

	#endregion
}
