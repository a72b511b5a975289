using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

[Serializable]
internal sealed class TextProcessingException : Exception
{
	public TextProcessingException()
	{
	}

	public TextProcessingException(string message)
		: base(message)
	{
	}

	public TextProcessingException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	private TextProcessingException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
