// Culture-taking AppendLine that RecordBase4's debug dump calls; the text it gets is already composed, so the culture is not consulted.
using System;
using System.Text;

internal static class StringBuilderExtensions
{
	public static StringBuilder AppendLine(StringBuilder builder, IFormatProvider provider, string value) => builder.AppendLine(value);
}
