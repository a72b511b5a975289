using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf
{

	/// <summary>
	/// Represents an exception that occurs when working with a PDF document.
	/// </summary>
	public abstract class PdfException : Exception
	{
		private protected PdfException(string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}
}
