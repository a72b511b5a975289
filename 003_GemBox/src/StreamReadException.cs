using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;


internal sealed class StreamReadException : IOException
{
	public StreamReadException()
	{
	}

	public StreamReadException(string message) : base(message)
	{
	}
}
