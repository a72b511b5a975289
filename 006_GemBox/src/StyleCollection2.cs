/*
 * Holds eight style collections for a document, each paired with a default style object that is
 * created attached to the document and frozen. Three defaults can be replaced from a Style: the
 * current default is cloned for the document, the style is applied, and the frozen result is
 * stored in its place.
 */
using System;
using GemBox.Document;

internal sealed partial class StyleCollection2
	{
	internal StyleCollection2(DocumentModel document)
		{
		characterStyles = new StyleDescriptor<TextStyle>();
		paragraphStyles = new StyleDescriptor<ParagraphProperties>();
		listStyles = new StyleDescriptor<ListFormatState>();
		tableStyles = new StyleDescriptor<TableProperties>();
		numberingStyles = new StyleDescriptor<ShapeProperties>();
		borderStyles = new StyleDescriptor<CellStyleProperties>();
		fontStyles = new StyleDescriptor<ListLevelStyle>();
		frameStyles = new StyleDescriptor<TableState>();

		// The null check runs after the collections exist but before any default is built, since
		// CreateDefault attaches each new object to document.
		if (document == null)
			throw new ArgumentNullException(ResourceStrings.GetString(-1865340351));
		this.document = document;

		this.CreateDefault(ref defaultCharacterStyle);
		this.CreateDefault(ref defaultParagraphStyle);
		this.CreateDefault(ref defaultListStyle);
		this.CreateDefault(ref defaultTableStyle);
		this.CreateDefault(ref defaultNumberingStyle);
		this.CreateDefault(ref defaultBorderStyle);
		this.CreateDefault(ref defaultFontStyle);
		this.CreateDefault(ref defaultFrameStyle);
		}

	/// <summary>
	/// Constructs T, stores it through the reference, attaches it to the document, then freezes it;
	/// for example, defaultListStyle ends up a frozen ListFormatState bound to document.
	/// </summary>
	private void CreateDefault<T>(ref T value) where T : SelfBound<T>, new()
		{
		(value = new T()).Attach(document);
		value.Freeze();
		}

	internal StyleDescriptor<TextStyle> GetCharacterStyles() => characterStyles;

	internal TextStyle GetDefaultCharacterStyle() => defaultCharacterStyle;

	internal StyleDescriptor<ParagraphProperties> GetParagraphStyles() => paragraphStyles;

	internal ParagraphProperties GetDefaultParagraphStyle() => defaultParagraphStyle;

	internal StyleDescriptor<ListFormatState> GetListStyles() => listStyles;

	internal ListFormatState GetDefaultListStyle() => defaultListStyle;

	internal StyleDescriptor<TableProperties> GetTableStyles() => tableStyles;

	internal TableProperties GetDefaultTableStyle() => defaultTableStyle;

	internal StyleDescriptor<ShapeProperties> GetNumberingStyles() => numberingStyles;

	internal ShapeProperties GetDefaultNumberingStyle() => defaultNumberingStyle;

	internal StyleDescriptor<CellStyleProperties> GetBorderStyles() => borderStyles;

	internal CellStyleProperties GetDefaultBorderStyle() => defaultBorderStyle;

	internal StyleDescriptor<ListLevelStyle> GetFontStyles() => fontStyles;

	internal ListLevelStyle GetDefaultFontStyle() => defaultFontStyle;

	internal StyleDescriptor<TableState> GetFrameStyles() => frameStyles;

	internal TableState GetDefaultFrameStyle() => defaultFrameStyle;

	internal void SetDefaultCharacterStyle(CharacterStyle style) => this.ReplaceDefault(ref defaultCharacterStyle, style);

	internal void SetDefaultParagraphStyle(ParagraphStyle style) => this.ReplaceDefault(ref defaultParagraphStyle, style);

	internal void SetDefaultTableStyle(GemBox.Document.Tables.TableStyle style) => this.ReplaceDefault(ref defaultTableStyle, style);

	private void ReplaceDefault<T>(ref T value, Style style) where T : SelfBound<T>
		{
		// A null style leaves the current default untouched.
		if (style != null)
			{
			// ApplyStyle and Freeze act on the object CloneFor returns, and only then does it
			// replace the field.
			var copy = value.CloneFor(document);
			copy.ApplyStyle(style);
			copy.Freeze();
			value = copy;
			}
		}
	}
