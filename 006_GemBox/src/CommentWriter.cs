/*
 * Writes each Comment as an XML element with id, author, initials and UTC date attributes in
 * invariant formatting, then its blocks, and records the id of the comment's last paragraph in
 * paragraphIds. CollectItems yields null unless the document's external source is a
 * ResourceRegistry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GemBox.Document;

internal sealed class CommentWriter : DocumentWriterBase
{
	public CommentWriter(DocxWriteContext context)
		: base(context, new List<FontKey4>(), int.MaxValue)
	{
	}

	public void WriteComment(XmlContentWriter writer, Comment comment, Dictionary<Comment, int> paragraphIds)
	{
		writer.StartElement(ResourceStrings.GetString(-1864994594));
		writer.WriteAttribute(ResourceStrings.GetString(-1864992701), comment.GetId());
		writer.WriteAttribute(ResourceStrings.GetString(-1864991534), comment.Author);
		writer.WriteAttribute(ResourceStrings.GetString(-1864994610), comment.Initials);
		writer.WriteAttribute(ResourceStrings.GetString(-1864990741), comment.Date.ToUniversalTime().ToString(ResourceStrings.GetString(-1865338715), CultureInfo.InvariantCulture));
		Context.SetHasNoteReferences(true);
		// An empty comment gets a temporary paragraph so that one paragraph is written and has an
		// id to record; the paragraph is then removed, leaving the model as it was.
		if (comment.Blocks.Count == 0)
		{
			Paragraph paragraph = new Paragraph(GetDocumentModel());
			comment.Blocks.Add(paragraph);
			WriteBlocks(writer, comment.Blocks, null);
			paragraphIds[comment] = paragraph.GetParagraphId();
			comment.Blocks.Remove(paragraph);
		}
		else
		{
			WriteBlocks(writer, comment.Blocks, null);
			// Searching from the end finds the last paragraph, and a comment with no paragraph
			// among its blocks adds no entry.
			foreach (Block item in Enumerable.Reverse(comment.Blocks))
			{
				if (item is Paragraph paragraph2)
				{
					paragraphIds[comment] = paragraph2.GetParagraphId();
					break;
				}
			}
		}
		writer.EndElement();
	}

	public void WriteCommentsRoot()
	{
		WriteBlockPart(ResourceStrings.GetString(-1864992963), null);
	}

	protected override ReadOnlyCollection<FontKey4> CollectItems(ElementCollection elements)
	{
		return (Context.GetDocumentModel().GetExternalSource() as ResourceRegistry)?.GetThirdItems();
	}
}
