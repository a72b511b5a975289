namespace GemBox.Spreadsheet
{
	using System;

	/// <summary>
	/// A delegate for converting an <c>object</c> to a <c>string</c>.
	/// </summary>
	/// <param name="item">object to convert.</param>
	/// <returns>string format of <paramref name="item"/>.</returns>
	internal delegate String ObjectToStringDelegate(object item);
}
