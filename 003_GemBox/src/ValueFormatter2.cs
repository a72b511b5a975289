/*
 * Base for formatters that write a value into a StringBuilder in two forms, through AppendValue
 * and AppendText. FormatValue and FormatAlternate each run one of these on a new builder and
 * return the resulting string. The format text is kept as the name, and ToString returns it.
 */
using System.Globalization;
using System.Text;

/// <summary>
/// Formatter classes are used for interpreting and formatting values.
/// </summary>
internal abstract class ValueFormatter2
{
	/// <summary>
	/// A single culture shared by all formatters, taken once from CultureCatalog.dbyu.
	/// </summary>
	public static readonly CultureInfo Culture = CultureCatalog.dbyu;
	protected string name;
	public abstract void AppendValue(StringBuilder builder, object value);
	public abstract void AppendText(StringBuilder builder, object value);
	public ValueFormatter2(string formatText)
	{
		name = formatText;
	}
	public string FormatValue(object value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		AppendValue(stringBuilder, value);
		return stringBuilder.ToString();
	}
	public string FormatAlternate(object value)
	{
		StringBuilder stringBuilder = new StringBuilder();
		AppendText(stringBuilder, value);
		return stringBuilder.ToString();
	}
	private static string Quote(string text)
	{
		return "\"" + text + "\"";
	}
	public override string ToString()
	{
		return name;
	}
}
