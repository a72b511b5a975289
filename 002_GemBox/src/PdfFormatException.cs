using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class PdfFormatException : ParseFailureException
{
	internal PdfFormatException(string message) : base(message)
	{
	}

	internal PdfFormatException() : base(ResourceStrings.ResolveString(1898396244))
	{
	}
}
