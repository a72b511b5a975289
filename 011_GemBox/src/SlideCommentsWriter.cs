/*
 * Writes one slide's comments as XML into the part that the exporter maps to that slide.
 * WriteContent opens a root element with two namespace declarations. Each comment in
 * slide.Comments then becomes a child element holding its author id, last-modified time, index,
 * position, text and, when present, an entry index.
 */
using System;
using GemBox.Presentation;

internal sealed class SlideCommentsWriter : PartWriterBase
{
	private readonly Slide slide;

	/// <summary>
	/// The base constructor receives the part that exporter.GetSlideCommentParts() maps to this
	/// slide; the slide itself is kept for Target and WriteComments.
	/// </summary>
	public SlideCommentsWriter(PresentationExporter exporter, Slide slide)
		: base(exporter, exporter.GetSlideCommentParts()[slide])
	{
		this.slide = slide;
	}

	public override object Target => slide;

	public static NodeItem CreateEntry(SourceNode node)
	{
		return node.GetChildren().AddEntry(PresetStyleCatalog.CommentStyle.GetContentType(), PresetStyleCatalog.CommentStyle.GetRelationshipType(), true, true, false);
	}

	protected override void WriteContent(XmlWriter2 writer)
	{
		WriteComments(writer);
	}

	private void WriteComments(XmlWriter2 writer)
	{
		// The root scope is closed only after every comment has been written, so all comments nest
		// inside it, with the namespace declarations written before any child element.
		using (XmlWriter2.WriteScope scope = writer.BeginElement(PresetStyleCatalog.PresetStyle3.GetNamespace(), StringTable.GetString(-1060855978), StringTable.GetString(-1060680484)))
		{
			writer.WriteNamespace(StringTable.GetString(-1060724552), StringTable.GetString(-1060855845));
			writer.WriteNamespace(StringTable.GetString(-1060729986), StringTable.GetString(-1060680867));
			foreach (Comment item in slide.Comments)
			{
				WriteComment(writer, item);
			}
		}
	}

	private void WriteComment(XmlWriter2 writer, Comment comment)
	{
		using (XmlWriter2.WriteScope scope = writer.BeginElement(StringTable.GetString(-1060859734), StringTable.GetString(-1060680484)))
		{
			// The author is written as the number found in the exporter's author-id table, not as
			// text.
			writer.WriteAttribute<uint>(StringTable.GetString(-1060859741), GetExporter().GetAuthorIds()[comment.Author]);
			writer.WriteAttribute<DateTime>(StringTable.GetString(-1060859726), comment.LastModified);
			writer.WriteAttribute<int>(StringTable.GetString(-1060859765), comment.GetIndex());
			WritePosition(writer, comment);
			WriteText(writer, comment);
			// The entry index is optional: it is written only when GetEntryIndex returns an
			// EntryIndex, and omitted for null or any other type.
			EntryIndex entryIndex = comment.GetEntryIndex() as EntryIndex;
			if (entryIndex != null)
			{
				WriteEntryIndex(writer, entryIndex, StringTable.GetString(-1060935485));
			}
		}
	}

	private static void WritePosition(XmlWriter2 writer, Comment comment)
	{
		using (writer.BeginElement(StringTable.GetString(-1060859747), StringTable.GetString(-1060680484)))
		{
			writer.WriteAttribute<string>(StringTable.GetString(-1060723277), ShapeXmlWriter.FormatLength(comment.Left));
			writer.WriteAttribute<string>(StringTable.GetString(-1060729634), ShapeXmlWriter.FormatLength(comment.Top));
		}
	}

	private static void WriteText(XmlWriter2 writer, Comment comment)
	{
		writer.WriteElement<string>(StringTable.GetString(-1060720839), StringTable.GetString(-1060680484), comment.Text);
	}
}
