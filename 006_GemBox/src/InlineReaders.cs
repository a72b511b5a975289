/*
 * Builds document inline objects from the child contents of an XML element. ReadInlines walks the
 * children in order and dispatches on each element name to a private reader, to ShapeFactory, or
 * to FieldFactory as a fallback, wrapping every result with DocumentConverters.ToContentWrapper.
 * All readers share the StyleResolver2 context, which supplies context.bycj() to each constructor,
 * the comment dictionary, the numberings and the character styles. Comment ends find their comment
 * through the dictionary that comment starts fill, so a start must be read before its matching
 * end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static class InlineReaders
{
	/// <summary>
	/// The comment is registered under its id attribute before its children are read, so a later
	/// ReadCommentEnd with the same id gets this instance. A repeated id replaces the earlier
	/// entry. Unrecognised child names are ignored, and DateTime.Parse throws on a date it cannot
	/// read.
	/// </summary>
	private static CommentStart ReadCommentStart(XmlElementReader reader, StyleResolver2 context)
	{
		Comment comment = new Comment(context.bycj());
		string text;

		if (reader.TryGetAttribute(ResourceStrings.GetString(-1864985130), out text))
			context.GetComments()[text] = comment;

		foreach (string name in reader.GetChildContents())
		{
			if (name == ResourceStrings.GetString(-1864985148))
				comment.Author = reader.ReadTextContent();
			else if (name == ResourceStrings.GetString(-1864985549))
				comment.Date = DateTime.Parse(reader.ReadTextContent(), CultureInfo.InvariantCulture);
			else if (name == ResourceStrings.GetString(-1864985563))
				comment.Initials = reader.ReadTextContent();
			else if (name == ResourceStrings.GetString(-1864972822))
				comment.Blocks.Add(ParagraphFactory.CreateParagraph(reader, context, false, out int? _));
		}

		return new CommentStart(context.bycj(), comment);
	}

	private static CommentEnd ReadCommentEnd(XmlElementReader reader, StyleResolver2 context)
	{
		Comment comment = null;
		string text;

		// Without the id attribute the end marker is built with a null comment.
		if (reader.TryGetAttribute(ResourceStrings.GetString(-1864985130), out text))
			comment = context.GetComments()[text];

		return new CommentEnd(context.bycj(), comment);
	}

	private static Hyperlink ReadHyperlink(XmlElementReader reader, StyleResolver2 context)
	{
		string key;

		key = null;
		string name = null;

		// The first recognised attribute is the link target and the second is its fallback, which
		// is used only when the target is empty. Every other attribute key is passed to Touch.
		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864978665))
				key = pair.Value;
			else if (pair.Key == ResourceStrings.GetString(-1864985575))
				name = pair.Value;
			else
				DocumentExtensions6.Touch(pair.Key);
		}

		if (string.IsNullOrEmpty(key))
			key = name;

		// An empty or missing href falls back to the name attribute; if both are empty, key is
		// null or empty and the link is not treated as a bookmark link.
		bool isBookmarkLink = !string.IsNullOrEmpty(key) && key[0] == '#';

		// The leading '#' is stripped, so a target of "#intro" becomes a bookmark link to "intro".
		if (isBookmarkLink)
			key = key.Substring(1);

		// A child for which bhew() returns null is turned into a new Run built from bhev().
		var content = ReadInlines(reader, context).Select(x => x.bhew() ?? new Run(context.bycj(), x.bhev()));

		return new Hyperlink(context.bycj(), key, content) {IsBookmarkLink = isBookmarkLink};
	}

	private static BookmarkStart ReadBookmarkStart(XmlElementReader reader, StyleResolver2 context)
	{
		string name = null;

		// If the attribute is absent, the bookmark start gets a null name.
		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864973234))
				name = pair.Value;
			else
				DocumentExtensions6.Touch(pair.Key);
		}

		return new BookmarkStart(context.bycj(), name);
	}

	private static BookmarkEnd ReadBookmarkEnd(XmlElementReader reader, StyleResolver2 context)
	{
		string name = null;

		// Reads the same attribute as ReadBookmarkStart, so a start and an end pair by name.
		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864973234))
				name = pair.Value;
			else
				DocumentExtensions6.Touch(pair.Key);
		}

		return new BookmarkEnd(context.bycj(), name);
	}

	private static Note ReadNote(XmlElementReader reader, StyleResolver2 context)
	{
		string id = null;

		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864977368))
				id = pair.Value;
			else
				DocumentExtensions6.Touch(pair.Key);
		}

		// The same id selects the note type here and is the key into the numberings below.
		NoteType noteType = DocumentConverters.ParseNoteType(id);

		string customMark = null;
		List<Block> contentBlocks = new List<Block>();

		foreach (string name in reader.GetChildContents())
		{
			if (name == ResourceStrings.GetString(-1864985482))
			{
				string label = reader.ReadTextContent();

				NumberingDefinition refSymbol;
				int refSymbolCode;

				// When a numbering exists for the id and the label is an integer, the mark is the
				// number formatted in that numbering's style, so label "3" is rendered in that
				// style. Otherwise the label text is used as it is.
				if (context.GetNumberings().TryGetValue(id, out refSymbol) && int.TryParse(label, out refSymbolCode))
				{
					NumberStyle refNumberStyle = DocumentConverters.ParseNumberStyle(refSymbol.cepl());
					customMark = DocumentConverters.FormatNumbered(refSymbolCode, refNumberStyle);
				}
				else
					customMark = label;
			}
			else if (name == ResourceStrings.GetString(-1864985491))
			{
				// ToList runs the enumeration at this point, while this child is the current one,
				// before the loop moves on.
				contentBlocks.AddRange(ParagraphFactory.EnumerateFieldElements(reader, context).Select(x => x.GetBlock()).ToList());
			}
		}

		return new Note(context.bycj(), noteType, contentBlocks) {CustomMark = customMark};
	}

	private static string ReadSpaces(XmlElementReader reader)
	{
		// The default is one space, and a count attribute of "4" yields four spaces. int.Parse
		// throws on text that is not a number, and a negative count makes the string constructor
		// throw.
		int amount = 1;

		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864985512))
				amount = int.Parse(pair.Value, CultureInfo.InvariantCulture);
		}

		return new string(' ', amount);
	}

	private static InlineBuilder ReadStyleSpan(XmlElementReader reader, StyleResolver2 context)
	{
		var result = new InlineBuilder(context.bycj());

		string bgcolor = null;

		foreach (var pair in reader.GetAttributes())
		{
			if (pair.Key == ResourceStrings.GetString(-1864973187))
				bgcolor = pair.Value;
			else
				DocumentExtensions6.Touch(pair.Key);
		}

		// Child inlines are appended in order. bhew() is used when it is non-null, and bhev()
		// otherwise.
		foreach (var obj in ReadInlines(reader, context))
		{
			if (obj.bhew() == null)
				result.Append(obj.bhev());
			else
				result.Append(obj.bhew());
		}

		// Styling is applied only when the attribute value names an entry in context.GetFooters().
		// An absent or unknown value leaves the span unstyled.
		if (bgcolor != null && context.GetFooters().TryGetValue(bgcolor, out DefaultCharacterStyleResolver style))
		{
			result.Format = style.GetSettings();

			foreach (CharacterFormat format in result.GetCharacterFormats())
			{
				// The style's settings are merged into the TextStyle obtained from each character
				// format, and the result is stored back with cjjw.
				TextStyle newFormat = format.cjju().__nd877e7753c94ce28df2d920c();

				newFormat.MergeFrom(style.GetSettings());
				format.cjjw(newFormat);
			}
		}

		return result;
	}

	public static IEnumerable<ElementWrapper> ReadInlines(XmlElementReader reader, StyleResolver2 context)
	{
		// Nothing is read until the caller enumerates, because this is an iterator.
		foreach (string name in reader.GetChildContents())
		{
			// A child with a null name is wrapped directly from reader.Value.
			if (name == null)
			{
				yield return DocumentConverters.ToContentWrapper(reader.Value);
			}
			else if (name == ResourceStrings.GetString(-1864972873))
			{
				yield return DocumentConverters.ToContentWrapper(ShapeFactory.CreateLineShape(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864972894))
			{
				// CreateShape may return null, and such a child is skipped.
				Shape shape = ShapeFactory.CreateShape(reader, context);
				if (shape != null)
					yield return DocumentConverters.ToContentWrapper(shape);
			}
			else if (name == ResourceStrings.GetString(-1864972902))
			{
				yield return DocumentConverters.ToContentWrapper(ShapeFactory.CreatePicture(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864983319))
			{
				yield return DocumentConverters.ToContentWrapper(ShapeFactory.CreateGroup(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985301))
			{
				yield return DocumentConverters.ToContentWrapper(ReadCommentStart(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985263))
			{
				yield return DocumentConverters.ToContentWrapper(ReadCommentEnd(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985221))
			{
				yield return DocumentConverters.ToContentWrapper(ReadHyperlink(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985163))
			{
				yield return DocumentConverters.ToContentWrapper(ReadBookmarkStart(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985341))
			{
				yield return DocumentConverters.ToContentWrapper(ReadBookmarkEnd(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985173))
			{
				yield return DocumentConverters.ToContentWrapper(new SpecialCharacter(context.bycj(), SpecialCharacterType.LineBreak));
			}
			else if (name == ResourceStrings.GetString(-1864985211))
			{
				yield return DocumentConverters.ToContentWrapper(ReadNote(reader, context));
			}
			else if (name == ResourceStrings.GetString(-1864985234))
			{
				yield return DocumentConverters.ToContentWrapper(ReadSpaces(reader));
			}
			else if (name == ResourceStrings.GetString(-1864985099))
			{
				// The span's inlines are yielded one by one, which flattens the span into the
				// surrounding sequence.
				foreach (Inline obj in ReadStyleSpan(reader, context).GetInlines())
					yield return DocumentConverters.ToContentWrapper(obj);
			}
			else if (name == ResourceStrings.GetString(-1864985115))
			{
				yield return DocumentConverters.ToContentWrapper(new SpecialCharacter(context.bycj(), SpecialCharacterType.Tab));
			}
			else
			{
				// Any unmatched element name is handed to BuildField, and the child is dropped
				// when no field results.
				Field field = FieldFactory.BuildField(reader, context, name);
				if (field != null)
					yield return DocumentConverters.ToContentWrapper(field);
			}
		}
	}
}
