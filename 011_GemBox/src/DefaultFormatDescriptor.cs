/*
 * Single shared descriptor that reports a format's name, MIME type, extension list and signature
 * list from string tables, and creates empty ImageMetadata objects through its factory interface.
 */
using System.Collections.Generic;

internal sealed class DefaultFormatDescriptor : IFactory<ImageMetadata>, IDocumentNode {

	private DefaultFormatDescriptor() {
	}

	private static readonly DefaultFormatDescriptor Instance = new DefaultFormatDescriptor();

	public static DefaultFormatDescriptor GetInstance() => Instance;

	public string Name() => StringTable.GetString(-1060734725);

	public string MimeType() => StringTable.GetString(-1060740238);

	public IEnumerable<string> Extensions() => NameTables2.PrimaryNames;

	public IEnumerable<string> Signatures() => NameTables2.SecondaryNames;

	public ImageMetadata Create() => new ImageMetadata();
}
