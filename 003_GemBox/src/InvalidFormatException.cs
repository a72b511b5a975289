using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;


[Serializable]
internal sealed class InvalidFormatException : Exception
{
	public InvalidFormatException(string message) : base(message)
	{
	}
}
