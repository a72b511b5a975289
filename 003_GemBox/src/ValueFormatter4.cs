/*
 * Base for value formatters. The default Format overloads fall back to obj.ToString, and the
 * culture argument is ignored. The single-argument Format goes through the StringBuilder overload
 * with arg 0, so overriding that overload also changes it. Formatting into a builder with a
 * culture, and key lookup, are left to subclasses.
 */
using System.Globalization;
using System.Text;

internal abstract class ValueFormatter4
{
	public ValueFormatter4()
	{
	}

	public virtual string Format(object obj, CultureInfo formatProvider)
	{
		return obj.ToString();
	}

	public virtual string Format(object obj)
	{
		return Format(obj, new StringBuilder(), 0).ToString();
	}

	public virtual StringBuilder Format(object obj, StringBuilder sb, int arg)
	{
		return sb.Append(obj.ToString());
	}

	public abstract StringBuilder FormatInto(object obj, StringBuilder sb, CultureInfo culture);

	public abstract object LookupValue(string key, int index);
}
