using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace GemBox.Spreadsheet.OpenDocument
{

	/// <summary>
	/// Thrown by the writers to trigger the plain whole-number fallback.
	/// </summary>
	internal class UnsupportedNumberFormatException : Exception
	{
	}
}
