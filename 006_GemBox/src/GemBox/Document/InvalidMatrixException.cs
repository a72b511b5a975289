/*
 * Exception whose three constructors forward nothing, a message, or a message and inner exception
 * to Exception.
 */
using System;

namespace GemBox.Document
{
	internal sealed class InvalidMatrixException : Exception
	{
		public InvalidMatrixException()
			: base()
		{ }

		public InvalidMatrixException(string message)
			: base(message)
		{ }

		public InvalidMatrixException(string message, Exception innerException)
			: base(message, innerException)
		{ }
	}
}
