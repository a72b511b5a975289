/*
 * Converts inline document content to Markdown text. WriteInline dispatches on element type. Runs
 * become code spans or emphasis-wrapped escaped text, hyperlinks and pictures become link and
 * image syntax, and fields are expanded into their result elements, with any blocks handed back to
 * the owning MarkdownWriter. Footnotes become [^n] references numbered by that session. A picture
 * is either inlined as a base64 data URI or registered in the shared embeddedImages dictionary,
 * which SaveImages later writes to disk. For that reason SaveImages has to run after all inlines
 * are written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox.Document;

internal sealed class InlineMarkdownWriter
{
	readonly MarkdownWriter session;
	readonly TextWriter writer;
	readonly MarkdownSaveOptions options;
	readonly string imagesDirectory;
	readonly string imagesUrl;
	/// <summary>
	/// Keyed by image data array. Filled by GetImage and read by SaveImages, and its Count also
	/// sets the next image's file name.
	/// </summary>
	readonly Dictionary<byte[], PictureResource> embeddedImages;

	public InlineMarkdownWriter(MarkdownWriter session, TextWriter writer, MarkdownSaveOptions options, string imagesDirectory, string imagesUrl, Dictionary<byte[], PictureResource> embeddedImages)
	{
		this.session = session;
		this.writer = writer;
		this.options = options;
		this.imagesDirectory = imagesDirectory;
		this.imagesUrl = imagesUrl;
		this.embeddedImages = embeddedImages;
	}

	public void WriteInlines(InlineCollection inlines)
	{
		WriteInlinesTo(inlines, writer);
	}

	/// <summary>
	/// Renders into a private StringWriter. Block content from fields still goes through the
	/// session, not into this string.
	/// </summary>
	public string InlinesToString(InlineCollection inlines)
	{
		using (var markdownWriter = new StringWriter())
		{
			WriteInlinesTo(inlines, markdownWriter);
			return markdownWriter.ToString();
		}
	}

	public void WriteInlinesTo(InlineCollection inlines, TextWriter writer)
	{
		foreach (var inline in inlines)
			WriteInline(inline, writer);
	}

	void WriteInline(Inline inline, TextWriter writer)
	{
		// Element types not listed here produce no output.
		switch (inline.ElementType)
		{
			case ElementType.Run:
				WriteRun((Run)inline, writer);
				break;
			case ElementType.Hyperlink:
				WriteHyperlink((Hyperlink)inline, writer);
				break;
			case ElementType.Picture:
				WritePicture((Picture)inline, writer);
				break;
			case ElementType.Shape:
				WriteShape((GemBox.Document.Drawing.Shape)inline, writer);
				break;
			case ElementType.Field:
				WriteField(((Field)inline), writer);
				break;
			case ElementType.SpecialCharacter:
				WriteSpecialCharacter((SpecialCharacter)inline, writer);
				break;
			case ElementType.Note:
				WriteNote((Note)inline, writer);
				break;
		}
	}

	static void WriteShape(GemBox.Document.Drawing.Shape shape, TextWriter writer)
	{
		// Only a shape marked as a task writes the checked-box prefix; any other shape writes
		// nothing.
		if (shape.IsTask())
			writer.Write("- [x] ");
	}

	void WriteRun(Run run, TextWriter writer)
	{
		var text = run.Text;
		if (string.IsNullOrEmpty(text))
			return;

		// Courier New runs become code spans: the text is written unescaped and bold, italic and
		// strikethrough are ignored.
		if (run.CharacterFormat.FontName == "Courier New")
		{
			writer.Write('`');
			writer.Write(text);
			writer.Write('`');
			return;
		}

		// An explicit flag on the run wins. When it is null, the run's character style decides,
		// and with no style the value is false.
		bool isBold = run.CharacterFormat.GetFormattingFlags().GetBold() ?? run.CharacterFormat.Style?.CharacterFormat.Bold ?? false;
		bool isItalic = run.CharacterFormat.GetFormattingFlags().GetItalic() ?? run.CharacterFormat.Style?.CharacterFormat.Italic ?? false;
		bool isStrikethrough = run.CharacterFormat.GetFormattingFlags().GetStrikethrough() ?? run.CharacterFormat.Style?.CharacterFormat.Strikethrough ?? false;

		// Strikethrough sits inside the emphasis markers, and closing mirrors opening. Example:
		// bold struck "x" becomes **~~x~~**.
		if (isBold && isItalic)
			writer.Write("***");
		else if (isBold)
			writer.Write("**");
		else if (isItalic)
			writer.Write('*');

		if (isStrikethrough)
			writer.Write("~~");

		EscapeMarkdownText(text, writer);

		if (isStrikethrough)
			writer.Write("~~");

		if (isBold && isItalic)
			writer.Write("***");
		else if (isBold)
			writer.Write("**");
		else if (isItalic)
			writer.Write('*');
	}

	void WriteHyperlink(Hyperlink hyperlink, TextWriter writer)
	{
		using (var innerWriter = new StringWriter())
		{
			// Write display text
			WriteInlinesTo(hyperlink.DisplayInlines, innerWriter);
			var displayText = innerWriter.ToString();

			// Write address
			var address = hyperlink.Address ?? string.Empty;

			// If no display text, use hyperlink URL for display text
			if (string.IsNullOrEmpty(displayText))
				displayText = address;

			writer.Write('[');
			writer.Write(displayText);
			writer.Write("](");
			// Backslashes become "%5C" and ampersands become "&amp;", so the target passes through
			// as literal text.
			writer.Write(address.Replace("\\", "%5C").Replace("&", "&amp;"));
			writer.Write(')');
		}
	}

	void WritePicture(Picture picture, TextWriter writer)
	{
		// With no embedding, no image directory and no URL, there is nowhere for the image to go,
		// so nothing is written.
		if (!options.EmbedImages && string.IsNullOrEmpty(imagesDirectory) && string.IsNullOrEmpty(imagesUrl))
			return;

		var data = GetImageData(picture);
		if (data is null || data.Length == 0)
			return;

		var altText = picture.Metadata.Description ?? string.Empty;
		var title = picture.Metadata.Title;

		if (options.EmbedImages)
		{
			var contentType = ContentTypeMapper.GetMediaTypes(picture.Format);
			var base64 = Convert.ToBase64String(data);
			// Example shape: data:<media type>;base64,<data>, with the media type taken from the
			// picture's format.
			var dataUri = string.Format(CultureInfo.InvariantCulture, "data:{0};base64,{1}", contentType, base64);
			WriteImage(altText, dataUri, title, writer);
			return;
		}

		var image = GetImage(data, picture);

		// Example: with imagesUrl "media" the source becomes "media/" plus the image file name;
		// with no URL it is the bare file name.
		var src = string.IsNullOrEmpty(imagesUrl) ? image.GetFileName() : string.Format(CultureInfo.InvariantCulture, "{0}/{1}", imagesUrl, image.GetFileName());
		WriteImage(altText, src, title, writer);
	}

	/// <summary>
	/// The source gets the same backslash and ampersand substitution as hyperlink addresses. The
	/// title is added in double quotes only when non-empty.
	/// </summary>
	static void WriteImage(string altText, string src, string title,  TextWriter writer)
	{
		writer.Write("![");
		writer.Write(altText);
		writer.Write("](");
		writer.Write(src.Replace("\\", "%5C").Replace("&", "&amp;"));
		if (!string.IsNullOrEmpty(title))
		{
			writer.Write(" \"");
			writer.Write(title);
			writer.Write('"');
		}

		writer.Write(')');
	}

	static byte[] GetImageData(Picture picture)
	{
		// Reuses the stream's buffer only when it holds exactly the data (offset 0, full length).
		// Otherwise ToArray makes a copy.
		return picture.PictureStream.TryGetBuffer(out var buffer) && buffer.Offset == 0 && buffer.Count == buffer.Array.Length ? buffer.Array : picture.PictureStream.ToArray();
	}

	void WriteField(Field field, TextWriter writer)
	{
		// Page fields and ListNum use their stored result. Other fields have their elements
		// computed by FieldExtensions.GetFieldElements.
		IEnumerable<Element> fieldResult = (FieldExtensions.IsPageField(field.FieldType) || field.FieldType == FieldType.ListNum) ? field.ResultElements : FieldExtensions.GetFieldElements(field);
		// Each group holds one element kind, so the first element decides how the whole group is
		// written.
		foreach (var fieldResultGroup in ElementExtensions.GroupByElementKind(fieldResult))
		{
			var fieldResultElement = fieldResultGroup[0];
			if (fieldResultElement is Block)
				session.WriteBlocks(fieldResultGroup.Cast<Block>().ToList());
			else if (fieldResultElement is Section)
			{
				foreach (var section in fieldResultGroup.Cast<Section>())
					session.WriteBlocks(section.Blocks);
			}
			else
			{
				foreach (var fieldResultElement2 in fieldResultGroup)
					if (fieldResultElement2 is Inline inline)
						WriteInline(inline, writer);
			}
		}
	}

	void WriteSpecialCharacter(SpecialCharacter specialCharacter, TextWriter writer)
	{
		switch (specialCharacter.CharacterType)
		{
			case SpecialCharacterType.LineBreak:
				// A line break becomes a backslash at line end; a tab becomes four spaces.
				writer.Write("\\");
				writer.Write(Environment.NewLine);
				break;
			case SpecialCharacterType.Tab:
				writer.Write("    ");
				break;
		}
	}

	public void SaveImages()
	{
		// Returns early when no images were collected, when images are embedded, or when no
		// directory is set. Existing files with the same name are overwritten.
		if (embeddedImages.Count == 0 || options.EmbedImages || string.IsNullOrEmpty(imagesDirectory))
			return;

		if (!Directory.Exists(imagesDirectory))
			Directory.CreateDirectory(imagesDirectory);

		foreach (var attr in embeddedImages.Values)
		{
			File.WriteAllBytes(Path.Combine(imagesDirectory, attr.GetFileName()), attr.GetData());
		}
	}

	void WriteNote(Note note, TextWriter writer)
	{
		// Only footnotes get a reference; other note types write nothing. Example: if AddNote
		// returns 1, "[^1]" is written.
		if (note.NoteType != NoteType.Footnote)
			return;

		var index = session.AddNote(note);
		writer.Write("[^");
		writer.Write(index);
		writer.Write(']');
	}

	internal void WriteNoteContent(Note note)
	{
		// Only the note's first block is written, and only if it is a paragraph.
		if (note.Blocks.Count == 0 || !(note.Blocks[0] is Paragraph paragraph))
			return;

		var beforeNoteMark = true;
		var skipNext = false;
		// Skips every inline up to and including the note mark, plus the one inline right after
		// it. Line breaks become backslash, newline, backslash, and output goes to this instance's
		// writer.
		foreach (var inline in paragraph.Inlines)
		{
			if (beforeNoteMark)
			{
				if (inline.ElementType == ElementType.SpecialCharacter && ((SpecialCharacter)inline).CharacterType == SpecialCharacterType.NoteMark)
				{
					beforeNoteMark = false;
					skipNext = true;
				}
			}
			else if (skipNext)
			{
				skipNext = false;
			}
			else if (inline is SpecialCharacter specialCharacter && specialCharacter.CharacterType == SpecialCharacterType.LineBreak)
			{
				writer.Write("\\");
				writer.WriteLine();
				writer.Write("\\");
			}
			else
			{
				WriteInline(inline, writer);
			}
		}
	}

	PictureResource GetImage(byte[] data, Picture picture)
	{
		if (!embeddedImages.TryGetValue(data, out var image))
		{
			// Names are sequential by count: the first new image is "image1", the second "image2".
			// A key already present reuses its entry, so that image is saved once.
			image = new PictureResource(picture, "image" + (embeddedImages.Count + 1).ToString());
			embeddedImages[data] = image;
		}

		return image;
	}

	static void EscapeMarkdownText(string text, TextWriter writer)
	{
		if (string.IsNullOrEmpty(text))
			return;

		var segment = text.AsSpan();

		var from = 0;
		// Each special character is preceded by a backslash, and the unescaped run before it is
		// flushed first. A '!' is escaped only before '['. Example: "a*b![c" becomes a\*b\!\[c.
		for (var i = 0; i < segment.Length; i++)
		{
			var ch = segment[i];
			var escape = ch switch
			{
				'*' or '_' or '[' or ']' or '`' or '~' or '<' or '\\' => true,
				'!' => i + 1 < segment.Length && segment[i + 1] == '[',
				_ => false,
			};

			if (escape)
			{
				if (i > from)
					writer.Write(text.Substring(from, i - from));

				writer.Write('\\');
				writer.Write(ch);
				from = i + 1;
			}
		}

		if (from < segment.Length)
			writer.Write(from == 0 ? text : text.Substring(from));
	}
}
