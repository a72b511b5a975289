/*
 * Turns the inline content of a document model into HTML markup through an XmlContentWriter: runs,
 * tabs, breaks, bookmarks, hyperlinks, form and other fields, notes, pictures, text boxes and
 * drawings. WriteInlines and WriteInline are the entry points, and WriteInline dispatches on the
 * element type. Nested block content, such as text box bodies, block-level field results and
 * sections, is handed to the HtmlDocumentWriter, which can call back in for its paragraphs. Tab
 * markup is buffered in pendingTabs and written only when a following element calls
 * FlushPendingText, while tabIndex walks the paragraph's tab stops; Reset clears both. Shapes,
 * canvases and charts are rendered to PNG with paginator contexts built once in the constructor,
 * then written through the picture path.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using GemBox.Document;
using GemBox.Document.CustomMarkups;
using GemBox.Document.Drawing;

/// <summary>
/// Keeps some state of its own: the tab buffer, the tab stop position, the hyperlink flag and the
/// note anchor cache. The writers, options, picture cache, list map, field context and note
/// numbering come from the caller.
/// </summary>
internal sealed class DocumentHtmlWriter2
{
	private readonly XmlContentWriter fileWriter;
	private readonly HtmlDocumentWriter blockWriter;
	private readonly DocumentModel model;
	private readonly HtmlSaveOptions options;
	/// <summary>
	/// Picture cache shared with the caller and keyed by stream.
	/// PictureCacheExtensions.GetOrAddResource adds entries on first use, so even the early-exit
	/// test in WritePicture can fill it.
	/// </summary>
	private readonly Dictionary<Stream, ImageDescriptor> pictureIndexes;
	/// <summary>
	/// Tab markup from AppendTab that has not been written yet. It is flushed before the next run,
	/// field, picture, text box, hyperlink, bookmark or drawn picture, and discarded on breaks and
	/// by Reset.
	/// </summary>
	private readonly StringBuilder pendingTabs;
	private readonly bool exportImages;
	private readonly bool inlineImages;
	private readonly ListItemMap listItemMap;
	private readonly FieldContext fieldContext;
	private readonly PaginatorOptions paginatorOptions;
	private readonly DocumentLayoutBuilder paginatorPageContext;
	private readonly Paginator paginatorGlobalContext;
	private readonly NoteNumbering2 note;
	private readonly Func<ImageDescriptor, string> generateImageUrl;
	/// <summary>
	/// Per-writer cache of note anchor names built by GetNoteMarkAndContent: Key is the mark anchor
	/// and Value the content anchor.
	/// </summary>
	private readonly Dictionary<Note, KeyValuePair<string, string>> notes;
	/// <summary>
	/// Index of the next tab stop to use from the current paragraph format. It advances once per
	/// tab while stops remain and is set back to zero on breaks and by Reset.
	/// </summary>
	private int tabIndex;
	/// <summary>
	/// True only while a hyperlink's display inlines are being written, so that WriteBookmarkStart
	/// can skip anchors there.
	/// </summary>
	private bool insideHyperlink;

	public DocumentHtmlWriter2(XmlContentWriter writer, HtmlDocumentWriter documentWriter, DocumentModel document, HtmlSaveOptions saveOptions, Func<ImageDescriptor, string> imageUrlGenerator, Dictionary<Stream, ImageDescriptor> pictures, bool exportPictures, bool embedPictures, ListItemMap listItems, FieldContext fields, NoteNumbering2 noteNumbering)
	{
		this.fileWriter = writer;
		this.blockWriter = documentWriter;
		this.model = document;
		this.options = saveOptions;
		this.generateImageUrl = imageUrlGenerator;
		this.pictureIndexes = pictures;
		this.pendingTabs = new StringBuilder();
		this.exportImages = exportPictures;
		this.inlineImages = embedPictures;
		this.listItemMap = listItems;
		this.fieldContext = fields;
		this.note = noteNumbering;
		this.notes = new Dictionary<Note, KeyValuePair<string, string>>();
		this.paginatorOptions = new PaginatorOptions();
		// The paginator context pair is created once here and reused by WriteDrawing for every
		// shape, canvas and chart it renders.
		this.paginatorPageContext = document.ckae(this.paginatorOptions, null, false, false, false, out this.paginatorGlobalContext, listItems);
	}

	/// <summary>
	/// Writes each inline in order with its paragraph format; it is also re-entered for content
	/// controls and hyperlink display text.
	/// </summary>
	public void WriteInlines(InlineCollection inlines, ParagraphFormat paragraphFormat)
	{
		foreach (Inline item in inlines)
			this.WriteInline(item, paragraphFormat);

		// An empty collection, or one whose last inline is a line break, gets a fixed raw fragment
		// after the inlines; pending tabs are not flushed here.
		if (inlines.Count == 0 || (inlines.Last() is SpecialCharacter lastCharacter && lastCharacter.CharacterType == SpecialCharacterType.LineBreak))
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339006));
	}

	/// <summary>
	/// Element types the switch does not name, such as bookmark ends, produce no output.
	/// </summary>
	public void WriteInline(Inline inline, ParagraphFormat paragraphFormat)
	{
		switch (inline.ElementType)
		{
			case ElementType.Run:
				this.WriteRun((Run)inline, paragraphFormat);
				break;
			case ElementType.SpecialCharacter:
				this.WriteSpecialCharacter((SpecialCharacter)inline, paragraphFormat);
				break;
			case ElementType.BookmarkStart:
				this.WriteBookmarkStart((BookmarkStart)inline);
				break;
			case ElementType.Hyperlink:
				this.WriteHyperlink((Hyperlink)inline, paragraphFormat);
				break;
			case ElementType.Field:
				this.WriteField((Field)inline, paragraphFormat);
				break;
			case ElementType.Picture:
				this.WritePicture((Picture)inline);
				break;
			case ElementType.TextBox:
				this.WriteTextBox((TextBox)inline);
				break;
			case ElementType.InlineContentControl:
				this.WriteInlines(((InlineContentControl)inline).Inlines, paragraphFormat);
				break;
			// A group is flattened: each drawing inside is dispatched again as an inline, so
			// nested groups recurse.
			case ElementType.Group:
				foreach (DrawingElement item in ((Group)inline).Drawings)
					this.WriteInline(item, paragraphFormat);
				break;
			case ElementType.Note:
			{
				var noteElement = (Note)inline;
				var noteMarkAndContent = this.GetNoteMarkAndContent(noteElement);
				// The body reference uses the mark assigned by the note numbering, links to the
				// Key anchor and is named by the Value anchor. WriteSpecialCharacter writes the
				// note's own mark with the two swapped, so the two anchors point at each other.
				this.WriteNoteReference(this.note.AssignMark(noteElement), noteElement.CharacterFormat, noteMarkAndContent.Key, noteMarkAndContent.Value);
				break;
			}
			// Shapes, canvases and charts are rendered as images and written as pictures by
			// WriteDrawing.
			case ElementType.Shape:
			case ElementType.Canvas:
			case ElementType.Chart:
				this.WriteDrawing((DrawingElement)inline);
				break;
		}
	}

	/// <summary>
	/// Starts tab-stop counting over from the first stop and discards tab markup that was never
	/// flushed.
	/// </summary>
	public void Reset()
	{
		this.tabIndex = 0;
		this.pendingTabs.Remove(0, this.pendingTabs.Length);
	}

	/// <summary>
	/// Unless styles are ignored, the image is wrapped in an element. Output order is wrapper
	/// start, optional positioning and nested element, the image, then the closing markup from
	/// WriteShapeEnd.
	/// </summary>
	private void WritePicture(Picture picture)
	{
		// Skips the picture when image export is off or its metadata's ckhd() is true. It is also
		// skipped when nothing could be written: no embeddable online video (or embedding off), no
		// kept link, and a cached resource with PictureFormat.None. The cache lookup is reached
		// only when the earlier tests leave the outcome open, and it adds the picture to the
		// shared cache.
		if (!this.exportImages || (picture.HasCustomMetadata() && picture.Metadata.ckhd()) || ((string.IsNullOrEmpty(picture.OnlineVideo?.EmbeddedHtml) || !this.options.EmbedOnlineVideos) && (!this.options.KeepImageLinks || string.IsNullOrEmpty(picture.Link)) && PictureCacheExtensions.GetOrAddResource(this.pictureIndexes, picture).GetFormat() == PictureFormat.None))
			return;

		// Buffered tabs go out before the picture so they keep their place in the text.
		this.FlushPendingText();

		var layout = picture.Layout;
		// Only floating layouts with Through or Tight wrapping, or anchored vertically to the
		// page, count as non-block; see IsBlockLayout.
		var isBlock = IsBlockLayout(layout);
		// Point sizes become whole pixels; Convert.ToInt32 rounds to nearest, with halves going to
		// the even integer.
		var intWidth = Convert.ToInt32(LengthUnitConverter.Convert(layout.Size.Width, LengthUnit.Point, LengthUnit.Pixel));
		var intHeight = Convert.ToInt32(LengthUnitConverter.Convert(layout.Size.Height, LengthUnit.Point, LengthUnit.Pixel));

		// With IgnoreStyles the image is written bare, with no wrapper, positioning or closing
		// markup.
		if (this.options.IgnoreStyles)
		{
			this.WriteImage(picture, intWidth, intHeight, isBlock);
			return;
		}

		// Non-block pictures get the same raw fragment before the wrapper opens and again just
		// before it closes.
		if (!isBlock)
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339575));

		// Top-and-bottom wrapping uses the wrapper tag that text boxes use. Every other layout
		// uses the tag that GetRunTagName returns by default.
		var isPositionedVertically = layout.IsFloating && ((FloatingLayout)layout).WrappingStyle == TextWrappingStyle.TopAndBottom;
		this.fileWriter.StartElement(isPositionedVertically ? ResourceStrings.GetString(-1865338980) : ResourceStrings.GetString(-1865339459));

		var parentIsAnchorSquare = false;
		// Only block layouts get positioning. parentIsAnchorSquare reports whether a nested
		// element was opened that WriteShapeEnd must close.
		if (isBlock)
			this.WritePositionStyle(picture, intWidth, intHeight, out parentIsAnchorSquare);

		this.WriteImage(picture, intWidth, intHeight, isBlock);

		if (isBlock)
			this.WriteShapeEnd(picture, parentIsAnchorSquare);
		else
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339575));

		this.fileWriter.EndElement();
	}

	/// <summary>
	/// Writes one image element, or the raw online video HTML in its place when embedding applies;
	/// in that case no size, description or style is written.
	/// </summary>
	private void WriteImage(Picture picture, int width, int height, bool isBlock)
	{
		var onlineVideo = picture.OnlineVideo?.EmbeddedHtml;
		if (!string.IsNullOrEmpty(onlineVideo) && this.options.EmbedOnlineVideos)
		{
			this.fileWriter.WriteRawContent(onlineVideo);
			return;
		}

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865339486));

		// A kept link wins over the cached image data.
		if (this.options.KeepImageLinks && !string.IsNullOrEmpty(picture.Link))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865415803), picture.Link);
		else
		{
			var pictureIndex = PictureCacheExtensions.GetOrAddResource(this.pictureIndexes, picture);
			// Inline mode builds the source from a resource prefix, the format text from
			// FormatHelper.amlc, a second resource string and the base64 bytes. Otherwise the
			// caller's URL generator supplies the address.
			var src = this.inlineImages
				? ResourceStrings.GetString(-1865283787) + FormatHelper.amlc(pictureIndex.GetFormat()) + ResourceStrings.GetString(-1865283783) + Convert.ToBase64String(pictureIndex.GetData())
				: this.generateImageUrl(pictureIndex);

			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865415803), src);
		}

		// The description becomes an attribute only when custom metadata exists and the
		// description is non-empty.
		if (picture.HasCustomMetadata() && !string.IsNullOrEmpty(picture.Metadata.Description))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865409394), picture.Metadata.Description);

		// Width and height are the pixel values from the caller and are written even when styles
		// are ignored.
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865258715), width);
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865258711), height);

		if (!this.options.IgnoreStyles)
		{
			// Square wrapping on a block floating picture adds two fixed attributes, one of them
			// the number 12.
			if (isBlock && picture.Layout.IsFloating && ((FloatingLayout)picture.Layout).WrappingStyle == TextWrappingStyle.Square)
			{
				this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865339480), 12);
				this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865339493), ResourceStrings.GetString(-1865406415));
			}

			// The style text collects fill, outline, layout and transform parts; an empty result
			// writes no style attribute.
			var style = StringBuilderPool.btwh(16);
			if (picture.Fill is SolidColorBrush brush)
				style.Append(CultureInfo.InvariantCulture, string.Concat(ResourceStrings.GetString(-1865339505), ColorFormatter.abbn(brush.Color), ResourceStrings.GetString(-1865223504)));

			// The outline width is written in invariant culture between the outline resource
			// strings, followed by the outline colour.
			if (picture.Outline.Fill is SolidColorBrush outlineBrush)
				style.Append(CultureInfo.InvariantCulture, string.Concat(ResourceStrings.GetString(-1865339418), picture.Outline.Width.ToString(CultureInfo.InvariantCulture), ResourceStrings.GetString(-1865339416), ColorFormatter.abbn(outlineBrush.Color), ResourceStrings.GetString(-1865223504)));

			// Floating layout settings go into the same style string as integers; see
			// AppendLayoutProperties.
			this.AppendLayoutProperties(picture.Layout, style);

			var transform = picture.Layout.Transform;
			var angle = transform.Rotation;
			var flipHorizontal = transform.FlipHorizontal;
			var flipVertical = transform.FlipVertical;
			// Transform parts share one resource prefix and end with a semicolon. Example:
			// rotation 90 with a horizontal flip appends the prefix, the rotation text around
			// "90", the horizontal flip text, then ';'.
			if (angle != 0.0 || flipHorizontal || flipVertical)
			{
				style.Append(ResourceStrings.GetString(-1865339449));
				if (angle != 0.0)
					style.Append(CultureInfo.InvariantCulture, string.Concat(ResourceStrings.GetString(-1865339850), angle.ToString(CultureInfo.InvariantCulture), ResourceStrings.GetString(-1865339865)));
				if (flipHorizontal)
					style.Append(ResourceStrings.GetString(-1865339860));
				if (flipVertical)
					style.Append(ResourceStrings.GetString(-1865339878));
				style.Append(';');
			}

			var styleValue = StringBuilderPool.btwj(style);
			if (styleValue.Length > 0)
				this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), styleValue);
		}

		this.fileWriter.EndElement();
	}

	/// <summary>
	/// Writes positioning for block shapes into the element the caller already started; only
	/// floating layouts produce anything.
	/// </summary>
	private void WritePositionStyle(Shape shape, int width, int height, out bool parentIsAnchorSquare)
	{
		parentIsAnchorSquare = false;
		var style = StringBuilderPool.btwh(16);

		if (shape.Layout.IsFloating)
		{
			var layout = (FloatingLayout)shape.Layout;
			// Top-and-bottom wrapping writes raw fragments straight into the element, with a
			// middle fragment when the shape is positioned right. The style builder stays empty,
			// so no style attribute follows the raw content.
			if (layout.WrappingStyle == TextWrappingStyle.TopAndBottom)
			{
				this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339896));
				if (layout.HorizontalPosition.PositionType == HorizontalPositionType.Right)
					this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339834));
				this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339741));
			}
			else if (layout.WrappingStyle == TextWrappingStyle.InFrontOfText || layout.WrappingStyle == TextWrappingStyle.BehindText)
			{
				// In-front and behind wrapping start the style with a fixed part plus the pixel
				// width and height. Square and other wrapping styles write nothing here.
				style.Append(ResourceStrings.GetString(-1865339736));
				style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865339663), width, height);

				// Center and the default case only add to the style. Left or right placement not
				// relative to the page first writes a fixed style on the caller's element. It then
				// opens a nested element (the text box tag for text boxes, otherwise the default
				// run tag) and sets parentIsAnchorSquare, so the style built here lands on that
				// nested element.
				switch (layout.HorizontalPosition.PositionType)
				{
					case HorizontalPositionType.Center:
						style.Append(ResourceStrings.GetString(-1865339695));
						break;
					case HorizontalPositionType.Left:
						if (layout.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page)
						{
							this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865342168));
							this.fileWriter.StartElement(shape is TextBox ? ResourceStrings.GetString(-1865338980) : ResourceStrings.GetString(-1865339459));
							parentIsAnchorSquare = true;
						}
						style.Append(ResourceStrings.GetString(-1865342094));
						break;
					case HorizontalPositionType.Right:
						if (layout.HorizontalPosition.RelativeTo != HorizontalPositionAnchor.Page)
						{
							this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865342168));
							this.fileWriter.StartElement(shape is TextBox ? ResourceStrings.GetString(-1865338980) : ResourceStrings.GetString(-1865339459));
							parentIsAnchorSquare = true;
						}
						style.Append(ResourceStrings.GetString(-1865342122));
						break;
					default:
						// Other position types use the numeric offset, converted from points to
						// rounded pixels.
						style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342136), Convert.ToInt32(LengthUnitConverter.Convert(layout.HorizontalPosition.Value, LengthUnit.Point, LengthUnit.Pixel)));
						break;
				}

				// Writes 9999 for InFrontOfText and -9999 for BehindText through the same format
				// string.
				style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342033), layout.WrappingStyle == TextWrappingStyle.InFrontOfText ? 9999 : -9999);
			}
		}

		var styleValue = StringBuilderPool.btwj(style);
		if (styleValue.Length > 0)
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), styleValue);
	}

	/// <summary>
	/// Appends every floating layout setting as an integer; non-floating layouts add nothing. Enum
	/// values are cast to their underlying int, and position values are truncated toward zero, so
	/// 12.7 points becomes 12.
	/// </summary>
	private void AppendLayoutProperties(Layout layout, StringBuilder style)
	{
		if (!(layout is FloatingLayout l))
			return;

		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342052), (int)l.HorizontalPosition.RelativeTo);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865341978), (int)l.HorizontalPosition.PositionType);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342002), (int)l.HorizontalPosition.Value);

		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342418), (int)l.VerticalPosition.RelativeTo);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342454), (int)l.VerticalPosition.PositionType);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342380), (int)l.VerticalPosition.Value);

		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342282), (int)l.WrappingStyle);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342296), l.ckua() ? 1 : 0);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342323), l.ckuc() ? 1 : 0);

		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342237), (int)l.WrapText);
		// ckue() is nullable, and its part is written only when it has a value.
		if (l.ckue().HasValue)
			style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342246), l.ckue());

		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342661), l.ckug() ? 1 : 0);
		style.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865342691), l.ckui() ? 1 : 0);
	}

	/// <summary>
	/// Closes what WritePositionStyle opened: first the top-and-bottom raw fragment, then the
	/// nested element if one was started. The caller still ends its own wrapper afterwards.
	/// </summary>
	private void WriteShapeEnd(Shape shape, bool parentIsAnchorSquare)
	{
		if (shape.Layout is FloatingLayout l && l.WrappingStyle == TextWrappingStyle.TopAndBottom)
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865342606));

		if (parentIsAnchorSquare)
			this.fileWriter.EndElement();
	}

	/// <summary>
	/// Follows the same wrapper, positioning and closing sequence as WritePicture. It always uses
	/// the text box tag for the wrapper and writes the body through WriteTextBoxContent.
	/// </summary>
	private void WriteTextBox(TextBox textBox)
	{
		this.FlushPendingText();

		var layout = textBox.Layout;
		var isBlock = IsBlockLayout(layout);
		var intWidth = Convert.ToInt32(LengthUnitConverter.Convert(layout.Size.Width, LengthUnit.Point, LengthUnit.Pixel));
		var intHeight = Convert.ToInt32(LengthUnitConverter.Convert(layout.Size.Height, LengthUnit.Point, LengthUnit.Pixel));

		if (this.options.IgnoreStyles)
		{
			this.WriteTextBoxContent(textBox, intWidth, intHeight, isBlock);
			return;
		}

		if (!isBlock)
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339575));
		this.fileWriter.StartElement(ResourceStrings.GetString(-1865338980));
		// Inline text boxes get a fixed style on the wrapper before any positioning.
		if (!textBox.Layout.IsFloating)
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865342615));

		var parentIsAnchorSquare = false;
		if (isBlock)
			this.WritePositionStyle(textBox, intWidth, intHeight, out parentIsAnchorSquare);

		this.WriteTextBoxContent(textBox, intWidth, intHeight, isBlock);

		if (isBlock)
			this.WriteShapeEnd(textBox, parentIsAnchorSquare);
		else
			this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865339575));
		this.fileWriter.EndElement();
	}

	/// <summary>
	/// The inner element holds the box's own CSS and its blocks. The blocks go back through the
	/// HtmlDocumentWriter with both flags false, which may call this writer again for the
	/// paragraphs inside.
	/// </summary>
	private void WriteTextBoxContent(TextBox textBox, int width, int height, bool isBlock)
	{
		this.fileWriter.StartElement(ResourceStrings.GetString(-1865338980));
		if (!this.options.IgnoreStyles)
			CssStyleWriter.WriteTextBoxStyle(this.fileWriter, textBox, width, height, isBlock);
		this.blockWriter.WriteBlocks(textBox.Blocks, false, false);
		this.fileWriter.EndElement();
	}

	/// <summary>
	/// With UseSemanticElements, superscript is checked first, so a run marked both superscript and
	/// subscript gets the superscript tag. Without that option every run gets the default tag.
	/// </summary>
	private string GetRunTagName(Run run)
	{
		if (!this.options.UseSemanticElements)
			return ResourceStrings.GetString(-1865339459);

		if (run.CharacterFormat.Superscript)
			return ResourceStrings.GetString(-1865342536);

		return run.CharacterFormat.Subscript ? ResourceStrings.GetString(-1865342546) : ResourceStrings.GetString(-1865339459);
	}

	private void WriteRun(Run run, ParagraphFormat parentParagraphFormat)
	{
		this.FlushPendingText();

		var runTagName = this.GetRunTagName(run);
		this.fileWriter.StartElement(runTagName);
		if (!this.options.IgnoreStyles)
			CssStyleWriter.WriteCharacterStyle(this.fileWriter, run.CharacterFormat, this.model.DefaultCharacterFormat, this.options, parentParagraphFormat);

		// When cmbs yields a Paragraph, a direction attribute is written only for a right-to-left
		// run in a paragraph that is not right-to-left. Without a paragraph, any right-to-left run
		// gets it.
		var parentParagraph = parentParagraphFormat.cmbs as Paragraph;
		if (parentParagraph != null)
		{
			if (parentParagraph.ParagraphFormat.RightToLeft == false && run.CharacterFormat.RightToLeft)
				this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865289636), ResourceStrings.GetString(-1865397064));
		}
		else
		{
			if (run.CharacterFormat.RightToLeft)
				this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865289636), ResourceStrings.GetString(-1865397064));
		}

		// Text takes the raw path when it contains the resource substring or when either
		// StringExtensions check with a space holds; all other text goes through WriteValue.
		if (run.Text.Contains(ResourceStrings.GetString(-1865163501)) || StringExtensions.cvja(run.Text, ' ') || StringExtensions.cviy(run.Text, ' '))
		{
			// SecurityElement.Escape replaces the five XML special characters before the raw
			// write, and the substring replacement then runs on the escaped text.
			var escapedText = SecurityElement.Escape(run.Text);
			if (StringExtensions.cvja(escapedText, ' ') || StringExtensions.cviy(escapedText, ' '))
				escapedText = ReplaceEdgeSpaces(escapedText);

			this.fileWriter.WriteRawContent(escapedText.Replace(ResourceStrings.GetString(-1865163501), ResourceStrings.GetString(-1865342572)));
		}
		else
		{
			this.fileWriter.WriteValue(run.Text);
		}

		this.fileWriter.EndElement();
	}

	private void WriteSpecialCharacter(SpecialCharacter character, ParagraphFormat paragraphFormat)
	{
		switch (character.CharacterType)
		{
			// All three break kinds drop unflushed tab markup and reset tabIndex, so tabs after a
			// break start again from the paragraph's first tab stop.
			case SpecialCharacterType.LineBreak:
			case SpecialCharacterType.ClearedLineBreak:
				this.pendingTabs.Remove(0, this.pendingTabs.Length);
				this.fileWriter.WriteEmptyElement(ResourceStrings.GetString(-1865398413));
				this.tabIndex = 0;
				break;
			case SpecialCharacterType.PageBreak:
				this.pendingTabs.Remove(0, this.pendingTabs.Length);
				// Page and column breaks share the opening and closing fragments and differ only
				// in the styled middle part, which IgnoreStyles leaves out.
				this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865342586) +
					(!this.options.IgnoreStyles ? ResourceStrings.GetString(-1865342580) : string.Empty) +
					ResourceStrings.GetString(-1865342507));
				this.tabIndex = 0;
				break;
			case SpecialCharacterType.ColumnBreak:
				this.pendingTabs.Remove(0, this.pendingTabs.Length);
				this.fileWriter.WriteRawContent(ResourceStrings.GetString(-1865342586) +
					(!this.options.IgnoreStyles ? ResourceStrings.GetString(-1865342500) : string.Empty) +
					ResourceStrings.GetString(-1865342507));
				this.tabIndex = 0;
				break;
			// Tabs are only buffered here; they reach the output when the next element flushes
			// them.
			case SpecialCharacterType.Tab:
				this.AppendTab(character.CharacterFormat, paragraphFormat);
				break;
			case SpecialCharacterType.NoteMark:
				// The mark sits inside its note, so the first Note ancestor supplies the anchors.
				// The fallback mark is used when no note numbering was supplied.
				var parentNote = (Note)character.GetParentElements(ElementType.Note).First();
				var noteMarkAndContent = this.GetNoteMarkAndContent(parentNote);
				this.WriteNoteReference(this.note?.GetCurrentMark() ?? ResourceStrings.GetString(-1865223900),
					character.CharacterFormat, noteMarkAndContent.Value, noteMarkAndContent.Key);
				break;
		}
	}

	private void WriteBookmarkStart(BookmarkStart bookmarkStart)
	{
		if (this.insideHyperlink)
			return;

		// Only bookmarks that resolve in the document, have an end and have a non-empty name are
		// written, as an empty anchor named after the bookmark.
		var bookmark = bookmarkStart.Document.Bookmarks[bookmarkStart.Name];
		if (bookmark == null || bookmark.End == null || string.IsNullOrEmpty(bookmarkStart.Name))
			return;

		this.FlushPendingText();

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865222754));
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865257806), bookmarkStart.Name);
		this.fileWriter.EndElement();
	}

	private void WriteHyperlink(Hyperlink hyperlink, ParagraphFormat paragraphFormat)
	{
		this.FlushPendingText();

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865222754));

		// The href comes from an invariant format string with an optional bookmark prefix and the
		// address; an empty address leaves out the href.
		if (!string.IsNullOrEmpty(hyperlink.Address))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865291000), string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865413489),
				hyperlink.IsBookmarkLink ? ResourceStrings.GetString(-1865220759) : string.Empty, hyperlink.Address));
		if (!string.IsNullOrEmpty(hyperlink.ScreenTip))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865214050), hyperlink.ScreenTip);

		if (!string.IsNullOrEmpty(hyperlink.TargetFrame))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865155978), hyperlink.TargetFrame);

		// A fixed style attribute is added unless styles are ignored.
		if (!this.options.IgnoreStyles)
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865342926));

		this.insideHyperlink = true;	// Bookmarks inside hyperlink are ignored.
		this.WriteInlines(hyperlink.DisplayInlines, paragraphFormat);
		this.insideHyperlink = false;

		this.fileWriter.EndElement();
	}

	/// <summary>
	/// Used by all three form controls after their tag is started. It writes the disabled flag as
	/// an attribute with a null value, the name, and character CSS with no parent paragraph format.
	/// </summary>
	private void WriteFormFieldAttributes(Field field)
	{
		if (!field.FormData.Enabled)
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865287764), (string)null);

		if (!string.IsNullOrEmpty(field.FormData.Name))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865257806), field.FormData.Name);

		if (!this.options.IgnoreStyles)
			CssStyleWriter.WriteCharacterStyle(this.fileWriter, field.CharacterFormat, this.model.DefaultCharacterFormat, this.options, null);
	}

	private void WriteCheckBox(Field field)
	{
		this.FlushPendingText();

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865252449));
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865342954));
		this.WriteFormFieldAttributes(field);

		// A checked box gets a valueless attribute; an unchecked one gets nothing.
		if (((FormCheckBoxData)field.FormData).ValueOrDefault)
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865401579), string.Empty);

		this.fileWriter.EndElement();
	}

	private void WriteTextInput(Field field)
	{
		this.FlushPendingText();

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865252449));
		// WriteFormTextField writes its own attributes and returns a tag name, which is passed on
		// when the value is written.
		var tagName = CssStyleWriter.WriteFormTextField(this.fileWriter, field);
		this.WriteFormFieldAttributes(field);

		var data = (FormTextData)field.FormData;
		if (!string.IsNullOrEmpty(data.DefaultValue))
			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865342969), data.DefaultValue);

		object value = data.Value;
		if (value != null)
		{
			// For regular text, vertical tab characters in the value become spaces; other text
			// types pass their value through unchanged.
			if (data.TextType == TextFormFieldType.Regular)
				value = value.ToString().Replace('\v', ' ');

			this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865273197), value, tagName);
		}

		this.fileWriter.EndElement();
	}

	private void WriteDropDown(Field field)
	{
		this.FlushPendingText();

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865342859));
		this.WriteFormFieldAttributes(field);
		var data = (FormDropDownData)field.FormData;
		// Items are written in order. At most one option is marked, and none when
		// SelectedItemIndex has no value or is outside the list.
		for (var itemIndex = 0; itemIndex < data.Items.Count; ++itemIndex)
		{
			this.fileWriter.StartElement(ResourceStrings.GetString(-1865342856));

			if (data.SelectedItemIndex.HasValue)
			{
				if (data.SelectedItemIndex.Value == itemIndex)
					this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865342869), string.Empty);
			}

			this.fileWriter.WriteValue(data.Items[itemIndex]);

			this.fileWriter.EndElement();
		}
		this.fileWriter.EndElement();
	}

	private void WriteField(Field field, ParagraphFormat paragraphFormat)
	{
		switch (field.FieldType)
		{
			case FieldType.FormCheckBox:
				this.WriteCheckBox(field);
				break;

			case FieldType.FormText:
				this.WriteTextInput(field);
				break;

			case FieldType.FormDropDown:
				this.WriteDropDown(field);
				break;

			default:
				IEnumerable<Element> result;
				// Page-count, page, page reference and section fields use their stored result. SEQ
				// results come from the shared FieldContext, LISTNUM results from the list item
				// map, and all others from GetFieldElements.
				switch (field.FieldType)
				{
					case FieldType.NumPages:
					case FieldType.PageRef:
					case FieldType.Page:
					case FieldType.Section:
					case FieldType.SectionPages:
						result = field.ResultElements;
						break;

					case FieldType.Seq:
						result = new ElementList<Element>(this.fieldContext.bekj(field));
						break;

					case FieldType.ListNum:
						result = field.cksp(this.listItemMap).Cast<Element>();
						break;

					default:
						result = field.GetFieldElements();
						break;
				}

				this.FlushPendingText();

				// Inline-only results get the default run tag; results containing blocks get the
				// text box tag.
				this.fileWriter.StartElement(result.IsInlineOnly() ? ResourceStrings.GetString(-1865339459) : ResourceStrings.GetString(-1865338980));
				// The style attribute carries the upper-case field type and, when present, the
				// instruction text after a separator. Example: a Page field with instruction x
				// gives the prefix, "PAGE", the separator, x and the suffix.
				var fieldType = field.FieldType.ToString().ToUpperInvariant();
				var instruction = field.GetInstructionText();
				if (!this.options.IgnoreStyles)
					this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865410237), ResourceStrings.GetString(-1865342884) +
					                                                                        fieldType +
					                                                                        (string.IsNullOrEmpty(instruction) ? null : ResourceStrings.GetString(-1865220374) + instruction) + ResourceStrings.GetString(-1865342795));
				this.WriteElements(result, paragraphFormat);
				this.fileWriter.EndElement();
				break;
		}
	}

	/// <summary>
	/// Each group is written according to the kind of its first element. Block groups and section
	/// blocks go to the HtmlDocumentWriter, inlines go through WriteInline, and groups of other
	/// kinds are skipped.
	/// </summary>
	private void WriteElements(IEnumerable<Element> elements, ParagraphFormat paragraphFormat)
	{
		foreach (IList<Element> group in elements.GroupByElementKind())
		{
			var firstElement = group.First();
			if (firstElement is Block)
				this.blockWriter.WriteBlocks(group.Cast<Block>().ToList(), false, false);
			else if (firstElement is Inline)
			{
				foreach (var inline in group.Cast<Inline>())
					this.WriteInline(inline, paragraphFormat);
			}
			else if (firstElement is Section)
			{
				foreach (var section in group.Cast<Section>())
					this.blockWriter.WriteBlocks(section.Blocks, false, false);
			}
		}
	}

	/// <summary>
	/// Anchor names are created once per note and cached. The number counts the already cached
	/// notes of the same type plus one, so footnotes and endnotes are numbered apart in first-seen
	/// order. Example: footnote A, endnote B and footnote C get 1, 1 and 2 after their
	/// type-specific prefixes.
	/// </summary>
	private KeyValuePair<string, string> GetNoteMarkAndContent(Note noteElement)
	{
		if (!this.notes.TryGetValue(noteElement, out var markAndContent))
		{
			var count = this.notes.Keys.Count(item => item.NoteType == noteElement.NoteType) + 1;

			var noteMark = (noteElement.NoteType == NoteType.Footnote ? ResourceStrings.GetString(-1865342815) : ResourceStrings.GetString(-1865342788)) + count;

			var content = (noteElement.NoteType == NoteType.Footnote ? ResourceStrings.GetString(-1865342824) : ResourceStrings.GetString(-1865342826)) + count;

			markAndContent = new KeyValuePair<string, string>(noteMark, content);
			this.notes.Add(noteElement, markAndContent);
		}

		return markAndContent;
	}

	/// <summary>
	/// Writes an anchor whose link is target behind a fixed prefix and whose name is name. Inside
	/// it is a default-tag element holding the mark text with the note's character CSS.
	/// </summary>
	private void WriteNoteReference(string mark, CharacterFormat characterFormat, string target, string name)
	{
		this.fileWriter.StartElement(ResourceStrings.GetString(-1865222754));
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865291000), ResourceStrings.GetString(-1865220759) + target);
		this.fileWriter.WriteAttribute(ResourceStrings.GetString(-1865257806), name);

		this.fileWriter.StartElement(ResourceStrings.GetString(-1865339459));
		if (!this.options.IgnoreStyles)
			CssStyleWriter.WriteCharacterStyle(this.fileWriter, characterFormat, this.model.DefaultCharacterFormat, this.options, null);
		this.fileWriter.WriteValue(mark);
		this.fileWriter.EndElement();

		this.fileWriter.EndElement();
	}

	private void WriteDrawing(DrawingElement drawing)
	{
		// Shapes for which cknz() is true become a single empty element and are not rendered.
		if (drawing is Shape shape && shape.cknz())
		{
			this.fileWriter.WriteEmptyElement(ResourceStrings.GetString(-1865286437));
			return;
		}

		var formattedElementStream = new MemoryStream();
		// Rendering uses the paginator contexts from the constructor. A missing result, or one
		// under 1 in width or height, is dropped without output.
		var formattedElement = drawing.FormatWith(this.paginatorOptions, this.paginatorPageContext, this.paginatorGlobalContext);
		if (formattedElement == null || formattedElement.Width < 1 || formattedElement.Height < 1)
			return;

		// The PNG is saved into memory and rewound so the new Picture reads it from the start. The
		// picture keeps the drawing's layout and goes through WritePicture, including its export
		// checks.
		formattedElement.Save(formattedElementStream, new ImageSaveOptions(ImageSaveFormat.Png));
		formattedElementStream.Position = 0;
		var picture = new Picture(this.model, formattedElementStream,
			PictureFormat.Png, drawing.Layout);
		this.WritePicture(picture);
	}

	/// <summary>
	/// Writes the buffered tab markup raw and empties the buffer; it does nothing when no tab
	/// markup is pending.
	/// </summary>
	private void FlushPendingText()
	{
		if (this.pendingTabs.Length == 0)
			return;

		this.fileWriter.WriteRawContent(this.pendingTabs.ToString());
		this.pendingTabs.Remove(0, this.pendingTabs.Length);
	}

	private void AppendTab(CharacterFormat characterFormat, ParagraphFormat paragraphFormat)
	{
		// Defaults are five repetitions of the plain indent string and no leader, used when no tab
		// stop is left at tabIndex.
		var tabStopIndent = ResourceStrings.GetString(-1865342838);
		var underscore = string.Empty;
		var numberOfTabs = 5;

		// A stop is consumed only while stops remain; after that tabIndex stays put and every
		// further tab uses the defaults. Example: with one Dot-leader stop, the first tab gets six
		// dot-style repetitions with a leader part, and the second gets the default five.
		if (paragraphFormat.Tabs.Count > this.tabIndex)
		{
			var tabStop = paragraphFormat.Tabs[this.tabIndex++];
			switch (tabStop.Leader)
			{
				case TabStopLeader.None:
					break;
				case TabStopLeader.Dot:
					numberOfTabs = 6;
					tabStopIndent = ResourceStrings.GetString(-1865223385);
					underscore = ResourceStrings.GetString(-1865404892);
					break;
				case TabStopLeader.Hyphen:
					numberOfTabs = 4;
					tabStopIndent = ResourceStrings.GetString(-1865220544);
					underscore = ResourceStrings.GetString(-1865404905);
					break;
				case TabStopLeader.Underscore:
					numberOfTabs = 3;
					tabStopIndent = ResourceStrings.GetString(-1865222804);
					underscore = ResourceStrings.GetString(-1865342723);
					break;
			}
		}

		var str = StringBuilderPool.btwh(16);
		// Styled output opens with a fixed part, then adds the leader style after a separator and
		// the run's character CSS after another before closing. With IgnoreStyles a different
		// opening is used.
		if (!this.options.IgnoreStyles)
		{
			str.Append(ResourceStrings.GetString(-1865342751));
			if (!string.IsNullOrEmpty(underscore))
				str.Append(ResourceStrings.GetString(-1865220374) + underscore);
			var runStyle = CssStyleWriter.BuildCharacterCss(characterFormat, this.model.DefaultCharacterFormat);
			if (!string.IsNullOrEmpty(runStyle))
				str.Append(ResourceStrings.GetString(-1865223504) + runStyle);
			str.Append(ResourceStrings.GetString(-1865342770));
		}
		else
			str.Append(ResourceStrings.GetString(-1865341131));

		for (var i = 0; i < numberOfTabs; i++)
			str.Append(tabStopIndent);

		// Both variants share the closing fragment, and the whole tab is appended to pendingTabs
		// instead of being written.
		str.Append(ResourceStrings.GetString(-1865341128));

		this.pendingTabs.Append(StringBuilderPool.btwj(str));
	}

	/// <summary>
	/// Non-floating layouts count as block here. Only floating layouts with Through or Tight
	/// wrapping, or anchored vertically to the page, return false.
	/// </summary>
	private static bool IsBlockLayout(Layout layout)
	{
		if (layout.IsFloating)
		{
			var floatingLayout = (FloatingLayout)layout;
			if (floatingLayout.WrappingStyle == TextWrappingStyle.Through || floatingLayout.WrappingStyle == TextWrappingStyle.Tight)
				return false;

			if (floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.Page)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Text made only of spaces is returned unchanged. Otherwise each leading and trailing space
	/// becomes one copy of the resource string also used as the default tab indent, and inner
	/// spaces stay. Example: two leading and one trailing space around ab give two copies, ab, then
	/// one copy.
	/// </summary>
	private static string ReplaceEdgeSpaces(string text)
	{
		if (text.Trim(new char[] { ' ' }).Length == 0)
			return text;

		var leadingSpacesCount = text.TakeWhile(x => x == ' ').Count();
		var trailingSpacesCount = text.Reverse().TakeWhile(x => x == ' ').Count();
		text = text.Trim(new[] { ' ' });

		for (var i = 0; i < leadingSpacesCount; i++)
			text = ResourceStrings.GetString(-1865342838) + text;

		for (var i = 0; i < trailingSpacesCount; i++)
			text += ResourceStrings.GetString(-1865342838);

		return text;
	}
}

#pragma warning restore 1591
