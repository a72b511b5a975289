/*
 * Writes a document's metadata as markup. WritePackage opens a root element with five fixed
 * attributes and places the meta block inside it. WriteMeta emits, in order, a generator element,
 * the sections from bgzw, bgzs, bgzr and bgzt, a statistic element, and one user-defined element
 * per custom document property.
 */
using System.Collections.Generic;

internal static partial class MetadataWriter
{
	private static void WriteExtensions(MarkupWriter writer, ExportContext context)
	{
	}

	private static void WriteGenerator(MarkupWriter writer)
	{
		// The generator text is a fixed resource string.
		writer.afyb(ResourceStrings.GetString(-1864987485)).afyd(ResourceStrings.GetString(-1864987490)).afxz();
	}

	private static void WriteMeta(MarkupWriter writer, ExportContext context)
	{
		writer.afyb(ResourceStrings.GetString(-1864987467));
		WriteGenerator(writer);
		bgzw(writer, context);
		bgzs(writer, context);
		bgzr(writer, context);
		bgzt(writer, context);
		WriteStatistic(writer);
		foreach (KeyValuePair<string, object> item in context.bqet().DocumentProperties.Custom)
		{
			WriteUserDefined(writer, item.Key, item.Value);
		}
		WriteExtensions(writer, context);
		writer.afxz();
	}

	private static void WriteStatistic(MarkupWriter writer)
	{
		// Both statistic attributes are fixed resource values; nothing is counted from the current
		// document.
		writer.afyb(ResourceStrings.GetString(-1864987512)).afyc(ResourceStrings.GetString(-1864978665), ResourceStrings.GetString(-1864987420)).afyc(ResourceStrings.GetString(-1864983396), ResourceStrings.GetString(-1864983413))
			.afxz();
	}

	private static void WriteUserDefined(MarkupWriter writer, string name, object value)
	{
		// Type label: bool, DateTime, and double or float each get their own; anything else, e.g.
		// an int 5 or a string, gets the last label.
		string valueType = ((value is bool) ? ResourceStrings.GetString(-1864987581) : ((value is System.DateTime) ? ResourceStrings.GetString(-1865400165) : ((value is double || value is float) ? ResourceStrings.GetString(-1865344839) : ResourceStrings.GetString(-1865411886))));
		writer.afyb(ResourceStrings.GetString(-1864987647)).afyc(ResourceStrings.GetString(-1864987527), name).afyc(ResourceStrings.GetString(-1864987543), valueType)
			.afyd(value.ToString())
			.afxz();
	}

	public static void WritePackage(MarkupWriter writer, ExportContext context)
	{
		writer.afyb(ResourceStrings.GetString(-1864972571)).afyc(ResourceStrings.GetString(-1864977939), ResourceStrings.GetString(-1864977958)).afyc(ResourceStrings.GetString(-1864978064), ResourceStrings.GetString(-1864978065))
			.afyc(ResourceStrings.GetString(-1864977493), ResourceStrings.GetString(-1865215965))
			.afyc(ResourceStrings.GetString(-1865294039), ResourceStrings.GetString(-1865291894))
			.afyc(ResourceStrings.GetString(-1864976751), ResourceStrings.GetString(-1864976756));
		WriteMeta(writer, context);
		writer.afxz();
	}
}
