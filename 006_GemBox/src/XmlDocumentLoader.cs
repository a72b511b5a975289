/*
 * Reads a file as XML by walking the stream with XmlNodeCursor.Walk, which feeds subclasses'
 * cursor-based ReadDocument. Reader settings exist only when CreateNameTable returns a table.
 */
using System.IO;
using System.Xml;

internal abstract class XmlDocumentLoader : FileLoader
{
	protected abstract void ReadDocument(XmlNodeCursor cursor);

	internal XmlDocumentLoader(ResourceEntry entry)
		: base(entry)
	{
	}

	protected sealed override void ReadDocument(Stream stream)
	{
		jdt nameTable = CreateNameTable();
		XmlNodeCursor.Walk(stream, ReadDocument, (nameTable != null) ? new XmlReaderSettings
		{
			NameTable = (XmlNameTable)nameTable
		} : null, null);
	}

	protected virtual jdt CreateNameTable()
	{
		return null;
	}
}
