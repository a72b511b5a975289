/*
 * Builds document drawing elements from XML: lines, shapes, pictures, text boxes and groups. The
 * line, shape and picture builders first call ReadLayout, which turns position, size, anchor,
 * z-index and transform attributes into a Layout and resolves a FrameStyle through the
 * StyleResolver2, then walk the reader's child contents for title, description, geometry or image.
 * RegisterImage caches loaded image content by name in the resolver, and CreateShape looks it up
 * through the style's linked style name. CreateGroup reads nested inlines and sizes itself from
 * its floating children.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Drawing;
using Layout = GemBox.Document.Layout;
using Size = GemBox.Document.Size;
using Color = GemBox.Document.Color;
using Content = GemBox.Document.Content;
using Picture = GemBox.Document.Picture;
using TextBox = GemBox.Document.TextBox;
using Shape = GemBox.Document.Drawing.Shape;
using Group = GemBox.Document.Drawing.Group;
using ShapeType = GemBox.Document.Drawing.ShapeType;
using PictureBrush = GemBox.Document.Drawing.PictureBrush;
using PictureContent = GemBox.Document.Drawing.PictureContent;
using DrawingElement = GemBox.Document.Drawing.DrawingElement;

internal static class ShapeFactory {
		/// <summary>
		/// Unrecognised attribute keys go to DocumentExtensions6.Touch; the z-index is parsed with
		/// int.Parse, which throws on non-integer text.
		/// </summary>
		private static void ReadLayout(XmlElementReader reader, StyleResolver2 resolver, out Layout layout, out FrameStyle style) {
			var width = 0d; var height = 0d;
			double y = 0, x = 0;
			double? x1 = null, x2 = null, y1 = null, y2 = null;
			string styleName = null, anchorType = null, transform = null;
			ParagraphStyleSet styleSet;
			var zIndex = default(int?);
			foreach (var attribute in reader.GetAttributes())
				if (attribute.Key == ResourceStrings.GetString(-1864980358))
					transform = attribute.Value;
				else if (attribute.Key == ResourceStrings.GetString(-1864980303))
					width = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980225))
					y1 = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980327))
					x1 = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980414))
					height = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980319))
					x = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980267))
					anchorType = attribute.Value;
				else if (attribute.Key == ResourceStrings.GetString(-1864980480))
					styleName = attribute.Value;
				else if (attribute.Key == ResourceStrings.GetString(-1864980254))
					y2 = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980340))
					x2 = DocumentConverters.ParseMeasure(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864980395))
					zIndex = int.Parse(attribute.Value, CultureInfo.InvariantCulture);
				else if (attribute.Key == ResourceStrings.GetString(-1864980331))
					y = DocumentConverters.ParseMeasure(attribute.Value);
				else
					DocumentExtensions6.Touch(attribute.Key);
			// When all four corner coordinates are present they replace the plain position and
			// size: x1=10, x2=4, y1=2, y2=8 give x=10, y=2, width 6, height 6.
			if (x1 != null && x2 != null && y1 != null && y2 != null) {
				x = (double)x1;
				y = (double)y1;
				width = System.Math.Abs(x - (double)x2);
				height = System.Math.Abs(y - (double)y2);
			}
			var size = new Size(width, height);
			// No style name uses the resolver's current character style; an unknown name, or a
			// style set without a frame style, falls back to a new FrameStyle, so style is never
			// null.
			style = (styleName == null ? resolver.CurrentCharacterStyle : resolver.GetCharacterStyles().TryGetValue(styleName, out styleSet) ? styleSet : null)?.GetFrameStyle() ?? new FrameStyle();
			layout = DocumentLayoutHelpers.CreateLayout(style, size, anchorType, x, y, zIndex);
			// Rotation comes from the transform attribute and is applied after the layout exists.
			DocumentLayoutHelpers.ApplyRotation(layout, transform);
		}

		private static string ReadValueAttribute(XmlElementReader reader) {
			foreach (var attribute in reader.GetAttributes())
				if (attribute.Key == ResourceStrings.GetString(-1864980274)) return attribute.Value;
			// Returns an empty string, not null, when the attribute is absent.
			return string.Empty;
		}

		private static ShapeInfo ReadShapeInfo(XmlElementReader reader) {
			var info = new ShapeInfo { Attributes = reader.GetAttributes().ToList() };
			// Names are collected in child order, and the table match below needs the same order
			// and count.
			info.SetNames(new List<string>()); foreach (var childName in reader.GetChildContents())
				if (childName == ResourceStrings.GetString(-1864978629)) info.GetNames().Add(ReadValueAttribute(reader));
			if (info.GetNames().Count == 0) { info.SetShapeType(ShapeType.Rectangle); return info; }
			// FirstOrDefault returns a default pair with a null Value when nothing matches, which
			// selects Custom.
			var match = ShapeStringTable.GetShapeStrings().FirstOrDefault(pair => pair.Value.SequenceEqual(info.GetNames()));
			info.SetShapeType(match.Value == null ? ShapeType.Custom : match.Key);
			return info;
		}

		private static Content ReadImageContent(XmlElementReader reader, StyleResolver2 resolver) {
			string path = null;
			foreach (var attribute in reader.GetAttributes())
				if (attribute.Key == ResourceStrings.GetString(-1864978665)) path = attribute.Value;
				else DocumentExtensions6.Touch(attribute.Key);
			// Yields null when TryLoadImage fails, letting CreatePicture skip that child.
			return resolver.TryLoadImage(path, out Content content) ? content : null;
		}

		private static TextBox CreateTextBox(XmlElementReader reader, StyleResolver2 resolver, FrameStyle style, Layout layout) {
			// Vertical alignment is set only when the style's parent style name parses to an
			// alignment; padding, when present, becomes the internal margin.
			var textBox = new TextBox(resolver.GetDocument(), layout, ParagraphFactory.EnumerateFieldElements(reader, resolver).Select(state => state.GetBlock())); if (style?.GetParentStyleName() is string alignmentName && DocumentConverters.ParseVerticalAlignment(alignmentName) is { } alignment) textBox.TextBoxFormat.VerticalAlignment = alignment;
			if (style != null) if (style.GetPadding() is { } padding) textBox.TextBoxFormat.InternalMargin = padding; return textBox;
		}

		public static void RegisterImage(XmlElementReader reader, StyleResolver2 resolver) {
			string name = null, path = null;
			foreach (var attribute in reader.GetAttributes())
				if (attribute.Key == ResourceStrings.GetString(-1864978682))
					name = attribute.Value;
				else if (attribute.Key == ResourceStrings.GetString(-1864978665))
					path = attribute.Value;
			// Nothing is cached when loading fails; a repeated name overwrites the earlier
			// content.
			if (!resolver.TryLoadImage(path, out Content content)) return;
			resolver.GetCachedContents()[name] = content;
		}

		public static Shape CreateLineShape(XmlElementReader reader, StyleResolver2 resolver) {
			ReadLayout(reader, resolver, out Layout layout, out FrameStyle style);
			var shape = new Shape(resolver.GetDocument(), ShapeType.Line, layout);
			// The style's height value becomes the outline width and its width value the alpha:
			// 0.5 gives (byte)127.5 = 127.
			if (style?.GetHeight() is { } outlineWidth) shape.Outline.Width = outlineWidth;
			if (style?.GetBackgroundColor() is { } color) {
				Color outlineColor = color;
				if (style?.GetWidth() is { } opacity) outlineColor = new Color((byte)(opacity * 255), outlineColor);
				shape.Outline.Fill.SetSolid(outlineColor);
			}
			// Only these two child names are read, for title and description.
			foreach (var childName in reader.GetChildContents())
				if (childName == ResourceStrings.GetString(-1864978570)) shape.Metadata.Title = reader.ReadTextContent();
				else if (childName == ResourceStrings.GetString(-1864978586)) shape.Metadata.Description = reader.ReadTextContent(); return shape;
		}

		public static Shape CreateShape(XmlElementReader reader, StyleResolver2 resolver) {
			ReadLayout(reader, resolver, out Layout layout, out FrameStyle style);
			string title = null, description = null;
			// Returns null when no geometry child supplied a ShapeInfo; title and description are
			// kept from their children.
			ShapeInfo info = null; foreach (var childName in reader.GetChildContents())
				if (childName == ResourceStrings.GetString(-1864978570)) title = reader.ReadTextContent();
				else if (childName == ResourceStrings.GetString(-1864978586)) description = reader.ReadTextContent();
				else if (childName == ResourceStrings.GetString(-1864978601)) info = ReadShapeInfo(reader); if (info == null) return null; var shapeType = info.GetShapeType();
			// A linked style name that names an image cached by RegisterImage turns the shape into
			// a Picture; either way it starts as a rectangle and SetGeometry then sets the parsed
			// type, with custom geometry taken from the info.
			Shape shape = style.GetLinkedStyleName() != null && resolver.GetCachedContents().TryGetValue(style.GetLinkedStyleName(), out var content) ? new Picture(resolver.GetDocument(), content, layout, ShapeType.Rectangle) : new Shape(resolver.GetDocument(), ShapeType.Rectangle, layout);
			shape.SetGeometry(shapeType);
			if (shapeType == ShapeType.Custom) shape.SetCustomGeometry(info);
			DocumentLayoutHelpers.ApplyShapeStyle(shape, style); shape.Metadata.Title = title; shape.Metadata.Description = description; return shape;
		}

		public static Shape CreatePicture(XmlElementReader reader, StyleResolver2 resolver) {
			ReadLayout(reader, resolver, out Layout layout, out FrameStyle style);
			// Each image or text-box child replaces the shape built so far, so the last usable
			// child wins; an image that fails to load is skipped.
			Shape shape = null; foreach (var childName in reader.GetChildContents())
				if (childName == ResourceStrings.GetString(-1864978614)) {
					// The style's margin, taken relative to the image size, becomes the brush's
					// crop rectangle.
					var content = ReadImageContent(reader, resolver); if (content == null) continue; var brush = new PictureBrush(new PictureContent(content)); if (style != null) if (style.GetMargin() is { } margin) brush.SetCropRectangle(DocumentConverters.ToRelativeRectangle(margin, ContentTypeMapper.GetImageSize(content)));
					var picture = new Picture(resolver.GetDocument(), brush, false) { Layout = layout }; picture.SetAdjustValues(new Dictionary<string, double>()); shape = picture; }
				else if (childName == ResourceStrings.GetString(-1864978503)) shape = CreateTextBox(reader, resolver, style, layout);
			// Without a usable child the error image stands in; the frame style is stored under
			// the shape in the resolver's shape anchors.
			if (shape == null) shape = new Picture(resolver.GetDocument(), PictureLoader.ErrorImage); DocumentLayoutHelpers.ApplyShapeStyle(shape, style); resolver.GetShapeAnchors()[shape] = style; return shape;
		}

		public static Group CreateGroup(XmlElementReader reader, StyleResolver2 resolver) {
			// A style name missing from the resolver's character styles is skipped, leaving style
			// null for CreateLayout.
			var group = new Group(resolver.GetDocument()); int? zIndex = null; string anchorType = null; FrameStyle style = null; foreach (var attribute in reader.GetAttributes())
				if (attribute.Key == ResourceStrings.GetString(-1864980395)) zIndex = DocumentConverters.ParseNullableInt(attribute.Value);
				else if (attribute.Key == ResourceStrings.GetString(-1864978682)) group.Metadata.Name = attribute.Value;
				else if (attribute.Key == ResourceStrings.GetString(-1864980480))
				{ if (!resolver.GetCharacterStyles().TryGetValue(attribute.Value, out var styleSet)) continue; style = styleSet.GetFrameStyle(); }
				else if (attribute.Key == ResourceStrings.GetString(-1864980267)) anchorType = attribute.Value;
			// The layout starts with an empty size and no position; the size is set after the
			// children are measured.
			group.Layout = DocumentLayoutHelpers.CreateLayout(style, new Size(), anchorType, null, null, zIndex);
			double right = 0, bottom = 0; foreach (var inline in InlineReaders.ReadInlines(reader, resolver))
				if (inline.GetElement() is DrawingElement element) {
					// The group's size is the furthest right and bottom edge among floating
					// children: one at 10 with width 30 and one at 50 with width 5 give a width of
					// 55; other layouts add nothing to the size.
					group.GetElements().Add(element); if (element.Layout is FloatingLayout floating) { var elementRight = floating.HorizontalPosition.Value + floating.Size.Width; if (right < elementRight) right = elementRight; var elementBottom = floating.VerticalPosition.Value + floating.Size.Height; if (bottom < elementBottom) bottom = elementBottom; }
				} var size = new Size(right, bottom); group.Layout.Size = size; var margins = new PageMargins2(); margins.SetBottom(size.Width); margins.SetLeft(size.Height); group.GetElements().SetMargins(margins);
			return group;
		}
	}
