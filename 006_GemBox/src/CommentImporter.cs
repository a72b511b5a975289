/*
 * Reads one comment element into a Comment: a numeric id, author, initials, an optional date, and
 * then its block content. The constructor passes the importer's block list to AppendRelatedParts.
 * After import, FinishImport adds each of those blocks to the document's registry unless its
 * resolved part name is flagged as imported.
 */
using System;
using System.Globalization;
using GemBox.Document;

/// <summary>Imports document comments.</summary>
internal sealed class CommentImporter : ContentImporter
{
	public CommentImporter(DocumentPartLoader documentModel, string partName)
		: base(documentModel, int.MaxValue)
	{
		source.AppendRelatedParts(ResourceStrings.GetString(-1864990614) + partName, GetBlocks());
	}

	protected override void FinishImport()
	{
		var registry = (ResourceRegistry)source.GetDocumentModel().cjzm();

		foreach (FontKey4 item in GetBlocks())
		{
			// A block counts as imported only when a flag exists for it and is true, so a missing
			// or false flag both lead to the registry.
			if (!GetFeatureFlags().TryGetValue(DocumentPartLoader.ResolvePartName(item), out var imported) || !imported)
			{
				registry.AddThirdItem(item);
			}
		}
	}

	public Comment ReadComment(ElementReader2 a)
	{
		var comment = new Comment(source.GetDocumentModel());

		// int.Parse with the invariant culture throws when the id is missing or not an integer.
		comment.cjpa(int.Parse(a[(ResourceStrings.GetString(-1865399963))], CultureInfo.InvariantCulture));
		comment.Author = a[(ResourceStrings.GetString(-1865397136))];
		comment.Initials = a[(ResourceStrings.GetString(-1865399845))];

		DateTime result;

		// The date is optional, and a value TryParse cannot read leaves Date unset instead of
		// failing.
		if (a[(ResourceStrings.GetString(-1865400165))] != null && DateTime.TryParse(a[(ResourceStrings.GetString(-1865400165))], out result))
			comment.Date = result;

		// buvh gets comment.Blocks before ImportContent, and buvi runs only after the builder's
		// utk, so these steps must keep this order.
		GetBlockBuffer().buvh(comment.Blocks);

		ImportContent(a, null, (ResourceStrings.GetString(-1865404500)), __n8a1dd09083e7bb11de332370);

		GetBuilder().utk();

		GetBlockBuffer().buvi();

		return comment;
	}
}
