/*
 * Serializes the package's RichValueTable as one XML part. ShouldWrite is true only when the
 * table's zvz() is false, and the content callback writes a root element with three fixed
 * attributes followed by child sections. Every nested writer method pairs each bnna call with a
 * bnnb call, so elements close in the reverse order they opened. Metadata and item lists are
 * skipped when empty; otherwise they carry their item count as an attribute ahead of the children.
 */
using System.Collections.Generic;

internal sealed class XmlPartWriter : ImagePartWriter
{
	private XmlPartWriter(WorkbookWriter writer)
		: base(writer)
	{
	}

	public static string Generate(WorkbookWriter writer)
	{
		return new XmlPartWriter(writer).Save();
	}

	private RichValueTable GetTable()
	{
		return GetPackage().cuuh().awfr();
	}

	protected override bool ShouldWrite()
	{
		return !GetTable().zvz();
	}

	protected override UniqueItemSet GetParts()
	{
		return null;
	}

	protected override string GetBaseName()
	{
		return FunctionDescriptors.FunctionEntry25.bpbm();
	}

	protected override string __n97ad30ceee43cbb42015c30d()
	{
		return FunctionDescriptors.FunctionEntry25.bpbc();
	}

	protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
	{
		WriteRoot(writer);
	}

	private void WriteRoot(XmlWriter2 writer)
	{
		writer.bnna(FunctionDescriptors.FunctionEntry25.bpbh());
		writer.bnnf(StringTable.GetLabel(-535794864), StringTable.GetLabel(-535071151));
		writer.bnnf(StringTable.GetLabel(-535070319), StringTable.GetLabel(-535070334));
		writer.bnnf(StringTable.GetLabel(-535070216), StringTable.GetLabel(-535070232));
		// Sections are written in this order: the metadata list, zvt(), zvv(), one structure per
		// zvq() entry, the two item lists, then zvx().
		WriteMetadataList(writer, GetTable().zvp());
		writer.bnni(GetTable().zvt());
		writer.bnni(GetTable().zvv());
		foreach (dhb item in GetTable().zvq())
		{
			WriteStructure(writer, item);
		}
		WriteItemList(writer, GetTable().zvr(), StringTable.GetLabel(-535071035));
		WriteItemList(writer, GetTable().zvs(), StringTable.GetLabel(-535071084));
		writer.bnni(GetTable().zvx());
		writer.bnnb();
	}

	private static void WriteMetadataList(XmlWriter2 writer, IList<Metadata> metadata)
	{
		// An empty metadata list writes nothing at all, not even its enclosing element.
		if (metadata.Count == 0)
		{
			return;
		}
		writer.bnna(StringTable.GetLabel(-535070880));
		writer.bnnf(StringTable.GetLabel(-535581122), metadata.Count);
		foreach (Metadata item in metadata)
		{
			WriteMetadata(writer, item);
		}
		writer.bnnb();
	}

	private static void WriteMetadata(XmlWriter2 writer, Metadata metadata)
	{
		writer.bnna(StringTable.GetLabel(-535070430));
		// Each key/value pair becomes one attribute, in the order GetValues yields them.
		foreach (KeyValuePair<string, string> item in metadata.GetValues())
		{
			writer.bnnf(item.Key, item.Value);
		}
		writer.bnnb();
	}

	private static void WriteStructure(XmlWriter2 writer, dhb structure)
	{
		writer.bnna(StringTable.GetLabel(-535071024));
		writer.bnnf(StringTable.GetLabel(-535606557), structure.aody());
		// The count covers only the aoea() entries; the aoeb() strings written after them are not
		// counted.
		writer.bnnf(StringTable.GetLabel(-535581122), structure.aoea().Count);
		foreach (kqz item in structure.aoea())
		{
			WriteEntry(writer, item);
		}
		foreach (string item2 in structure.aoeb())
		{
			writer.bnni(item2);
		}
		writer.bnnb();
	}

	private static void WriteEntry(XmlWriter2 writer, kqz entry)
	{
		writer.bnna(StringTable.GetLabel(-535071000));
		// Two nested elements are opened for each entry, so two bnnb calls close them after the
		// pairs.
		writer.bnna(StringTable.GetLabel(-535091187));
		foreach (NameValuePair item in entry.ciak())
		{
			WritePair(writer, item);
		}
		writer.bnnb();
		writer.bnnb();
	}

	private static void WritePair(XmlWriter2 writer, NameValuePair pair)
	{
		writer.bnna(StringTable.GetLabel(-535771239));
		writer.bnnf(StringTable.GetLabel(-535522299), pair.GetName());
		// The value's runtime type picks the output. DynamicArrayInfo and IndexHolder each get
		// their own child element; anything else is passed as a string, which becomes null when
		// the value is not a string.
		if (pair.GetValue() is DynamicArrayInfo arrayInfo)
		{
			WriteDynamicArray(writer, arrayInfo);
		}
		else if (pair.GetValue() is IndexHolder index)
		{
			WriteIndex(writer, index);
		}
		else
		{
			writer.bnni(pair.GetValue() as string);
		}
		writer.bnnb();
	}

	private static void WriteDynamicArray(XmlWriter2 writer, DynamicArrayInfo arrayInfo)
	{
		writer.bnna(StringTable.GetLabel(-535070379));
		writer.bnnf(StringTable.GetLabel(-535071191), arrayInfo.IsVisible());
		writer.bnnf(StringTable.GetLabel(-535071176), arrayInfo.IsHighlighted());
		writer.bnnb();
	}

	private static void WriteIndex(XmlWriter2 writer, IndexHolder index)
	{
		writer.bnna(StringTable.GetLabel(-535070346));
		writer.bnnf(StringTable.GetLabel(-535599646), index.GetValue());
		writer.bnnb();
	}

	private static void WriteItemList(XmlWriter2 writer, ItemListHolder list, string elementName)
	{
		// An empty list is left out. Otherwise the count attribute matches the number of items
		// written.
		if (list.GetItems().Count != 0)
		{
			writer.bnna(elementName);
			writer.bnnf(StringTable.GetLabel(-535581122), list.GetItems().Count);
			foreach (axi item in list.GetItems())
			{
				WriteItem(writer, item);
			}
			writer.bnnb();
		}
	}

	private static void WriteItem(XmlWriter2 writer, axi item)
	{
		writer.bnna(StringTable.GetLabel(-535071000));
		// Each emy range becomes one child element with awfx() and awfz() as its two attributes.
		foreach (emy range in item.xzl())
		{
			writer.bnna(StringTable.GetLabel(-535071144));
			writer.bnnf(StringTable.GetLabel(-535599838), range.awfx());
			writer.bnnf(StringTable.GetLabel(-535599790), range.awfz());
			writer.bnnb();
		}
		writer.bnnb();
	}
}
