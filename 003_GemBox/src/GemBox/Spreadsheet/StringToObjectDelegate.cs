namespace GemBox.Spreadsheet
{
	/// <summary>
	/// A delegate allowing applications to convert a string to an object.
	/// </summary>
	internal delegate object StringToObjectDelegate(string value);
}
