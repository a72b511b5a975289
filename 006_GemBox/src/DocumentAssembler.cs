/*
 * Builds one DocumentModel from an object map whose parent must be a DrawContext2. Each index in
 * the map becomes its own document through ImportedRangeFixer. Documents after the first are
 * appended, in index order, at the end of the first one's content. An empty map yields a new blank
 * document.
 */
using System;

internal sealed class DocumentAssembler
{
	private readonly IObjectMap map;

	private readonly DrawContext2 context;

	private readonly PageRangeResolver resolver;

	public DocumentAssembler(IObjectMap map)
	{
		// Any parent other than a DrawContext2 makes construction fail.
		if (map.GetParent() is not DrawContext2 c)
			throw new InvalidOperationException(ResourceStrings.GetString(-1864895318));

		this.context = c;
		this.map = map;
		resolver = new PageRangeResolver(this.map);
	}

	public global::GemBox.Document.DocumentModel Assemble()
	{
		if (this.map.__n832fece2ad84de15087b6267() == 0)
			return new global::GemBox.Document.DocumentModel();

		var document = CreateDocument(0);

		for (int i = 1; i < this.map.__n832fece2ad84de15087b6267(); i++)
			document.Content.End.InsertRange(CreateDocument(i).Content);

		return document;
	}

	private global::GemBox.Document.DocumentModel CreateDocument(int a)
	{
		// The depth passed is the map's depth plus the index, so depth 2 with index 3 gives 5.
		return new ImportedRangeFixer(resolver.GetContentRange(a), resolver.GetHeaderFooterBefore(a), resolver.GetHeaderFooterAfter(a), context, map.GetDepth() + a).cbfx();
	}
}
