/*
 * Exception whose message always ends with a fixed resource suffix; the protected constructor
 * supports serialization.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
internal sealed class ConversionException : Exception
{
	public ConversionException(string message)
		: base(message + ResourceStrings.GetString(-1865397589))
	{
	}

	protected ConversionException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
