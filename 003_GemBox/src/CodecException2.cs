/*
 * Exception type that passes a message and an optional inner exception to CacheExceptionBase, with
 * a constructor for deserialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class CodecException2 : CacheExceptionBase
{
	public CodecException2()
	{
	}

	protected CodecException2(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	public CodecException2(string message) : base(message, null)
	{
	}

	public CodecException2(string message, Exception innerException) : base(message, innerException)
	{
	}
}
