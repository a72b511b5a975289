using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using GemBox.Document.CustomMarkups;

namespace GemBox.Document
{
	public sealed class ContentPosition
	{
		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Element parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Int32 offset;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Boolean shouldConsumeLastCharacter;

		#endregion

		#region Constructors

		internal ContentPosition(Element parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Offsets 0 and Int32.MaxValue mark the start and the end of the parent and are accepted
		/// for any element. Any other offset is an index into the text of a Run parent, and a
		/// parent that is not a Run is rejected with ArgumentException.
		/// </summary>
		internal ContentPosition(Element parent, Int32 offset) : this(parent)
		{
			switch (offset)
			{
				case 0:
					break;
				case Int32.MaxValue:
					break;
				default:
					var run = parent as Run;

					if (run == null)
						throw new ArgumentException(ResourceStrings.GetString(-1865331925));

					// An offset equal to the run length is stored as Int32.MaxValue, so IsAtEnd
					// treats it as the end. For a run "abc", offset 3 becomes Int32.MaxValue while
					// offset 2 stays 2.
					if (offset == run.Text.Length)
						offset = Int32.MaxValue;

					break;
			}

			this.offset = offset;
		}

		/// <summary>
		/// insertAfter selects the end sentinel; otherwise the start is used.
		/// </summary>
		internal ContentPosition(Element parent, bool insertAfter, bool shouldConsumeLastCharacter) : this(parent, insertAfter ? Int32.MaxValue : 0)
		{
			this.shouldConsumeLastCharacter = shouldConsumeLastCharacter;
		}

		internal ContentPosition(Element parent, bool insertAfter) : this(parent, insertAfter, false)
		{
		}

		private ContentPosition(Element parent, Int32 offset, Boolean shouldConsumeLastCharacter)
		{
			this.parent = parent;
			this.offset = offset;
			this.shouldConsumeLastCharacter = shouldConsumeLastCharacter;
		}

		#endregion

		#region Static Fields and Constants

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly LoadOptions[] clipboardOptions = new LoadOptions[] { LoadOptions.RtfDefault, LoadOptions.HtmlDefault, LoadOptions.TxtDefault };

		#endregion

		#region Properties

		/// <summary>
		/// Gets the parent element of this content position.
		/// If the type of the parent element is <see cref="Run"/>, then inserting some content at this content position will insert that content at the same parent <see cref="Run"/> element by splitting it if
		/// necessary. If the type of a parent element is neither <b>Run</b>, nor <see cref="BlockContentControl"/>, then an exception will be thrown.
		/// </summary>
		public Element Parent => this.parent;

		#endregion

		#region Methods

		internal bool IsAtEnd()
		{
			return offset == Int32.MaxValue;
		}

		internal Int32 GetOffset()
		{
			return offset;
		}

		internal bool IsTrailing()
		{
			return shouldConsumeLastCharacter;
		}

		/// <summary>
		/// Content control formats take precedence. Otherwise this descends to the first or last
		/// child (the last when isLastPosition is set) until a Run is reached. Any other leaf gives
		/// null.
		/// </summary>
		internal static CharacterFormat? GetCharacterFormatAt(Element parent, bool isLastPosition)
		{
			var contentControl = parent as BlockContentControl;

			if (contentControl != null && contentControl.Properties.CharacterFormat != null)
				return contentControl.Properties.CharacterFormat;

			var inlineContentControl = parent as InlineContentControl;

			if (inlineContentControl != null && inlineContentControl.Properties.CharacterFormat != null)
				return inlineContentControl.Properties.CharacterFormat;

			var contentElement = parent as IContentElement;

			if (contentElement != null)
			{
				// Only the first content collection is examined, since the loop returns on its
				// first pass. An empty collection gives null.
				foreach (var content in contentElement.Content)
					return content.Count > 0 ? GetCharacterFormatAt(content[isLastPosition ? content.Count - 1 : 0], isLastPosition) : null;

				return null;
			}

			var run = parent as Run;

			if (run == null)
				return null;

			return run.CharacterFormat;
		}

		/// <summary>
		/// The paragraph is the parent itself, the first paragraph inside a block content control
		/// or table cell, or otherwise the nearest enclosing paragraph. With no paragraph, both
		/// results are null.
		/// </summary>
		internal static ParagraphFormat? GetParagraphFormatAt(Element parent, out CharacterFormat? paragraphCharacterFormat)
		{
			Paragraph? paragraph = null;
			ParagraphFormat? paragraphFormat = null;
			paragraphCharacterFormat = null;

			if (parent.ElementType == ElementType.Paragraph)
				paragraph = (Paragraph) parent;
			else if (parent.ElementType == ElementType.BlockContentControl || parent.ElementType == ElementType.TableCell)
				paragraph = (Paragraph) parent.GetChildElements(true, ElementType.Paragraph).FirstOrDefault();
			else
				paragraph = (Paragraph) parent.GetParentElements(ElementType.Paragraph).FirstOrDefault();

			if (paragraph != null)
			{
				paragraphFormat = paragraph.ParagraphFormat;
				paragraphCharacterFormat = paragraph.CharacterFormatForParagraphMark;
			}

			return paragraphFormat;
		}

		/// <summary>
		/// Keeps the parent and offset unchanged and sets the trailing flag. The private
		/// constructor skips the offset checks.
		/// </summary>
		internal ContentPosition Clone3()
		{
			return new ContentPosition(parent, offset, true);
		}

		internal ContentPosition InsertElement(Element element, ElementImporter context)
		{
			return ContentPositionVisitor.ApplyElement(this, element, context);
		}

		internal ContentSpan InsertElements(IEnumerable<Element> elements, ElementImporter? context, CloneOptions? cloneOptions)
		{
			return ContentPositionVisitor.ApplyElements(this, elements, context, cloneOptions);
		}

		/// <summary>
		/// Inserts the content from a specified content range after this content position.
		/// </summary>
		/// <param name="range">Content range to take the content from.</param>
		/// <returns>Content position at the end of the inserted range.</returns>
		public ContentPosition InsertRange(ContentRange range)
		{
			ArgumentValidator.ThrowIfNull(range, ResourceStrings.GetString(-1865331887));

			// When the parent is the document itself, the range is prepared against that document,
			// which is the document being inserted into.
			var elements = range.GetCloneableElementRangeForInsertHelper((this.parent.ElementType == ElementType.DocumentModel) ? (DocumentModel) this.parent : this.parent.Document, out var context);

			return InsertElements(elements, context, null).Anchor();
		}

		/// <summary>
		/// Loads the specified text after this content position.
		/// </summary>
		/// <param name="text">The text to load.</param>
		public ContentPosition LoadText(string text)
		{
			return LoadText(text, (CharacterFormat?) null);
		}

		/// <summary>
		/// Loads the specified text after this content position, using the specified character formatting for each letter.
		/// </summary>
		/// <param name="text">The text to load.</param>
		/// <param name="format">The character formatting.</param>
		/// <returns>Content position at the end of the loaded text.</returns>
		public ContentPosition LoadText(string text, CharacterFormat? format)
		{
			var parentCharacterFormat = GetCharacterFormatAt(parent, IsAtEnd());
			var paragraphFormat = GetParagraphFormatAt(parent, out var characterFormatForParagraphMark);

			return InsertTextWithFormat(text, format, parentCharacterFormat, paragraphFormat, characterFormatForParagraphMark);
		}

		internal ContentPosition InsertTextWithFormat(string text, CharacterFormat? format, CharacterFormat? parentCharacterFormat, ParagraphFormat? paragraphFormat, CharacterFormat? characterFormatForParagraphMark)
		{
			ContentPosition contentPosition = this;

			var context = new ElementImporter(null, null, paragraphFormat, characterFormatForParagraphMark);

			if (format != null)
			{
				// Checked before insertion, because the inserted text can add paragraphs to the
				// parent and would change the result.
				var isAddedToEmptyParagraph = parent.GetChildElements(true, ElementType.Paragraph).Any();

				contentPosition = contentPosition.InsertElements(ConvertTextContent(text, this.Parent.Document, format, parentCharacterFormat, paragraphFormat, characterFormatForParagraphMark).Cast<Element>(), context, null).Anchor();

				// Set paragraph formatting to empty paragraph when adding text with explicit character formatting.
				if (!isAddedToEmptyParagraph && paragraphFormat != null)
				{
					// The parent had no paragraph before the insert, so the first one found now
					// came from the inserted text.
					var paragraph = (Paragraph?) this.parent.GetChildElements(true, ElementType.Paragraph).FirstOrDefault();

					if (paragraph != null)
					{
						paragraph.CharacterFormatForParagraphMark = format.Clone();
						paragraph.ParagraphFormat = paragraphFormat.Clone();
					}
				}
			}
			else
			{
				// Format is null here, so items arrive as strings, Runs, Paragraphs or
				// SpecialCharacters. Each insert continues from the position the previous one
				// returned.
				foreach (var element in ConvertTextContent(text, parent.Document, format, parentCharacterFormat, paragraphFormat, characterFormatForParagraphMark))
					contentPosition = (element is string s)
						? ContentPositionVisitor.ApplyText(contentPosition, s, context)
						: contentPosition.InsertElement((Element) element, context);
			}

			return contentPosition;
		}

		/// <summary>
		/// Loads the specified plain text after this content position.
		/// </summary>
		/// <param name="text">The text to load.</param>
		/// <param name="options">The plain text load options.</param>
		/// <returns>Content position at the end of the loaded text.</returns>
		public ContentPosition LoadText(string text, TxtLoadOptions options)
		{
			return LoadText(text);
		}

		/// <summary>
		/// Splits text into plain segments and structural items, keeping their order. For
		/// "ab\r\ncd\t" it yields "ab", a Paragraph, "cd" and a Tab. Null or empty text yields
		/// nothing.
		/// </summary>
		private static IEnumerable<Object> ConvertTextContent(string text, DocumentModel document, CharacterFormat? addedCharacterFormat, CharacterFormat? parentCharacterFormat, ParagraphFormat? paragraphFormat, CharacterFormat? characterFormatForParagraphMark)
		{
			if (string.IsNullOrEmpty(text))
				yield break;

			var offset = 0;
			var count = 0;

			for (int i = 0; i < text.Length; i++)
			{
				var skipIncrementCount = false;
				var isParagraphMarker = false;
				SpecialCharacterType? specialType = null;

				switch (text[i])
				{
					case '\r':

						// CR followed by LF is one paragraph break. The LF is skipped here, and
						// the offset set below then moves past both characters.
						if (i + 1 < text.Length && text[i + 1] == '\n')
							i += 1;

						isParagraphMarker = true;
						break;
					case '\n':
						isParagraphMarker = true;
						break;
					case '\u000B':
						specialType = SpecialCharacterType.LineBreak;
						break;
					case '\u000E':
						specialType = SpecialCharacterType.ColumnBreak;
						break;
					case '\u000C':
						specialType = SpecialCharacterType.PageBreak;
						break;
					case '\t':
						specialType = SpecialCharacterType.Tab;
						break;
				}

				if (isParagraphMarker || specialType != null)
				{
					if (count > 0)
					{
						// With no explicit format, a segment starting at index 0 gets no format
						// and stays a string, so it takes the formatting of the place it is
						// inserted. Later segments get a copy of the parent format.
						yield return CreateTextContentForPosition(text, offset, count, document, addedCharacterFormat ?? ((offset == 0) ? null : parentCharacterFormat));
						count = 0;
					}

					if (isParagraphMarker)
						yield return new Paragraph(document) { ParagraphFormat = paragraphFormat?.Clone(), CharacterFormatForParagraphMark = characterFormatForParagraphMark?.Clone() };
					else
						yield return new SpecialCharacter(document, specialType!.Value);

					// The marker character is never part of a segment. The next segment starts
					// just after it, and the marker is not added to the count.
					offset = i + 1;
					skipIncrementCount = true;
				}

				if (!skipIncrementCount)
					count += 1;
			}

			if (count > 0)
				yield return CreateTextContentForPosition(text, offset, count, document, addedCharacterFormat ?? ((offset == 0) ? null : parentCharacterFormat));
		}

		/// <summary>
		/// The caller passes a string result to ApplyText. A Run result carries its own cloned
		/// format, so the caller's format object is not shared.
		/// </summary>
		private static object CreateTextContentForPosition(string text, int offset, int count, DocumentModel document, CharacterFormat? characterFormat)
		{
			text = text.Substring(offset, count);

			if (characterFormat != null)
				return new Run(document, text) { CharacterFormat = characterFormat.Clone() };

			return text;
		}

		/// <summary>
		/// Loads the specified HTML after this content position.
		/// </summary>
		/// <param name="html">The HTML to load.</param>
		/// <param name="options">The HTML load options.</param>
		/// <returns>Content position at the end of the loaded text.</returns>
		public ContentPosition LoadText(string html, HtmlLoadOptions? options)
		{
			if (options == null)
				options = LoadOptions.HtmlDefault;

			var parser = BuildHtmlLoadState(options);

			return LoadHtmlBlocks(html, options, parser);
		}

		internal FormatSnapshot BuildHtmlLoadState(HtmlLoadOptions options)
		{
			var section = this.parent.GetParentElements(ElementType.Section).FirstOrDefault() as Section;
			// Without an enclosing section, a new default PageSetup is used.
			var pageSetup = section?.PageSetup ?? new PageSetup();

			// With neither inherit option set, the snapshot carries only the page setup, so the
			// imported HTML keeps its own formatting.
			if (!options.InheritCharacterFormat && !options.InheritParagraphFormat)
			{
				var emptyParser = new FormatSnapshot();
				emptyParser.SetPageSetup(pageSetup);
				return emptyParser;
			}

			var document = this.Parent.Document;
			// Falls back to the document defaults when no paragraph is found. The character format
			// then falls back further to the paragraph mark format.
			var paragraphFormat = GetParagraphFormatAt(this.Parent, out var characterFormatForParagraphMark) ?? document.DefaultParagraphFormat;

			if (characterFormatForParagraphMark == null)
				characterFormatForParagraphMark = document.DefaultCharacterFormat;

			var characterFormat = GetCharacterFormatAt(this.Parent, IsAtEnd()) ?? characterFormatForParagraphMark;

			var parser = new FormatSnapshot();
			parser.SetCharacterFormat(options.InheritCharacterFormat ? characterFormat : null);
			parser.SetParagraphFormat(options.InheritParagraphFormat ? paragraphFormat : null);
			// The paragraph mark format follows InheritParagraphFormat, not
			// InheritCharacterFormat.
			parser.SetSecondaryCharacterFormat(options.InheritParagraphFormat ? characterFormatForParagraphMark : null);
			parser.SetPageSetup(pageSetup);
			return parser;
		}

		internal ContentPosition LoadHtmlBlocks(string html, HtmlLoadOptions options, FormatSnapshot parser)
		{
			var blocks = HtmlImporter.ParseFragment(html, this.Parent.Document, options, parser, out var isAddedToEmptyParagraph);

			// When nothing is parsed, the document is left unchanged and this same position is
			// returned.
			if (blocks.Count == 0)
				return this;

			// When isAddedToEmptyParagraph is false, only the inlines of the first parsed block
			// are inserted, so that block is cast to Paragraph.
			return InsertElements(isAddedToEmptyParagraph
					? blocks.Cast<Element>()
					: ((Paragraph) blocks[0]).Inlines.Cast<Element>()
				, null, null).Anchor();
		}

		/// <summary>
		/// Loads the specified RTF after this content position.
		/// </summary>
		/// <param name="text">The RTF to load.</param>
		/// <param name="options">The RTF load options.</param>
		/// <returns>Content position at the end of the loaded text.</returns>
		public ContentPosition LoadText(string text, RtfLoadOptions options)
		{
			ArgumentValidator.ThrowIfNull(options, ResourceStrings.GetString(-1865254999));

			var elements = RtfDocumentLoader.LoadElements(text, options);

			return InsertElements(elements, null, null).Anchor();
		}

		/// <summary>
		/// Loads the specified Markdown after this content position.
		/// </summary>
		/// <param name="markdown">The Markdown text to load.</param>
		/// <param name="options">The Markdown load options.</param>
		/// <returns>Content position at the end of the loaded text.</returns>
		public ContentPosition LoadText(string markdown, MarkdownLoadOptions? options)
		{
			var blocks = MarkdownDeserializer.ParseToBlocks(markdown, this.Parent.Document, options);

			if (blocks.Count == 0)
				return this;

			return InsertElements(blocks.Cast<Element>(), null, null).Anchor();
		}

		/// <summary>
		/// Loads the content from the <see cref="System.Windows.IDataObject"/> of the <see cref="System.Windows.Clipboard"/>.
		/// </summary>
		/// <param name="listOfOptions">A collection of all possible formats that can be loaded depending on the <see cref="System.Windows.IDataObject"/> formats. Order matters.</param>
		/// <exception cref="ArgumentNullException">If clipboard data could not be loaded because the <see cref="System.Windows.IDataObject"/> of the <see cref="System.Windows.Clipboard"/> is not allowed to be loaded.</exception>
		[Obsolete("Clipboard is supported only on WPF platforms (Windows OS).", true)]
		public void LoadFromClipboard(params LoadOptions[] listOfOptions)
		{
			ArgumentValidator.ThrowIfNull(listOfOptions, ResourceStrings.GetString(-1865331899));

			// An empty list falls back to RTF, then HTML, then plain text, in that order.
			if (listOfOptions.Length == 0)
				LoadFromClipboard((IEnumerable<LoadOptions>) clipboardOptions);
			else
				LoadFromClipboard((IEnumerable<LoadOptions>) listOfOptions);
		}

		/// <summary>
		/// Loads the content from the <see cref="System.Windows.IDataObject"/> of the <see cref="System.Windows.Clipboard"/>.
		/// </summary>
		/// <param name="listOfOptions">A collection of all possible formats that can be loaded depending on the <see cref="System.Windows.IDataObject"/> formats. Order matters.</param>
		/// <exception cref="ArgumentNullException">If clipboard data could not be loaded because the <see cref="System.Windows.IDataObject"/> of the <see cref="System.Windows.Clipboard"/> is not allowed to be loaded.</exception>
		[Obsolete("Clipboard is supported only on WPF platforms (Windows OS).", true)]
		public void LoadFromClipboard(IEnumerable<LoadOptions> listOfOptions)
		{
			// Always throws on this platform, whatever options are passed.
			throw new PlatformNotSupportedException(ComponentInfo.Title + ResourceStrings.GetString(-1865331791));
		}

		private static string GetRtf(string text)
		{
			return Regex.Replace(text, ResourceStrings.GetString(-1865331809), string.Empty, RegexOptions.Multiline).TrimStart();
		}

		[Obsolete("Use 'GemBox.Document.ContentPosition.LoadText(System.String)' instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ContentPosition InsertText(string text)
		{
			return LoadText(text);
		}

		[Obsolete("Use 'GemBox.Document.ContentPosition.LoadText(System.String, GemBox.Document.CharacterFormat)' instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ContentPosition InsertText(string text, CharacterFormat? format)
		{
			return LoadText(text, format);
		}

		#endregion
	}
}
