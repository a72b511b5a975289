/*
 * Exception type under CacheExceptionBase with the usual constructors, including the protected one
 * that [Serializable] exception types need for runtime deserialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class DecodeException2 : CacheExceptionBase
{
	public DecodeException2()
	{
	}

	protected DecodeException2(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	public DecodeException2(string message)
		: base(message, (Exception)null)
	{
	}

	public DecodeException2(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
