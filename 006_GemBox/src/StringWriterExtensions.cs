/*
 * Writes one name=value line, for example width="5" when quoted is true. A null value writes
 * nothing.
 */
using System.IO;

internal static class StringWriterExtensions
{
	public static void WriteAttribute(this StringWriter writer, string name, object value, bool quoted)
	{
		if (value != null)
		{
			writer.Write(name);
			writer.Write('=');
			if (quoted)
			{
				writer.Write('"');
			}
			writer.Write(value);
			if (quoted)
			{
				writer.Write('"');
			}
			writer.WriteLine();
		}
	}
}
