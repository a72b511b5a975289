/*
 * A plain exception type that adds only optional message construction.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal class ZlibException : Exception
	{
		public ZlibException()
			: base()
		{
		}

		public ZlibException(String s)
			: base(s)
		{
		}
	}
}
