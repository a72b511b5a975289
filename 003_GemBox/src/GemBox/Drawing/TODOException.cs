/*
 * Exception carrying only a message, passed straight to the base Exception.
 */
using System;

namespace GemBox.Drawing
{
	internal sealed class TODOException : Exception
	{
		public TODOException(string message)
			: base(message)
		{
		}
	}
}
