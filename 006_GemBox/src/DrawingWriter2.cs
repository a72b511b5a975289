/*
 * Writes document drawings, groups and OLE objects as markup through an XmlContentWriter, mixing
 * values computed from the document model with attributes and raw fragments kept in each element's
 * preserved QueryParameters. Each public static entry point builds a fresh DrawingWriter2 and
 * starts at WriteDrawingElement or WriteOle. These write any preserved shape-type definition, then
 * pass a group or shape to WriteGroup or WriteShape, and groups recurse through WriteGroupChild.
 * WriteShape builds a style string, then writes fill, stroke, preserved child fragments, text or
 * image content and wrap data, in that order, before closing the element. Shape ids, relationship
 * ids and the set of shape-type keys already written are shared through the ExportContext2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GemBox.Document;
using Drawing = GemBox.Document.Drawing;

/// <summary>
/// Stateless apart from two per-instance fields. Every public entry point creates a new instance,
/// so those fields only last for one top-level drawing or OLE object.
/// </summary>
internal sealed class DrawingWriter2 : DrawingElementWriter2
{
	/// <summary>
	/// Set the first time WriteOle writes the built-in picture shape type. The flag lives on this
	/// instance, and each WriteOleObject call makes a new instance, so it only stops repeats within
	/// a single call.
	/// </summary>
	private bool pictureShapeTypeWritten;

	/// <summary>
	/// Supplies the numeric suffix of a fallback preview path when an embedded OLE object has none.
	/// It is unseeded, so that path changes from one export to the next.
	/// </summary>
	private readonly Random random = new Random();

	/// <summary>
	/// Private so that callers go through the static entry points. Those build one writer per
	/// element, bound to the shared export context.
	/// </summary>
	private DrawingWriter2(ExportContext2 context)
		: base(context)
	{
	}

	/// <summary>
	/// Convenience overload that writes a drawing with no hyperlink. The result matches
	/// WriteDrawingWithLink with a null link.
	/// </summary>
	public static void WriteDrawing(XmlContentWriter writer, Drawing.DrawingElement element, ExportContext2 context)
	{
		WriteDrawingWithLink(writer, element, context, null);
	}

	/// <summary>
	/// A non-null hyperlink is passed only to the top-level shape. Group children always get null,
	/// and WriteShape then writes the link attributes and a hyperlink flag on the fill.
	/// </summary>
	public static void WriteDrawingWithLink(XmlContentWriter writer, Drawing.DrawingElement element, ExportContext2 context, Hyperlink hyperlink)
	{
		new DrawingWriter2(context).WriteDrawingElement(writer, element, hyperlink);
	}

	/// <summary>
	/// Writes the whole wrapper for an OLE object: the drawing that shows it plus the element
	/// describing the embedded or linked object.
	/// </summary>
	public static void WriteOleObject(XmlContentWriter writer, OleObject oleObject, ExportContext2 context)
	{
		new DrawingWriter2(context).WriteOle(writer, oleObject);
	}

	/// <summary>
	/// Opens the outer wrapper element, writes any preserved shape-type definition inside it, then
	/// writes the element itself. Anything that is not a Group is cast to Shape, so an element of
	/// any other kind makes the cast fail with an exception.
	/// </summary>
	private void WriteDrawingElement(XmlContentWriter writer, Drawing.DrawingElement element, Hyperlink hyperlink)
	{
		// Preserved data only counts when it is a QueryParameters whose context is VmlContext;
		// otherwise ShapeContext falls back to a shared empty set and every preserved lookup below
		// returns null.
		ShapeContext shapeContext = new ShapeContext(element.GetPreservedData() as QueryParameters);
		writer.StartElement(ResourceStrings.GetString(-1865013053));
		WriteShapeTypeDefinition(writer, shapeContext);
		if (element is Drawing.Group)
		{
			WriteGroup(writer, (Drawing.Group)element, shapeContext, false);
		}
		else
		{
			WriteShape(writer, (Drawing.Shape)element, shapeContext, false, null, hyperlink);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Unlike WriteDrawingElement, this wrapper also carries the original image size, and the OLE
	/// description is written after the shape, still inside the wrapper.
	/// </summary>
	private void WriteOle(XmlContentWriter writer, OleObject oleObject)
	{
		Drawing.DrawingElement drawingElement = oleObject.GetDrawingElement();
		ShapeContext shapeContext = new ShapeContext(drawingElement.GetPreservedData() as QueryParameters);
		writer.StartElement(ResourceStrings.GetString(-1865011402));
		writer.WriteAttribute(ResourceStrings.GetString(-1865011417), oleObject.OriginalImageWidth);
		writer.WriteAttribute(ResourceStrings.GetString(-1865011433), oleObject.OriginalImageHeight);
		// The fixed picture shape type is written only when no preserved definition was written
		// for this shape. A preserved definition whose key was already written by an earlier
		// element also counts as not written, so in that case the fixed type is written.
		if (!WriteShapeTypeDefinition(writer, shapeContext) && !pictureShapeTypeWritten)
		{
			pictureShapeTypeWritten = true;
			WritePictureShapeType(writer);
		}
		if (drawingElement is Drawing.Group)
		{
			WriteGroup(writer, (Drawing.Group)drawingElement, shapeContext, false);
		}
		else
		{
			// Without an icon path, one is built once and stored back on the OLE object, so the
			// shape id and the later OLE attribute match. For example, if GetNextShapeId returns
			// 5, the suffix is 1031.
			if (oleObject.GetIconPath() == null)
			{
				oleObject.SetIconPath($"{ResourceStrings.GetString(-1865011449)}{Context.GetNextShapeId() + 1026}");
			}
			// The non-group element is cast to Picture here. The icon path goes in as the shape id
			// that WriteShape writes for picture shapes with no preserved id.
			WriteShape(writer, (Picture)drawingElement, shapeContext, false, oleObject.GetIconPath(), null);
		}
		WriteOleElement(writer, oleObject);
		writer.EndElement();
	}

	/// <summary>
	/// The first attribute picks between two fixed values from IsLinked. The rest depend on the
	/// same flag: linked objects get an update-mode attribute and a nested child element, while
	/// embedded ones get a preview path.
	/// </summary>
	private void WriteOleElement(XmlContentWriter writer, OleObject oleObject)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011448));
		writer.WriteAttribute(ResourceStrings.GetString(-1865392051), oleObject.IsLinked ? ResourceStrings.GetString(-1865405925) : ResourceStrings.GetString(-1865405825));
		writer.WriteAttribute(ResourceStrings.GetString(-1865405853), oleObject.ProgId);
		writer.WriteAttribute(ResourceStrings.GetString(-1865405866), oleObject.GetIconPath());
		writer.WriteAttribute(ResourceStrings.GetString(-1865405864), oleObject.ShowAsIcon ? ResourceStrings.GetString(-1865011354) : ResourceStrings.GetString(-1865405769));
		if (oleObject.IsLinked)
		{
			// OnCall maps to one fixed value. Every other OleUpdateMode maps to the second value.
			writer.WriteAttribute(ResourceStrings.GetString(-1865405952), (oleObject.UpdateMode == OleUpdateMode.OnCall) ? ResourceStrings.GetString(-1865012318) : ResourceStrings.GetString(-1865011349));
		}
		else
		{
			// If the object has no stored preview path, a fixed prefix plus random.Next() is used.
			// The generated name is not stored back on the object.
			writer.WriteAttribute(ResourceStrings.GetString(-1865405767), oleObject.GetPreviewPath() ?? $"{ResourceStrings.GetString(-1865222804)}{random.Next()}");
		}
		// The relationship id comes from the export context for this OLE object, so this writer
		// does not create the related package part itself.
		writer.WriteAttribute(ResourceStrings.GetString(-1864994192), Context.GetOleRelationshipId(oleObject));
		if (oleObject.IsLinked)
		{
			// Linked objects also get a child element whose text is the boolean false.
			writer.StartElement(ResourceStrings.GetString(-1865011362));
			writer.WriteValue(false);
			writer.EndElement();
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes the preserved raw definition at most once per key across the whole export. The key is
	/// recorded in the context's written-shape-type table. Returns true only when it wrote
	/// something, and false when the key is missing or was already written.
	/// </summary>
	private bool WriteShapeTypeDefinition(XmlContentWriter writer, ShapeContext shapeContext)
	{
		string key = shapeContext.Properties[ResourceStrings.GetString(-1865012361)];
		if (key != null && !Context.GetWrittenShapeTypes().ContainsKey(key))
		{
			string value = shapeContext.Properties[ResourceStrings.GetString(-1865411531)];
			// The definition text goes out unescaped, exactly as it was preserved.
			writer.WriteRawContent(value);
			Context.GetWrittenShapeTypes().Add(key, value);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes a fixed, built-in shape-type definition made only of constant strings: a root element
	/// with seven attributes, a stroke-like child, a container of twelve child elements sharing one
	/// attribute name, and two more children.
	/// </summary>
	private static void WritePictureShapeType(XmlContentWriter writer)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011382));
		writer.WriteAttribute(ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865011272));
		writer.WriteAttribute(ResourceStrings.GetString(-1865411744), ResourceStrings.GetString(-1865411547));
		writer.WriteAttribute(ResourceStrings.GetString(-1865012331), ResourceStrings.GetString(-1865222967));
		writer.WriteAttribute(ResourceStrings.GetString(-1865011305), ResourceStrings.GetString(-1865225611));
		writer.WriteAttribute(ResourceStrings.GetString(-1865257199), ResourceStrings.GetString(-1865373844));
		writer.WriteAttribute(ResourceStrings.GetString(-1865412171), ResourceStrings.GetString(-1865223057));
		writer.WriteAttribute(ResourceStrings.GetString(-1865412168), ResourceStrings.GetString(-1865223057));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011328), ResourceStrings.GetString(-1865411468), ResourceStrings.GetString(-1864986302));
		writer.StartElement(ResourceStrings.GetString(-1865011215));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373873));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373781));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373798));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865355871));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373815));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373718));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865373750));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865218911));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865374151));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865374182));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865374091));
		writer.WriteElementWithAttribute(ResourceStrings.GetString(-1865011232), ResourceStrings.GetString(-1865411499), ResourceStrings.GetString(-1865374123));
		writer.EndElement();
		writer.StartElement(ResourceStrings.GetString(-1865011242));
		writer.WriteAttribute(ResourceStrings.GetString(-1865011239), ResourceStrings.GetString(-1865223057));
		writer.WriteAttribute(ResourceStrings.GetString(-1865411493), ResourceStrings.GetString(-1865225611));
		writer.WriteAttribute(ResourceStrings.GetString(-1865011659), ResourceStrings.GetString(-1865374129));
		writer.EndElement();
		writer.StartElement(ResourceStrings.GetString(-1865011679));
		writer.WriteAttribute(ResourceStrings.GetString(-1865011692), ResourceStrings.GetString(-1865409966));
		writer.WriteAttribute(ResourceStrings.GetString(-1865411379), ResourceStrings.GetString(-1865225611));
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// The shape type name comes from the preserved data under the empty key if present, otherwise
	/// from the model's ShapeType. It decides the element name and whether the style treats the
	/// shape as inline. Attributes are written in a set order: type-specific geometry, fixed
	/// horizontal-line values, preserved attributes, generated ids, adjustments, style, fill and
	/// stroke. Child elements follow, then trailing raw content after the element is closed.
	/// </summary>
	private void WriteShape(XmlContentWriter writer, Drawing.Shape shape, ShapeContext shapeContext, bool inGroup, string shapeId, Hyperlink hyperlink)
	{
		string shapeType = shapeContext.Properties[string.Empty] ?? DrawingCodec.FormatShapeType(shape.ShapeType);
		bool isInline = DrawingCodec.IsInlineValue(shapeType);
		writer.StartElement(ResourceStrings.GetString(-1865011688) + shapeType);
		if (hyperlink != null)
		{
			// Bookmark links get a fixed prefix before their address. Other links write the
			// address unchanged.
			writer.WriteAttribute(ResourceStrings.GetString(-1865291000), hyperlink.IsBookmarkLink ? (ResourceStrings.GetString(-1865220759) + hyperlink.Address) : hyperlink.Address);
			writer.WriteAttribute(ResourceStrings.GetString(-1865011697), true);
		}
		string preservedStyle = null;
		Layout layout = shape.Layout;
		// Null for inline layouts. Every later use of floatingLayout either checks for null or
		// runs only when layout.IsFloating is true.
		FloatingLayout floatingLayout = layout.IsFloating ? ((FloatingLayout)layout) : null;
		switch (shape.ShapeType)
		{
		case Drawing.ShapeType.Line:
			// Start and end points are written only when the type name equals one particular
			// value. A line written under another type name gets no endpoints.
			if (shapeType == ResourceStrings.GetString(-1865406322))
			{
				// Only absolute positions add to the start point; relative ones count as 0.
				// Example: absolute 10,20 with size 100x50 gives start 10,20 and end 110,70. A
				// non-absolute horizontal position gives start 0,20 and end 100,70.
				Size2D start = ((floatingLayout != null) ? new Size2D((floatingLayout.HorizontalPosition.PositionType != HorizontalPositionType.Absolute) ? 0.0 : floatingLayout.HorizontalPosition.Value, (floatingLayout.VerticalPosition.PositionType != VerticalPositionType.Absolute) ? 0.0 : floatingLayout.VerticalPosition.Value) : default(Size2D));
				Size size = layout.Size;
				Size2D end = new Size2D(start.Width() + size.Width, start.Height() + size.Height);
				writer.WriteAttribute(ResourceStrings.GetString(-1865411663), DrawingCodec.FormatSize(start, inGroup));
				writer.WriteAttribute(ResourceStrings.GetString(-1865411674), DrawingCodec.FormatSize(end, inGroup));
			}
			break;
		case Drawing.ShapeType.RoundedRectangle:
		{
			// A missing or NaN adjustment defaults to 16667. It is divided by 100000 and written
			// as a fraction, so the default becomes 0.16667.
			if (!shape.AdjustValues.TryGetValue(ResourceStrings.GetString(-1865412182), out var adjustValue) || double.IsNaN(adjustValue))
			{
				adjustValue = 16667.0;
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1865012260), DrawingCodec.FormatFraction(adjustValue / 100000.0));
			break;
		}
		}
		if (shape.IsHorizontalLine())
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865011600));
			writer.WriteAttribute(ResourceStrings.GetString(-1865012226), ResourceStrings.GetString(-1865404513));
			writer.WriteAttribute(ResourceStrings.GetString(-1865012274), ResourceStrings.GetString(-1865225611));
			writer.WriteAttribute(ResourceStrings.GetString(-1865012327), ResourceStrings.GetString(-1865225611));
			// Removes these keys from the preserved properties after the fixed horizontal-line
			// values are written. Later loops and null checks on Properties then treat them as
			// absent.
			shapeContext.Properties.Remove(ResourceStrings.GetString(-1865012639));
			shapeContext.Properties.Remove(ResourceStrings.GetString(-1865012725));
			shapeContext.Properties.Remove(ResourceStrings.GetString(-1865012717));
			shapeContext.Properties.Remove(ResourceStrings.GetString(-1865011603));
		}
		// Writes the preserved attributes that share one prefix. The preserved style is held back
		// and merged into the computed style, and one key is written only for Tight or Through
		// wrapping.
		foreach (KeyValuePair<string, string> item in shapeContext.Properties.EnumerateWithPrefix(ResourceStrings.GetString(-1865005248)))
		{
			if (item.Key == ResourceStrings.GetString(-1865410237))
			{
				preservedStyle = item.Value;
			}
			else if (item.Key == ResourceStrings.GetString(-1865411760))
			{
				if (floatingLayout != null && (floatingLayout.WrappingStyle == TextWrappingStyle.Tight || floatingLayout.WrappingStyle == TextWrappingStyle.Through))
				{
					writer.WriteAttribute(item.Key, item.Value);
				}
			}
			else
			{
				writer.WriteAttribute(item.Key, item.Value);
			}
		}
		if (shape.IsTextShape())
		{
			// Text shapes with no preserved id get a generated one: a fixed prefix plus a new
			// Guid, so it differs on every export.
			if (shapeContext.Properties[ResourceStrings.GetString(-1865012639)] == null)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865399963), ResourceStrings.GetString(-1865011624) + Guid.NewGuid().ToString());
			}
			// A default value for a second attribute is added only for TextBox instances and only
			// when the preserved data lacks it. Picture shapes below always get a different
			// default.
			if (shapeContext.Properties[ResourceStrings.GetString(-1865011527)] == null && shape is TextBox)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865011564));
			}
		}
		else if (shape.IsPictureShape())
		{
			if (shapeContext.Properties[ResourceStrings.GetString(-1865012639)] == null)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865399963), shapeId);
			}
			if (shapeContext.Properties[ResourceStrings.GetString(-1865011527)] == null)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865011583));
			}
		}
		// An adjustment stored under this key in AdjustValues wins over AdjustmentValue.
		// AdjustmentValue is used only when the dictionary has no entry.
		if (shape.AdjustValues.TryGetValue(ResourceStrings.GetString(-1865412182), out var adjustment))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865412182), adjustment);
		}
		else if (shape.AdjustmentValue != null)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865412182), shape.AdjustmentValue);
		}
		TextBox textBox = ((shape.ElementType == ElementType.TextBox) ? ((TextBox)shape) : null);
		// Hidden is true only when the shape has custom metadata that reports it as hidden.
		writer.WriteAttribute(ResourceStrings.GetString(-1865410237), FormatShapeStyle(layout, textBox?.TextBoxFormat, shape.HasCustomMetadata() && shape.Metadata.IsHidden(), isInline, preservedStyle, inGroup));
		Drawing.Brush brush = shape.Fill;
		// Text path shapes are filled with the font color of the first run in the text box, not
		// with shape.Fill. With no run, the color is Color.Empty, so no fill color attribute is
		// written.
		if (textBox != null && textBox.ShapeType == Drawing.ShapeType.TextPath)
		{
			Drawing.SolidColorBrush textBrush = new Drawing.SolidColorBrush
			{
				Color = ((textBox.GetChildElements(true, ElementType.Run).FirstOrDefault() as Run)?.CharacterFormat.FontColor ?? Color.Empty)
			};
			brush = textBrush;
		}
		// Fill attributes on the shape element: an empty brush writes false, solid and default
		// brushes write their color and, when not fully opaque, the alpha as a fraction. Pattern
		// brushes write only their foreground color. Other kinds write nothing here and are
		// handled in WriteFill.
		switch (brush.GetKind())
		{
		case BrushKind.Empty:
			writer.WriteAttribute(ResourceStrings.GetString(-1865412171), false);
			break;
		case BrushKind.Default:
		case BrushKind.SolidColor:
		{
			Color color = brush.GetPrimaryColor();
			if (!color.IsEmpty)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865411998), DrawingCodec.FormatColor(color));
				if (color.GetAlpha() != byte.MaxValue)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865159489), DrawingCodec.FormatByteFraction(color.GetAlpha()));
				}
			}
			break;
		}
		case BrushKind.Pattern:
		{
			Drawing.PatternBrush patternBrush = (Drawing.PatternBrush)brush;
			if (!patternBrush.ForegroundColor.IsEmpty)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865411998), DrawingCodec.FormatColor(patternBrush.ForegroundColor));
			}
			break;
		}
		}
		// The stroke weight is always written, and an explicit false comes first when the outline
		// has no fill. The outline color is written only for default or solid outline fills with a
		// non-empty color.
		if (shape.Outline.Fill.GetKind() == BrushKind.Empty)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865412168), false);
		}
		writer.WriteAttribute(ResourceStrings.GetString(-1865411685), DrawingCodec.FormatLength(shape.Outline.Width));
		BrushKind outlineKind = shape.Outline.Fill.GetKind();
		if (outlineKind == BrushKind.Default || outlineKind == BrushKind.SolidColor)
		{
			Color outlineColor = shape.Outline.Fill.GetPrimaryColor();
			if (!outlineColor.IsEmpty)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865411667), DrawingCodec.FormatColor(outlineColor));
			}
		}
		if (shape.HasCustomMetadata())
		{
			string metadata = DrawingCodec.FormatDrawingMetadata(shape.Metadata);
			if (!string.IsNullOrEmpty(metadata))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865409394), metadata);
			}
		}
		// The coordinate size comes from the first geometry path only, written as width,
		// separator, height. The path string encodes all of PathData.
		if (shape.PathData != null && shape.HasCustomGeometry())
		{
			GeometryPath path = shape.PathData.GetPaths()[0];
			writer.WriteAttribute(ResourceStrings.GetString(-1865411744), path.GetWidth() + ResourceStrings.GetString(-1865220891) + path.GetHeight());
			string pathData = DrawingCodec.FormatPathData(shape.PathData);
			writer.WriteAttribute(ResourceStrings.GetString(-1865257199), pathData);
		}
		// An explicit false is written only for floating layouts that do not allow overlap. Inline
		// layouts never get this attribute.
		if (floatingLayout != null && !floatingLayout.AllowOverlap())
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865012242), false);
		}
		// Fill and stroke child elements come before the preserved raw children and the text or
		// image content, in the order written here.
		WriteFill(writer, shape, brush, shapeContext, hyperlink != null);
		WriteStroke(writer, shape.Outline);
		// Preserved child fragments with this prefix are copied as raw markup, unchanged, into the
		// shape element.
		foreach (KeyValuePair<string, string> child in shapeContext.Properties.EnumerateWithPrefix(ResourceStrings.GetString(-1865012474)))
		{
			writer.WriteRawContent(child.Value);
		}
		// Only TextBox and Picture elements get a content child. Other shape kinds have no body
		// beyond fill, stroke and preserved children.
		switch (shape.ElementType)
		{
		case ElementType.TextBox:
			if (textBox.ShapeType == Drawing.ShapeType.TextPath)
			{
				WriteTextPath(writer, textBox, shapeContext);
			}
			else
			{
				WriteTextBox(writer, textBox, shapeContext);
			}
			break;
		case ElementType.Picture:
			WriteImageData(writer, (Picture)shape, shapeContext);
			break;
		}
		// Wrap data and a lock marker are written only for floating layouts. The lock marker is an
		// empty element present only when the layout is locked.
		if (layout.IsFloating)
		{
			WriteWrap(writer, floatingLayout.WrappingStyle, floatingLayout.WrapText);
			if (floatingLayout.IsLocked())
			{
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865011457));
			}
		}
		writer.EndElement();
		// The preserved trailing fragment is written after the shape element is closed, so it
		// follows the shape as a sibling.
		string trailingContent = shapeContext.Properties[ResourceStrings.GetString(-1865405476)];
		if (trailingContent != null)
		{
			writer.WriteRawContent(trailingContent);
		}
	}

	/// <summary>
	/// Writes the element for WordArt-style text: the style comes from the first run's font plus
	/// any preserved style, and the text comes from the first block. Preserved attributes with
	/// their own prefix are copied unchanged.
	/// </summary>
	private static void WriteTextPath(XmlContentWriter writer, TextBox textBox, ShapeContext shapeContext)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011478));
		// If the text box has no run, a new default CharacterFormat supplies the font name and
		// size.
		string style = FormatTextPathStyle((textBox.GetChildElements(true, ElementType.Run).FirstOrDefault() as Run)?.CharacterFormat ?? new CharacterFormat(), shapeContext.Properties[ResourceStrings.GetString(-1865012847)]);
		if (!string.IsNullOrEmpty(style))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865410237), style);
		}
		writer.WriteAttribute(ResourceStrings.GetString(-1865411886), GetParagraphText(textBox.Blocks.Cast<Paragraph>(0)));
		foreach (KeyValuePair<string, string> item in shapeContext.Properties.EnumerateWithPrefix(ResourceStrings.GetString(-1865012744)))
		{
			writer.WriteAttribute(item.Key, item.Value);
		}
		writer.EndElement();
	}

	/// <summary>
	/// Joins the text of all runs in order and writes a fixed string for each tab. Other inline
	/// kinds are dropped. Example: run "A", tab, run "B" gives "A", the tab string, then "B".
	/// </summary>
	private static string GetParagraphText(Paragraph paragraph)
	{
		string text = string.Empty;
		foreach (Inline inline in paragraph.Inlines)
		{
			if (inline is Run run)
			{
				text += run.Text;
			}
			if (inline is SpecialCharacter && ((SpecialCharacter)inline).CharacterType == SpecialCharacterType.Tab)
			{
				text += ResourceStrings.GetString(-1865241361);
			}
		}
		return text;
	}

	/// <summary>
	/// Builds a declaration list with the quoted font name and the font size. With preserved style,
	/// that text is appended right after the built declarations. Without it, one trailing character
	/// is trimmed from the built text.
	/// </summary>
	private static string FormatTextPathStyle(CharacterFormat format, string preservedStyle)
	{
		StringBuilder stringBuilder = new StringBuilder();
		DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865411899), ResourceStrings.GetString(-1865220860) + format.FontName + ResourceStrings.GetString(-1865220860));
		DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865295346), DrawingCodec.FormatLength(format.Size));
		if (preservedStyle != null)
		{
			stringBuilder.Append(preservedStyle);
		}
		else if (stringBuilder.Length > 0)
		{
			stringBuilder.Length = stringBuilder.Length - 1;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Builds the shape's style string: size only for inline shapes, then anchors and positions for
	/// floating layouts, text box wrap and alignment, visibility, rotation, flips, and finally any
	/// preserved style. Group callers always pass isInline as true and textBoxFormat as null.
	/// </summary>
	private static string FormatShapeStyle(Layout layout, Drawing.TextBoxFormat textBoxFormat, bool isHidden, bool isInline, string preservedStyle, bool inGroup)
	{
		StringBuilder stringBuilder = new StringBuilder();
		Size size = layout.Size;
		if (isInline)
		{
			// FormatLength is given the inGroup flag, so group children can use a different unit
			// or scale from top-level shapes.
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865258715), DrawingCodec.FormatLength(size.Width, inGroup));
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865258711), DrawingCodec.FormatLength(size.Height, inGroup));
		}
		if (layout.IsFloating)
		{
			FloatingLayout floatingLayout = (FloatingLayout)layout;
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865412552), ResourceStrings.GetString(-1865412567));
			HorizontalPosition horizontalPosition = floatingLayout.HorizontalPosition;
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865411027), DrawingCodec.FormatHorizontalAnchor(horizontalPosition.RelativeTo));
			// Absolute offsets are written only for inline shapes, using different keys and
			// scaling inside groups. Non-absolute positions write their position type instead.
			if (horizontalPosition.PositionType == HorizontalPositionType.Absolute)
			{
				if (isInline)
				{
					if (inGroup)
					{
						DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865406415), DrawingCodec.FormatLength(horizontalPosition.Value, true));
					}
					else
					{
						DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410578), DrawingCodec.FormatLength(horizontalPosition.Value));
					}
				}
			}
			else
			{
				DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410613), DrawingCodec.FormatHorizontalPositionType(horizontalPosition.PositionType));
			}
			VerticalPosition verticalPosition = floatingLayout.VerticalPosition;
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410966), DrawingCodec.FormatVerticalAnchor(verticalPosition.RelativeTo));
			if (verticalPosition.PositionType == VerticalPositionType.Absolute)
			{
				if (isInline)
				{
					if (inGroup)
					{
						DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865406271), DrawingCodec.FormatLength(verticalPosition.Value, true));
					}
					else
					{
						DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410596), DrawingCodec.FormatLength(verticalPosition.Value));
					}
				}
			}
			else
			{
				DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410954), DrawingCodec.FormatVerticalPositionType(verticalPosition.PositionType));
			}
			// For floating text boxes, this wrap declaration is appended here and again in the
			// block below, so it appears twice in the style.
			if (textBoxFormat != null)
			{
				DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865012658), textBoxFormat.WrapText ? ResourceStrings.GetString(-1865410691) : ResourceStrings.GetString(-1865193199));
			}
			Padding distanceFromText = floatingLayout.DistanceFromText;
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410943), DrawingCodec.FormatLength(distanceFromText.Left, inGroup));
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865411289), DrawingCodec.FormatLength(distanceFromText.Top, inGroup));
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410844), DrawingCodec.FormatLength(distanceFromText.Right, inGroup));
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410874), DrawingCodec.FormatLength(distanceFromText.Bottom, inGroup));
			// The behind-text value is written when the layout is behind text and the z-order is
			// missing or at least 0. Example: behind text with z-order -5 writes -5 instead, and a
			// shape not behind text writes its z-order only when one is set.
			if (floatingLayout.IsBehindText() && (!floatingLayout.GetZOrder().HasValue || floatingLayout.GetZOrder().Value >= 0))
			{
				DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865412593), ResourceStrings.GetString(-1865011495));
			}
			else if (floatingLayout.GetZOrder().HasValue)
			{
				DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865412593), floatingLayout.GetZOrder().Value.ToString(CultureInfo.InvariantCulture));
			}
		}
		if (textBoxFormat != null)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865012658), textBoxFormat.WrapText ? ResourceStrings.GetString(-1865410691) : ResourceStrings.GetString(-1865193199));
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410923), DrawingCodec.FormatVerticalAlignment(textBoxFormat.VerticalAlignment));
		}
		DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410891), isHidden ? ResourceStrings.GetString(-1865410171) : ResourceStrings.GetString(-1865294896));
		// When exactly one flip is set, the rotation is mirrored: 30 degrees becomes 330. Both
		// flips or none keep 30. A null result from FormatRotation leaves out the declaration.
		string rotation = DrawingCodec.FormatRotation((layout.Transform.FlipHorizontal != layout.Transform.FlipVertical) ? (360.0 - layout.Transform.Rotation) : layout.Transform.Rotation);
		if (rotation != null)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865410908), rotation);
		}
		string flips = DrawingCodec.FormatFlips(layout.Transform.FlipHorizontal, layout.Transform.FlipVertical);
		if (flips != null)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865412582), flips);
		}
		// The preserved style is appended raw after the computed declarations. Without it, one
		// trailing character is trimmed from the built text.
		if (preservedStyle != null)
		{
			stringBuilder.Append(preservedStyle);
		}
		else if (stringBuilder.Length > 0)
		{
			stringBuilder.Length = stringBuilder.Length - 1;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes an optional fill child element. Preserved brushes replay their raw fill only when
	/// their data has the VmlContext context. Pattern brushes reference an image part, gradients
	/// list their color stops, and other kinds add a child only for transparency or a hyperlink.
	/// </summary>
	private void WriteFill(XmlContentWriter writer, Drawing.Shape shape, Drawing.Brush brush, ShapeContext shapeContext, bool hasHyperlink)
	{
		switch (brush.GetKind())
		{
		case BrushKind.Preserved:
		{
			// Brush data that is missing, not QueryParameters, or in another context ends the
			// method with no fill child.
			if (!(((PreservedBrush)brush).GetBrushData() is QueryParameters brushData) || brushData.GetContext() != DrawingCodec.VmlContext)
			{
				break;
			}
			writer.WriteRawContent(brushData[string.Empty]);
			return;
		}
		case BrushKind.Pattern:
		{
			Drawing.PatternBrush patternBrush = (Drawing.PatternBrush)brush;
			// A pattern that cannot be turned into content writes no fill child. Otherwise the
			// image relationship id comes from the export context for this shape.
			Content content = patternBrush.ToContent();
			if (content == null)
			{
				break;
			}
			writer.StartElement(ResourceStrings.GetString(-1865000759));
			writer.WriteAttribute(ResourceStrings.GetString(-1864994192), Context.GetImageRelationshipId(content, shape));
			if (!patternBrush.BackgroundColor.IsEmpty)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865412014), DrawingCodec.FormatColor(patternBrush.BackgroundColor));
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865412517));
			if (hasHyperlink)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865011512), true);
			}
			writer.EndElement();
			return;
		}
		case BrushKind.Gradient:
		{
			Drawing.GradientBrush gradientBrush = (Drawing.GradientBrush)brush;
			writer.StartElement(ResourceStrings.GetString(-1865000759));
			writer.WriteAttribute(ResourceStrings.GetString(-1865297309), gradientBrush.RotateWithShape);
			// Angle is multiplied by 360 before formatting, so an Angle of 0.25 is written as 90.
			writer.WriteAttribute(ResourceStrings.GetString(-1865412027), DrawingCodec.FormatRotation(gradientBrush.Angle * 360.0));
			writer.WriteAttribute(ResourceStrings.GetString(-1865412023), gradientBrush.Scaled ? ResourceStrings.GetString(-1864986248) : ResourceStrings.GetString(-1865011921));
			string colors = string.Empty;
			// Stops with empty colors are skipped. The rest are joined with a separator, each as a
			// position fraction, a second separator and the color. The colors attribute is left
			// out when no stop remains.
			foreach (Drawing.GradientStop stop in gradientBrush.Stops)
			{
				if (!stop.Color.IsEmpty)
				{
					if (!string.IsNullOrEmpty(colors))
					{
						colors += ResourceStrings.GetString(-1865223504);
					}
					colors = colors + DrawingCodec.FormatFraction(stop.Position) + ResourceStrings.GetString(-1865220374) + DrawingCodec.FormatColor(stop.Color);
				}
			}
			if (!string.IsNullOrEmpty(colors))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865156847), colors);
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1865214328), ResourceStrings.GetString(-1865412531));
			if (hasHyperlink)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865011512), true);
			}
			writer.EndElement();
			return;
		}
		default:
		{
			Color color = brush.GetPrimaryColor();
			// Opaque or empty colors without a hyperlink write nothing. A hyperlink alone still
			// writes a fill element that carries only the hyperlink flag.
			if ((!color.IsEmpty && color.GetAlpha() != byte.MaxValue) || hasHyperlink)
			{
				writer.StartElement(ResourceStrings.GetString(-1865000759));
				if (!color.IsEmpty && color.GetAlpha() != byte.MaxValue)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865159489), DrawingCodec.FormatByteFraction(brush.GetPrimaryColor().GetAlpha()));
				}
				if (hasHyperlink)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865011512), true);
				}
				writer.EndElement();
			}
			break;
		}
		}
	}

	/// <summary>
	/// The stroke element is written only when the pen has preserved data with the VmlContext
	/// context or its primary color is not fully opaque. The width and join type are always
	/// written, and the miter limit only for miter joins with a non-NaN limit.
	/// </summary>
	private static void WriteStroke(XmlContentWriter writer, Drawing.Pen pen)
	{
		QueryParameters penData = pen.GetPreservedData() as QueryParameters;
		Color color = pen.Fill.GetPrimaryColor();
		if ((penData != null && penData.GetContext() == DrawingCodec.VmlContext) || color.GetAlpha() != byte.MaxValue)
		{
			writer.StartElement(ResourceStrings.GetString(-1865011328));
			if (pen.Fill.GetKind() == BrushKind.Empty)
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865170099), false);
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1865012967), DrawingCodec.FormatLength(pen.Width));
			bool colorWritten = false;
			BrushKind fillKind = pen.Fill.GetKind();
			if (fillKind == BrushKind.Default || fillKind == BrushKind.SolidColor)
			{
				colorWritten = true;
				writer.WriteAttribute(ResourceStrings.GetString(-1865397162), DrawingCodec.FormatColor(color));
				if (color.GetAlpha() != byte.MaxValue)
				{
					writer.WriteAttribute(ResourceStrings.GetString(-1865159489), DrawingCodec.FormatByteFraction(color.GetAlpha()));
				}
			}
			writer.WriteAttribute(ResourceStrings.GetString(-1865411468), DrawingCodec.FormatPenJoinType(pen.JoinType));
			if (pen.JoinType == Drawing.PenJoinType.Miter && !double.IsNaN(pen.GetMiterLimit()))
			{
				writer.WriteAttribute(ResourceStrings.GetString(-1865012980), DrawingCodec.FormatFraction(pen.GetMiterLimit()));
			}
			// Preserved color, opacity and one related key are copied only if no computed color
			// was written. Join and miter keys are always skipped because they were computed
			// above. Preserved child fragments follow as raw markup.
			if (penData != null)
			{
				foreach (KeyValuePair<string, string> item in penData.EnumerateWithPrefix(ResourceStrings.GetString(-1865005248)))
				{
					if (item.Key == ResourceStrings.GetString(-1865397162) || item.Key == ResourceStrings.GetString(-1865159489) || item.Key == ResourceStrings.GetString(-1865012869))
					{
						if (!colorWritten)
						{
							writer.WriteAttribute(item.Key, item.Value);
						}
					}
					else if (item.Key != ResourceStrings.GetString(-1865411468) && item.Key != ResourceStrings.GetString(-1865012980))
					{
						writer.WriteAttribute(item.Key, item.Value);
					}
				}
				foreach (KeyValuePair<string, string> child in penData.EnumerateWithPrefix(ResourceStrings.GetString(-1865012474)))
				{
					writer.WriteRawContent(child.Value);
				}
			}
			writer.EndElement();
		}
	}

	/// <summary>
	/// Writes the text box body: an optional style, a padding attribute only when the margins
	/// differ from the default, then the box's blocks, written through the export context.
	/// </summary>
	private void WriteTextBox(XmlContentWriter writer, TextBox textBox, ShapeContext shapeContext)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011946));
		string style = FormatTextBoxStyle(textBox.TextBoxFormat, shapeContext.Properties[ResourceStrings.GetString(-1865012847)]);
		if (!string.IsNullOrEmpty(style))
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865410237), style);
		}
		if (!textBox.TextBoxFormat.HasDefaultInternalMargin())
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865405041), DrawingCodec.FormatPadding(textBox.TextBoxFormat.InternalMargin));
		}
		Context.WriteBlocks(writer, textBox.Blocks);
		writer.EndElement();
	}

	/// <summary>
	/// References the picture's content through an image relationship id from the context, then
	/// copies preserved image attributes. An attribute with an empty value is added when a related
	/// preserved key is missing.
	/// </summary>
	private void WriteImageData(XmlContentWriter writer, Picture picture, ShapeContext shapeContext)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011962));
		writer.WriteAttribute(ResourceStrings.GetString(-1864994192), Context.GetImageRelationshipId(picture.PictureSource.PictureContent.Content, picture));
		foreach (KeyValuePair<string, string> item in shapeContext.Properties.EnumerateWithPrefix(ResourceStrings.GetString(-1865012800)))
		{
			writer.WriteAttribute(item.Key, item.Value);
		}
		if (shapeContext.Properties[ResourceStrings.GetString(-1865011852)] == null)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865011860), string.Empty);
		}
		// Brightness and contrast are written only when they are nonzero, and each is narrowed to
		// float before formatting.
		if (picture.GetBrightness() != 0.0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865411922), DrawingCodec.FormatSpacing((float)picture.GetBrightness()));
		}
		if (picture.GetContrast() != 0.0)
		{
			writer.WriteAttribute(ResourceStrings.GetString(-1865411939), DrawingCodec.FormatContrast((float)picture.GetContrast()));
		}
		writer.EndElement();
	}

	/// <summary>
	/// Writes the wrap child with the wrapping style and wrap side, both mapped through
	/// DrawingCodec.
	/// </summary>
	private static void WriteWrap(XmlContentWriter writer, TextWrappingStyle wrappingStyle, WrapTextType wrapText)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011874));
		writer.WriteAttribute(ResourceStrings.GetString(-1865214328), DrawingCodec.FormatTextWrappingStyle(wrappingStyle));
		writer.WriteAttribute(ResourceStrings.GetString(-1865013229), DrawingCodec.FormatWrapTextType(wrapText));
		writer.EndElement();
	}

	/// <summary>
	/// Adds one direction declaration for Rotate90 or Rotate270 and a fixed declaration for
	/// ResizeShapeToFitText. It then appends the preserved style or trims one trailing character,
	/// as the other style builders do.
	/// </summary>
	private static string FormatTextBoxStyle(Drawing.TextBoxFormat format, string preservedStyle)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (format.TextDirection == TextDirection.Rotate90)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865013224), ResourceStrings.GetString(-1865013184));
		}
		else if (format.TextDirection == TextDirection.Rotate270)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865013130), ResourceStrings.GetString(-1865013071));
		}
		if (format.AutoFit == TextAutoFit.ResizeShapeToFitText)
		{
			DrawingCodec.AppendDeclaration(stringBuilder, ResourceStrings.GetString(-1865013140), ResourceStrings.GetString(-1865225611));
		}
		if (preservedStyle != null)
		{
			stringBuilder.Append(preservedStyle);
		}
		else if (stringBuilder.Length > 0)
		{
			stringBuilder.Length = stringBuilder.Length - 1;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes a group element: preserved attributes, a style built as if inline, and a coordinate
	/// size and origin from the children's bounds. Each child follows, then wrap and lock data for
	/// floating groups.
	/// </summary>
	private void WriteGroup(XmlContentWriter writer, Drawing.Group group, ShapeContext shapeContext, bool inGroup)
	{
		writer.StartElement(ResourceStrings.GetString(-1865011889));
		string preservedStyle = null;
		Layout layout = group.Layout;
		foreach (KeyValuePair<string, string> item in shapeContext.Properties.EnumerateWithPrefix(ResourceStrings.GetString(-1865005248)))
		{
			if (item.Key == ResourceStrings.GetString(-1865410237))
			{
				preservedStyle = item.Value;
			}
			else
			{
				writer.WriteAttribute(item.Key, item.Value);
			}
		}
		writer.WriteAttribute(ResourceStrings.GetString(-1865410237), FormatShapeStyle(layout, null, group.HasCustomMetadata() && group.Metadata.IsHidden(), true, preservedStyle, inGroup));
		// Bounds are converted from points to pixels and written with the invariant culture, as
		// width and height, then left and top, each pair joined by the same separator.
		string width = GemBox.Document.LengthUnitConverter.Convert(group.GetChildren().GetBounds().GetWidth(), LengthUnit.Point, LengthUnit.Pixel).ToString(CultureInfo.InvariantCulture);
		string height = GemBox.Document.LengthUnitConverter.Convert(group.GetChildren().GetBounds().GetHeight(), LengthUnit.Point, LengthUnit.Pixel).ToString(CultureInfo.InvariantCulture);
		writer.WriteAttribute(ResourceStrings.GetString(-1865411744), width + ResourceStrings.GetString(-1865220891) + height);
		string left = GemBox.Document.LengthUnitConverter.Convert(group.GetChildren().GetBounds().GetLeft(), LengthUnit.Point, LengthUnit.Pixel).ToString(CultureInfo.InvariantCulture);
		string top = GemBox.Document.LengthUnitConverter.Convert(group.GetChildren().GetBounds().GetTop(), LengthUnit.Point, LengthUnit.Pixel).ToString(CultureInfo.InvariantCulture);
		writer.WriteAttribute(ResourceStrings.GetString(-1865411726), left + ResourceStrings.GetString(-1865220891) + top);
		foreach (Drawing.DrawingElement child in group.GetChildren())
		{
			WriteGroupChild(writer, child);
		}
		FloatingLayout floatingLayout = layout as FloatingLayout;
		if (floatingLayout != null)
		{
			WriteWrap(writer, floatingLayout.WrappingStyle, floatingLayout.WrapText);
			if (floatingLayout.IsLocked())
			{
				writer.WriteEmptyElement(ResourceStrings.GetString(-1865011457));
			}
		}
		writer.EndElement();
	}

	/// <summary>
	/// Unlike top-level drawings, group children can be preserved drawing elements, written as
	/// their raw preserved string. Nested groups and shapes are marked as in a group, and shapes
	/// get no shape id or hyperlink.
	/// </summary>
	private void WriteGroupChild(XmlContentWriter writer, Drawing.DrawingElement element)
	{
		ShapeContext shapeContext = new ShapeContext(element.GetPreservedData() as QueryParameters);
		if (element is Drawing.Group)
		{
			WriteGroup(writer, (Drawing.Group)element, shapeContext, true);
		}
		else if (element is Drawing.PreservedDrawingElement)
		{
			writer.WriteRawContent((string)((Drawing.PreservedDrawingElement)element).GetPreservedData());
		}
		else
		{
			WriteShape(writer, (Drawing.Shape)element, shapeContext, true, null, null);
		}
	}

	/// <summary>
	/// Wraps an element's preserved properties. Data that is missing or has a context other than
	/// VmlContext is replaced by one shared empty instance.
	/// </summary>
	private sealed class ShapeContext
	{
		/// <summary>
		/// A single empty QueryParameters shared by every ShapeContext without usable data. The
		/// Remove calls in WriteShape can reach this shared instance.
		/// </summary>
		private static readonly QueryParameters Empty = new QueryParameters();

		public readonly QueryParameters Properties;

		public ShapeContext(QueryParameters data)
		{
			Properties = (data != null && data.GetContext() == DrawingCodec.VmlContext) ? data : Empty;
		}
	}
}
