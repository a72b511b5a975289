/*
 * Converts a legacy vector-markup drawing, read through ElementReader2, into GemBox.Document
 * objects: shapes, pictures, text boxes, groups and OLE objects. ConvertCore scans the outer
 * element's children and records each recognised one as raw XML in a deferred action; the actions
 * replay in document order only after the scan shows no unrecognised child. Each shape passes
 * through ConvertShape, which resolves a referenced shape type from the context's style-definition
 * table into a StyleDefinition. It then builds a layout from attributes and the style declaration
 * string via ApplyShapeAttributes and ApplyStyle, and reads fill, stroke, text, image and wrap
 * children. Values the converter does not map collect in StyleDefinition.Attributes and are
 * attached as preserved data when the context is finalized. Groups recurse through ConvertChild
 * with a group-flagged style, so ApplyStyle gives their members floating layouts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed partial class ShapeConverter : InlineConverter {
	/// <summary>
	/// The constructor is private, so instances come only from ConvertElement, one per converted
	/// element.
	/// </summary>
	private ShapeConverter(IDocumentPackage package) : base(package) {
	}

	/// <summary>
	/// Returns null when ConvertCore meets a child element it does not recognise; otherwise it
	/// returns the drawing element, or an OleObject wrapping it.
	/// </summary>
	public static Inline ConvertElement(ElementReader2 reader, IDocumentPackage package) {
		return new ShapeConverter(package).ConvertCore(reader);
	}

	/// <summary>
	/// ReadWith hands the lambda a reader over the stream, and the lambda stores the overload's
	/// result in the captured local. If the callback never runs, null is returned.
	/// </summary>
	public static ShapeFormat[] ConvertStream(Stream stream, IDocumentPackage package) {
		ShapeFormat[] results = null;
		ElementReader2.ReadWith(stream, reader => results = ShapeConverter.ConvertStream(reader, package));
		return results;
	}

	/// <summary>
	/// Position and size are zero and useStyleSize is true, so only the type's own style
	/// declaration can give it a size. The metadata and overlap outputs are dropped because the
	/// definition is stored for later shapes rather than producing one.
	/// </summary>
	private static void ApplyShapeTypeStyle(ElementReader2 reader, StyleDefinition style) {
		DrawingMetadata metadata;
		bool allowOverlap;
		ApplyShapeAttributes(reader, style, default(Size2D), default(Size), true, out metadata, out allowOverlap);
		ApplyShapeTypeChildren(reader, style);
	}

	/// <summary>
	/// ReadAllText captures the child's markup now, while the reader is on it; the queued action
	/// later re-parses that text with a fresh reader and passes it to the handler.
	/// </summary>
	private static void AddDeferred(List<Action> actions, ElementReader2 reader, Action<ElementReader2> handler) {
		var xml = reader.ReadAllText();
		actions.Add(() => ElementReader2.ReadWith(xml, handler));
	}

	/// <summary>
	/// These are the element names routed to ConvertShape; the last one is also the name that
	/// ConvertShape checks to read a four-value coordinate attribute.
	/// </summary>
	private static bool IsShapeName(string name) {
		return name == ResourceStrings.GetString(-1865412506)
			|| name == ResourceStrings.GetString(-1865009794)
			|| name == ResourceStrings.GetString(-1865409071)
			|| name == ResourceStrings.GetString(-1865406322)
			|| name == ResourceStrings.GetString(-1865412495)
			|| name == ResourceStrings.GetString(-1865374129)
			|| name == ResourceStrings.GetString(-1865312004)
			|| name == ResourceStrings.GetString(-1865009907);
	}

	/// <summary>
	/// Children are only queued during the scan, so an unknown child makes the method return null
	/// before any conversion runs. After the scan the actions run in document order; each shape or
	/// group action overwrites element, so the last one wins.
	/// </summary>
	private Inline ConvertCore(ElementReader2 reader) {
		var styles = new StyleDefinition();
		DrawingElement element = null;
		OleObject oleObject = null;
		var actions = new List<Action>();
		foreach (var child in reader.ReadNext()) {
			var name = child.GetName();
			// A shape-type definition registers itself in the context's style table when its
			// action runs, so it is available only to shapes whose actions run after it.
			if (name == ResourceStrings.GetString(-1865411531)) {
				AddDeferred(actions, child, ReadShapeType);
			}
			else if (IsShapeName(name)) {
				AddDeferred(actions, child, r => element = ConvertShape(r, styles, false, null));
			}
			else if (name == ResourceStrings.GetString(-1865155633)) {
				AddDeferred(actions, child, r => element = ConvertGroup(r, styles));
			}
			else if (name == ResourceStrings.GetString(-1865405476)) {
				AddDeferred(actions, child, r => oleObject = ConvertOleObject(r, styles));
			}
			else if (name == ResourceStrings.GetString(-1865274991)) {
				// This child's text is stored under the same resource key as its element name and
				// ends up in the preserved data attached to the element below.
				styles.Attributes[ResourceStrings.GetString(-1865274991)] = child.ReadAllText();
			}
			else {
				return null;
			}
		}
		// Every conversion, shape-type registration included, happens here, after the loop has
		// confirmed that all children are recognised.
		foreach (var action in actions)
			action();
		// Preserved attributes are attached only for a finalized context. Entries under the
		// shape-type key or the child-element prefix are scanned declaration by declaration; any
		// value equal to a block's base name links that block to the element in the resource
		// registry.
		if (element != null && context.IsFinalized()) {
			element.SetPreservedData(styles.Attributes);
			var registry = context.GetDocument().GetResourceRegistry() as ResourceRegistry;
			if (registry != null) {
				foreach (KeyValuePair<string, string> entry in styles.Attributes.Entries) {
					if (entry.Key == ResourceStrings.GetString(-1865411531) || entry.Key.StartsWith(ResourceStrings.GetString(-1865012474), StringComparison.Ordinal)) {
						HtmlStyleConverter.ForEachStyleProperty(entry.Value, (property, value) => {
							FontKey4 key;
							if (CollectionHelper.TryFind<FontKey4>(context.GetBlocks(), k => k.GetBaseName() == value, out key))
								registry.AddElementNode(element, key);
						});
					}
				}
			}
		}
		// With an OLE child, the OleObject is returned and wraps the drawing element, which may
		// itself be null.
		if (oleObject == null)
			return element;
		oleObject.SetDrawingElement(element);
		return oleObject;
	}

	/// <summary>
	/// Registers a shape-type definition under its id; the first definition for an id wins and
	/// later duplicates are ignored. The index is read as an integer first; otherwise a double
	/// truncated to int is accepted only when non-negative. For example, "12.7" gives 12, while
	/// "-3.5" leaves hasIndex false.
	/// </summary>
	private void ReadShapeType(ElementReader2 reader) {
		var id = reader[ResourceStrings.GetString(-1865399963)];
		if (id == null || context.GetStyleDefinitions().ContainsKey(id))
			return;
		int index;
		double number;
		var hasIndex = int.TryParse(reader[ResourceStrings.GetString(-1865411565)], out index)
			|| double.TryParse(reader[ResourceStrings.GetString(-1865411565)], out number) && !((index = (int)number) < 0);
		// The raw XML is kept on the definition so that ConvertShape can copy it into the
		// preserved attributes of every shape that references this type.
		var xml = reader.ReadAllText();
		var style = new StyleDefinition() {
			Xml = xml
		};
		// A preset for the index seeds the format; when there is no index, or no preset is
		// returned, an empty ShapeFormat is used instead.
		style.Format = (hasIndex ? PresetShapes.GetPreset(index) : null) ?? new ShapeFormat();
		ElementReader2.ReadWith(xml, r => ApplyShapeTypeStyle(r, style));
		context.GetStyleDefinitions().Add(id, style);
	}

	/// <summary>
	/// Builds one shape from a shape element. normalizeLine is true only for group members, and
	/// parent is not read here. It returns null when no layout can be derived, which drops the
	/// shape.
	/// </summary>
	private Shape ConvertShape(ElementReader2 reader, StyleDefinition style, bool normalizeLine, Shape parent) {
		var shapeType = DrawingCodec.ParseShapeType(reader.GetName());
		// For an unrecognised element name, the name is stored under the empty key so that it
		// survives in the preserved data.
		if (shapeType == ShapeType.Custom)
			style.Attributes[string.Empty] = reader.GetName();
		var index = -1;
		var typeReference = reader[ResourceStrings.GetString(-1865214328)];
		// A leading '#' is stripped before lookup. The matched format is cloned so that this
		// shape's changes do not alter the shared definition, and the type id and raw XML are
		// recorded for preservation.
		if (typeReference != null) {
			if (StringExtensions.StartsWith(typeReference, '#'))
				typeReference = typeReference.Substring(1);
			StyleDefinition shapeTypeStyle;
			if (context.GetStyleDefinitions().TryGetValue(typeReference, out shapeTypeStyle)) {
				style.Format = shapeTypeStyle.Format?.Clone();
				style.Attributes[ResourceStrings.GetString(-1865012361)] = typeReference;
				style.Attributes[ResourceStrings.GetString(-1865411531)] = shapeTypeStyle.Xml;
			}
			index = DrawingCodec.ParseReferenceIndex(typeReference, shapeTypeStyle != null ? shapeTypeStyle.Format : null);
		}
		int parsedIndex;
		// The element's own index attribute is used only when the type reference did not yield
		// one.
		if (index == -1 && int.TryParse(reader[ResourceStrings.GetString(-1865411565)], out parsedIndex))
			index = parsedIndex;
		// When no shape type supplied a format, a preset for the index is used, or an empty format
		// when none matches.
		if (style.Format == null)
			style.Format = PresetShapes.GetPreset(index) ?? new ShapeFormat();
		// Specific element names force their geometry. A custom element inherits the shape type's
		// geometry when that geometry is set and is not itself custom.
		if (shapeType != ShapeType.Custom) {
			style.Format.SetGeometry(shapeType);
		}
		else if (style.Format.GetGeometry() != ShapeType.Custom && style.Format.GetGeometry() != default(ShapeType)) {
			shapeType = style.Format.GetGeometry();
		}
		var position = default(Size2D);
		var size = default(Size);
		var useStyleSize = true;
		// Lines get no fill and a 0.75 width before attributes are applied. Position is the
		// minimum corner of the two endpoints and size is the absolute difference, so from (10,20)
		// to (4,30) gives position (4,20) and size (6,10).
		if (shapeType == ShapeType.Line) {
			style.Format.SetFillColor(Color.Empty);
			style.Format.SetLineWidth(0.75);
			var from = reader[ResourceStrings.GetString(-1865411663)];
			var to = reader[ResourceStrings.GetString(-1865411674)];
			// Only when both endpoints are present are the style's left, top, width and height
			// ignored. Inside groups, each endpoint is also passed through a regex replacement
			// before parsing.
			if (from != null && to != null) {
				useStyleSize = false;
				if (normalizeLine) {
					from = System.Text.RegularExpressions.Regex.Replace(from, ResourceStrings.GetString(-1865012380), string.Empty);
					to = System.Text.RegularExpressions.Regex.Replace(to, ResourceStrings.GetString(-1865012380), string.Empty);
				}
			}
			var start = DrawingCodec.ParseSize(from, new Size2D(0d, 0d));
			// A missing endpoint falls back to the origin for the start and to 10 by 10 pixels for
			// the end.
			var end = DrawingCodec.ParseSize(to, new Size2D(10d, 10d, LengthUnit.Pixel));
			position = new Size2D(Math.Min(start.Width(), end.Width()), Math.Min(start.Height(), end.Height()));
			size = new Size(Math.Abs(end.Width() - start.Width()), Math.Abs(end.Height() - start.Height()));
		}
		else if (shapeType == ShapeType.Custom && reader.GetName() == ResourceStrings.GetString(-1865009907)) {
			var coordinates = reader[ResourceStrings.GetString(-1865258241)];
			if (coordinates != null) {
				var parts = coordinates.Split(new[] { ',' });
				if (parts.Length != 4) {
					style.Attributes[ResourceStrings.GetString(-1865012395)] = coordinates;
				}
				else {
					var values = parts
						.Select(part => DrawingCodec.ParseLengthWithUnit(part, LengthUnit.Emu, 0d))
						.ToArray();
					position = new Size2D(values[0], values[1]);
					size = new Size(Math.Abs(values[2] - position.Width()), Math.Abs(values[3] - position.Height()));
					useStyleSize = false;
				}
			}
		}

		DrawingMetadata metadata;
		bool allowOverlap;
		// A null layout means no style declaration produced a non-zero size, so the shape is
		// discarded.
		var layout = ApplyShapeAttributes(reader, style, position, size, useStyleSize, out metadata, out allowOverlap);
		if (layout == null)
			return null;
		var createShape = true;
		Shape shape = null;
		Brush fill = null;
		// Later children can replace the shape chosen by earlier ones. Any child not handled here
		// is preserved under the child prefix plus its element name.
		foreach (var child in reader.ReadNext()) {
			var name = child.GetName();
			if (name == ResourceStrings.GetString(-1865404590)) {
				layout = ApplyWrap(child, layout);
				continue;
			}
			if (name == ResourceStrings.GetString(-1865404444)) {
				// Only a picture fill turns the shape into a Picture; other brushes are kept in
				// fill and applied after the loop.
				fill = CreateFill(child, style);
				var pictureBrush = fill as PictureBrush;
				if (pictureBrush == null)
					continue;
				createShape = false;
				shape = new Picture(context.GetDocument(), pictureBrush, false);
				continue;
			}
			if (name == ResourceStrings.GetString(-1865409151)) {
				shape = ConvertTextBox(child, style);
				// A text box that fails to load leaves createShape true, so a plain shape is built
				// instead.
				createShape = shape == null;
				continue;
			}
			if (name == ResourceStrings.GetString(-1865409055)) {
				var picture = ConvertImageData(child, style);
				// Image data whose content cannot be loaded is ignored, and the shape stays a
				// plain shape.
				if (picture == null)
					continue;
				createShape = false;
				shape = picture;
				continue;
			}
			if (name == ResourceStrings.GetString(-1865411839) && shapeType == ShapeType.TextPath) {
				createShape = false;
				shape = ConvertTextPath(child, style);
				continue;
			}
			if (name == ResourceStrings.GetString(-1865411794)) {
				ApplyStroke(child, style);
				continue;
			}
			if (name == ResourceStrings.GetString(-1865012402)) {
				// The lock child takes effect only on a floating layout; inline layouts ignore it.
				if (layout == null || !layout.IsFloating)
					continue;
				((FloatingLayout)layout).SetAnchorLocked(true);
				continue;
			}
			style.Attributes[string.Concat(ResourceStrings.GetString(-1865012474), child.GetName())] = child.ReadAllText();
		}

		if (createShape) {
			shape = new Shape(context.GetDocument());
		}
		if (shape != null) {
			// The fallback is a one-inch square inline layout.
			shape.Layout = layout ?? new InlineLayout(new Size(1d, 1d, LengthUnit.Inch));
			if (shape.Layout.IsFloating) {
				((FloatingLayout)shape.Layout).SetAllowOverlap(allowOverlap);
			}
			shape.SetShapeType(shapeType);
			shape.Geometry = CreateCustomGeometry(style);
			// GetName holds the adjust value, set either from the adjust attribute or from a
			// rounded-rectangle arc size. When it parses as a number it is also stored in
			// AdjustValues; for example, an arc size of 0.25 becomes 25000.
			shape.AdjustText = style.Format.GetName();
			shape.SetHasPath(style.GetHasPath());
			shape.SetAdjustValues(new Dictionary<string, double>());
			double adjustValue;
			if (double.TryParse(style.Format.GetName(), out adjustValue)) {
				shape.AdjustValues[ResourceStrings.GetString(-1865412182)] = adjustValue;
			}
			Brush brush;
			// An explicit fill child wins. Otherwise, a flag explicitly set to false gives an
			// empty brush, a non-empty fill colour gives a solid brush with the format's alpha,
			// and anything else gives the default brush.
			if (fill != null) {
				brush = fill;
			}
			else {
				var filled = style.Format.GetLocked();
				if (!filled.GetValueOrDefault() & filled.HasValue) {
					brush = new Brush(BrushKind.Empty);
				}
				else {
					var fillColor = style.Format.GetFillColor();
					if (!fillColor.IsEmpty) {
						brush = new SolidColorBrush() {
							Color = new Color(style.Format.GetAlpha(), style.Format.GetFillColor())
						};
					}
					else {
						brush = new Brush(BrushKind.Default);
					}
				}
			}
			var textBox = shape as TextBox;
			// For text paths, the brush colour is applied as the font colour of the runs and the
			// paragraph mark in the first paragraph, instead of as a shape fill.
			if (textBox != null && textBox.ShapeType == ShapeType.TextPath) {
				var color = brush.GetPrimaryColor();
				var paragraph = textBox.Blocks.Cast<Paragraph>(0);
				paragraph.CharacterFormatForParagraphMark.FontColor = color;
				foreach (Inline inline in paragraph.Inlines) {
					var run = inline as Run;
					if (run != null) {
						run.CharacterFormat.FontColor = color;
					}
					else {
						var special = inline as SpecialCharacter;
						if (special != null) {
							special.CharacterFormat.FontColor = color;
						}
					}
				}
			}
			else {
				shape.SetFill(brush);
			}
			// PenSettings exist only after a stroke child has been read. Without them, a pen is
			// built from the line width, and its fill is cleared when the shape is not bordered; a
			// bordered shape with an empty line colour keeps the pen's own fill.
			var penSettings = style.Format.GetFill();
			if (penSettings != null) {
				shape.SetOutline(penSettings.CreatePen());
				shape.SetStartCap(penSettings.CreateStartCap());
				shape.SetEndCap(penSettings.CreateEndCap());
			}
			else {
				var pen = new Pen() {
					Width = style.Format.GetLineWidth(),
					JoinType = PenJoinType.Miter
				};
				if (style.Format.GetBordered()) {
					var lineColor = style.Format.GetLineColor();
					if (!lineColor.IsEmpty) {
						pen.Fill = new SolidColorBrush() {
							Color = style.Format.GetLineColor()
						};
					}
				}
				else {
					pen.Fill = null;
				}
				shape.SetOutline(pen);
			}
			if (metadata != null)
				shape.SetMetadata(metadata);
			if (style.Format.GetFlipped())
				shape.Metadata.SetFlipped(true);
			var autoFit = style.Format.GetAutoFit();
			if (autoFit.HasValue)
				shape.SetAutoFit(autoFit.Value);
			// These text settings apply only to text boxes. The nullable values left unset keep
			// the text box's current settings.
			if (shape.ElementType == ElementType.TextBox) {
				var format = ((TextBox)shape).TextBoxFormat;
				var wrapText = style.Format.GetWrapText();
				if (wrapText.HasValue)
					format.WrapText = wrapText.Value;
				format.TextDirection = style.Format.GetTextFlow();
				var margins = style.Format.GetInsetMargins();
				if (margins.HasValue)
					format.InternalMargin = margins.Value;
				var anchor = style.Format.GetAnchor();
				if (anchor.HasValue)
					format.VerticalAlignment = anchor.Value;
				// ApplyTextBoxStyle sets this flag only to true, which here selects resizing the
				// shape to fit its text.
				var fitShapeToText = style.Format.GetAllowOverlap();
				if (fitShapeToText.HasValue)
					format.AutoFit = fitShapeToText.Value ? TextAutoFit.ResizeShapeToFitText : TextAutoFit.NoAutoFit;
			}
			shape.SetShadowed(style.Format.GetShadowed());
		}
		return shape;
	}

	/// <summary>
	/// Builds an OLE object from its attributes. isLink stays true unless the link-type attribute
	/// says otherwise, so linking is the default. The relationship attribute supplies both the
	/// exported data and the link target used below.
	/// </summary>
	private OleObject ConvertOleObject(ElementReader2 reader, StyleDefinition style) {
		var oleObject = new OleObject(context.GetDocument());
		var isLink = true;
		FontKey4 entry = null;
		MemoryStream data = null;
		string link = null;
		string progId = null;
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865405864)) {
				oleObject.ShowAsIcon = attribute.Value.ToLowerInvariant() == ResourceStrings.GetString(-1865012291);
			}
			else if (key == ResourceStrings.GetString(-1865405952)) {
				oleObject.UpdateMode = attribute.Value == ResourceStrings.GetString(-1865012318) ? OleUpdateMode.OnCall : OleUpdateMode.Always;
			}
			else if (key == ResourceStrings.GetString(-1865392051)) {
				isLink = attribute.Value.ToLowerInvariant() == ResourceStrings.GetString(-1865410160);
			}
			else if (key == ResourceStrings.GetString(-1864994192)) {
				var targetName = attribute.Value;
				entry = context.GetBlocks().First(x => x.GetBaseName() == targetName);
				context.ExportEntry(targetName, out data, out link);
			}
			else if (key == ResourceStrings.GetString(-1865405866)) {
				oleObject.SetIconPath(attribute.Value);
			}
			else if (key == ResourceStrings.GetString(-1865405767)) {
				oleObject.SetPreviewPath(attribute.Value);
			}
			else if (key == ResourceStrings.GetString(-1865405853)) {
				progId = attribute.Value;
			}
		}
		if (isLink) {
			oleObject.SetLink(link, null, null);
		}
		else {
			oleObject.SetData(data, entry.GetVariant(), (string)null);
		}
		if (progId != null) {
			oleObject.ProgId = progId;
		}
		return oleObject;
	}

	/// <summary>
	/// Maps the shape element's attributes onto the style. Unmapped attributes are preserved under
	/// the attribute prefix. The style attribute returns null as soon as it yields no layout, so
	/// attributes after it are not read. The outputs default to no metadata and overlap allowed.
	/// </summary>
	private static Layout ApplyShapeAttributes(ElementReader2 reader, StyleDefinition style, Size2D position, Size size, bool useStyleSize, out DrawingMetadata metadata, out bool allowOverlap) {
		metadata = null;
		allowOverlap = true;
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865410237)) {
				string remaining;
				ApplyStyle(attribute.Value, style, position, size, useStyleSize, out remaining);
				if (style.Format.TextLayout == null)
					return null;
				if (string.IsNullOrEmpty(remaining))
					continue;
				style.Attributes[string.Concat(ResourceStrings.GetString(-1865005248), attribute.Key)] = remaining;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865012338))
				continue;
			if (key == ResourceStrings.GetString(-1865257199)) {
				style.Format.SetDescription(attribute.Value);
				// Marking the style as having a path lets CreateCustomGeometry decode this
				// description later.
				style.SetHasPath(true);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411744)) {
				style.Format.SetSize(ValueParser.ParseSize(attribute.Value));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411726)) {
				style.Format.SetPosition(ValueParser.ParsePoint(attribute.Value));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865412171)) {
				style.Format.SetLocked(new bool?(ValueParser.ParseBoolean(attribute.Value)));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411998)) {
				style.Format.SetFillColor(DrawingCodec.ParseColor(attribute.Value, style.Format.GetFillColor()));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865159489)) {
				style.Format.SetAlpha(DrawingCodec.ParseByteFraction(attribute.Value));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865412168)) {
				style.Format.SetBordered(ValueParser.ParseBoolean(attribute.Value));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411667)) {
				style.Format.SetLineColor(DrawingCodec.ParseColor(attribute.Value, style.Format.GetLineColor()));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411685)) {
				style.Format.SetLineWidth(DrawingCodec.ParseLengthWithUnit(attribute.Value, LengthUnit.Emu, 1d));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865409394)) {
				metadata = DrawingCodec.ParseDrawingMetadata(attribute.Value);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865012688) || key == ResourceStrings.GetString(-1865012242)) {
				// Overlap is allowed only for the two listed values; any other value of either
				// attribute disallows it.
				allowOverlap = attribute.Value == ResourceStrings.GetString(-1865225611) || attribute.Value == ResourceStrings.GetString(-1865187463);
				continue;
			}
			// Line endpoints are consumed by ConvertShape, so they are preserved only for shapes
			// that are not lines.
			if (key == ResourceStrings.GetString(-1865411663) || key == ResourceStrings.GetString(-1865411674)) {
				if (style.Format.GetGeometry() == ShapeType.Line)
					continue;
			}
			else if (key == ResourceStrings.GetString(-1865012260)) {
				// The arc size applies only to rounded rectangles without an adjust value already
				// set; the fraction defaults to 0.2 and is scaled by 100000 before formatting.
				if (style.Format.GetGeometry() != ShapeType.RoundedRectangle)
					continue;
				var format = style.Format;
				if (format.GetName() != null)
					continue;
				format.SetName((DrawingCodec.ParseFraction(attribute.Value, 0.2) * 100000d).ToString(ResourceStrings.GetString(-1865012692)));
				continue;
			}
			else if (key == ResourceStrings.GetString(-1865012327)) {
				style.Format.SetAutoFit(new bool?(ValueParser.ParseBoolean(attribute.Value)));
				// Setting autofit removes three previously preserved attributes, so the result
				// depends on attribute order.
				style.Attributes.Remove(ResourceStrings.GetString(-1865012717));
				style.Attributes.Remove(ResourceStrings.GetString(-1865012725));
				style.Attributes.Remove(ResourceStrings.GetString(-1865012639));
				continue;
			}
			else if (key == ResourceStrings.GetString(-1865012226) || key == ResourceStrings.GetString(-1865012274) || key == ResourceStrings.GetString(-1865399963)) {
				// A case-insensitive substring match on any of these three attributes turns the
				// shadow on; the attribute is preserved unless autofit is already true.
				if (StringExtensions.Contains(attribute.Value, ResourceStrings.GetString(-1865012642), StringComparison.OrdinalIgnoreCase)) {
					style.Format.SetShadowed(true);
				}
				if (style.Format.GetAutoFit().GetValueOrDefault())
					continue;
			}
			else if (key == ResourceStrings.GetString(-1865412182)) {
				style.Format.SetName(attribute.Value);
				continue;
			}
			else if (key == ResourceStrings.GetString(-1865012331)) {
				int shapeTypeId;
				// A shape type id that is not an integer is stored as null but is still preserved
				// below.
				style.Format.SetShapeTypeId(int.TryParse(attribute.Value, out shapeTypeId) ? new int?(shapeTypeId) : null);
			}
			style.Attributes[string.Concat(ResourceStrings.GetString(-1865005248), attribute.Key)] = attribute.Value;
		}
		// This can be null when no style attribute was present and the format carried no layout.
		return style.Format.TextLayout;
	}

	/// <summary>
	/// Parses a style declaration string into a layout and stores it on style.Format. Recognised
	/// keys set local values, eight keys are dropped, and the rest are rebuilt into remaining. It
	/// returns null, with no layout stored, when the final size is zero.
	/// </summary>
	private static Layout ApplyStyle(string value, StyleDefinition style, Size2D position, Size size, bool useStyleSize, out string remaining) {
		var builder = new StringBuilder();
		var isAbsolute = false;
		var behindText = false;
		var flipHorizontal = false;
		var flipVertical = false;
		int? zIndex = null;
		var rotation = 0d;
		double? left = null;
		double? top = null;
		double? width = null;
		double? height = null;
		var marginLeft = 0d;
		var marginTop = 0d;
		var horizontalAnchor = HorizontalPositionAnchor.Column;
		var horizontalType = HorizontalPositionType.Absolute;
		var verticalAnchor = VerticalPositionAnchor.Paragraph;
		var verticalType = VerticalPositionType.Absolute;
		double distanceLeft, distanceTop, distanceRight, distanceBottom;
		// Left and right distance from text default to 0.32 cm converted to points, about 9.07 pt;
		// top and bottom default to zero.
		distanceLeft = distanceRight = LengthUnitConverter.Convert(0.32, LengthUnit.Centimeter, LengthUnit.Point);
		distanceTop = distanceBottom = 0d;
		if (style.Format == null)
			style.Format = new ShapeFormat();
		foreach (var declaration in DrawingCodec.SplitDeclarations(value, builder)) {
			var key = declaration.Key;
			var text = declaration.Value;
			if (key == ResourceStrings.GetString(-1865412552)) {
				isAbsolute = text == ResourceStrings.GetString(-1865412567) || text == ResourceStrings.GetString(-1865012952);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410908)) {
				rotation = DrawingCodec.ParseRotation(text);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410613)) {
				horizontalType = DrawingCodec.ParseHorizontalPositionType(text);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410844)) {
				distanceRight = DrawingCodec.ParseLengthPoints(text, LengthUnit.Emu, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865412582)) {
				// Flip values are matched by letter, so a value containing both 'x' and 'y' sets
				// both flips.
				if (TextSearch.IndexOf(text, 'x', StringComparison.OrdinalIgnoreCase) >= 0)
					flipHorizontal = true;
				if (TextSearch.IndexOf(text, 'y', StringComparison.OrdinalIgnoreCase) >= 0)
					flipVertical = true;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865406415)) {
				left = new double?(DrawingCodec.ParseLengthPoints(text, 0d));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410954)) {
				verticalType = DrawingCodec.ParseVerticalPositionType(text);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411289)) {
				distanceTop = DrawingCodec.ParseLengthPoints(text, LengthUnit.Emu, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410596)) {
				marginTop = DrawingCodec.ParseLengthPoints(text, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410891)) {
				style.Format.SetFlipped(text == ResourceStrings.GetString(-1865410171));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410923)) {
				style.Format.SetAnchor(new VerticalAlignment?(DrawingCodec.ParseVerticalAlignment(text)));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411027)) {
				horizontalAnchor = DrawingCodec.ParseHorizontalAnchor(text);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410578)) {
				marginLeft = DrawingCodec.ParseLengthPoints(text, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410966)) {
				verticalAnchor = DrawingCodec.ParseVerticalAnchor(text);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865406271)) {
				top = new double?(DrawingCodec.ParseLengthPoints(text, 0d));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865258715)) {
				width = new double?(DrawingCodec.ParseLengthPoints(text, 72d));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865258711)) {
				height = new double?(DrawingCodec.ParseLengthPoints(text, 72d));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410943)) {
				distanceLeft = DrawingCodec.ParseLengthPoints(text, LengthUnit.Emu, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865410874)) {
				distanceBottom = DrawingCodec.ParseLengthPoints(text, LengthUnit.Emu, 0d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865412593)) {
				zIndex = DrawingCodec.TryParseInteger(text);
				// A negative z-index places the shape behind the text; a non-integer leaves both
				// the index and the flag unset.
				if (zIndex.HasValue)
					behindText = zIndex.Value < 0;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865012658)) {
				// An empty value, or the one listed value, turns wrapping on; any other value
				// turns it off.
				style.Format.SetWrapText(new bool?(string.IsNullOrEmpty(text) || text == ResourceStrings.GetString(-1865410691)));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865344337)
				|| key == ResourceStrings.GetString(-1865012508)
				|| key == ResourceStrings.GetString(-1865012517)
				|| key == ResourceStrings.GetString(-1865344357)
				|| key == ResourceStrings.GetString(-1865012551)
				|| key == ResourceStrings.GetString(-1865012590)
				|| key == ResourceStrings.GetString(-1865012596)
				|| key == ResourceStrings.GetString(-1865012942))
				continue;
			DrawingCodec.AppendDeclaration(builder, declaration.Key, declaration.Value);
		}

		// The style's own left, top, width and height override the values passed in only when
		// useStyleSize is true.
		if (useStyleSize) {
			if (left.HasValue)
				position = position.WithWidth(left.Value);
			if (top.HasValue)
				position = position.WithHeight(top.Value);
			if (width.HasValue)
				size = size.WithWidth(width.Value);
			if (height.HasValue)
				size = size.WithHeight(height.Value);
		}

		// Margins are added in all cases; for example, left 10 with a left margin of 5 gives an x
		// offset of 15.
		position = position.WithWidth(position.Width() + marginLeft);
		position = position.WithHeight(position.Height() + marginTop);
		// The builder's final character is dropped after the last appended declaration before the
		// leftover text is returned.
		if (builder.Length > 0)
			builder.Length = builder.Length - 1;
		remaining = builder.ToString();
		if (size.IsZero())
			return null;
		var format = style.Format;
		Layout layout;
		// The layout is inline only when the shape is not absolutely positioned and not inside a
		// group; every group member therefore floats.
		if (!isAbsolute && !style.IsInGroup()) {
			layout = new InlineLayout(size);
		}
		else {
			// Offsets are used only for absolute position types; relative types get zero.
			var floating = new FloatingLayout(
				new HorizontalPosition(horizontalAnchor, horizontalType == HorizontalPositionType.Absolute ? position.Width() : 0d, horizontalType),
				new VerticalPosition(verticalAnchor, verticalType == VerticalPositionType.Absolute ? position.Height() : 0d, verticalType),
				size);
			floating.SetBehindDocument(false);
			floating.WrappingStyle = behindText ? TextWrappingStyle.BehindText : TextWrappingStyle.InFrontOfText;
			floating.DistanceFromText = new Padding(distanceLeft, distanceTop, distanceRight, distanceBottom);
			floating.SetZOrder(zIndex);
			layout = floating;
		}
		format.TextLayout = layout;
		// With exactly one flip, the rotation is mirrored: 30 degrees with a horizontal flip
		// becomes 330, while both flips keep 30.
		if (rotation != 0d | flipHorizontal | flipVertical) {
			style.Format.TextLayout.Transform = new Transform() {
				Rotation = flipHorizontal != flipVertical ? PolygonGeometry2.NormalizeAngle(360d - rotation) : rotation,
				FlipHorizontal = flipHorizontal,
				FlipVertical = flipVertical
			};
		}
		return style.Format.TextLayout;
	}

	/// <summary>
	/// Builds a custom geometry from the path description. It returns null when there is no
	/// description, when decoding yields no paths, or when decoding throws.
	/// </summary>
	private static CustomGeometry CreateCustomGeometry(StyleDefinition style) {
		try {
			if (style.Format.GetDescription() == null)
				return null;
			var decoder = new PathDecoder(style.Format);
			var paths = decoder.DecodePath().ToArray();
			if (paths.Length == 0)
				return null;
			return new CustomGeometry(paths, null, null, null, null, default(GeometryBounds));
		}
		catch {
			return null;
		}
	}

	/// <summary>
	/// Resolves a fill child to a brush, checked in this order: the disabling values, an explicitly
	/// false flag, solid, pattern, gradient, picture, and finally a preserved brush. It returns
	/// null when nothing matches and the context is not finalized.
	/// </summary>
	private Brush CreateFill(ElementReader2 reader, StyleDefinition style) {
		var on = reader[ResourceStrings.GetString(-1865170099)];
		if (on == ResourceStrings.GetString(-1865223057) || on == ResourceStrings.GetString(-1865187501))
			return new Brush(BrushKind.Empty);
		var filled = style.Format.GetLocked();
		if (!filled.GetValueOrDefault() & filled.HasValue)
			return new Brush(BrushKind.Empty);

		var type = reader[ResourceStrings.GetString(-1865214328)];
		// A missing type is treated as solid. The colour falls back to the shape's fill colour and
		// the opacity to the shape's alpha, and an empty colour stays empty rather than receiving
		// an alpha.
		if (type == null || type == ResourceStrings.GetString(-1865404965)) {
			var color = DrawingCodec.ParseColor(reader[ResourceStrings.GetString(-1865397162)], style.Format.GetFillColor());
			return new SolidColorBrush() {
				Color = color.IsEmpty ? Color.Empty : new Color(DrawingCodec.ParseByteFraction(reader[ResourceStrings.GetString(-1865159489)], style.Format.GetAlpha()), color)
			};
		}
		if (type == ResourceStrings.GetString(-1865412517)) {
			var foreground = DrawingCodec.ParseColor(reader[ResourceStrings.GetString(-1865397162)], style.Format.GetFillColor());
			var background = DrawingCodec.ParseColor(reader[ResourceStrings.GetString(-1865412014)], Color.Empty);
			return new PatternBrush(context.LoadContent(reader[ResourceStrings.GetString(-1865399963)]), foreground, background);
		}
		if (type == ResourceStrings.GetString(-1865412531)) {
			var gradient = new GradientBrush();
			var rotateWithShape = reader[ResourceStrings.GetString(-1865297309)];
			gradient.RotateWithShape = rotateWithShape == null ? true : ValueParser.ParseBoolean(rotateWithShape);
			// The angle is stored as a fraction of a full turn, so 90 degrees becomes 0.25. Scaled
			// is set only when the focus fraction has magnitude exactly 1.
			gradient.Angle = DrawingCodec.ParseRotation(reader[ResourceStrings.GetString(-1865412027)]) / 360d;
			gradient.Scaled = Math.Abs(DrawingCodec.ParseFraction(reader[ResourceStrings.GetString(-1865412023)], 0d)) == 1d;
			var colors = reader[ResourceStrings.GetString(-1865156847)];
			if (!string.IsNullOrEmpty(colors)) {
				// Stops are separated by ';' or ','. Each stop must be exactly an offset and a
				// colour separated by one space; anything else is skipped.
				foreach (var stop in colors
					.Split(new[] {
						';',
						','
					})
					.Select(item => item.Trim())) {
					var parts = stop.Split(new[] {
						' '
					});
					if (parts.Length == 2) {
						var offset = DrawingCodec.ParseFraction(parts[0], 0d);
						var stopColor = DrawingCodec.ParseColor(parts[1], style.Format.GetFillColor());
						gradient.Stops.Add(new GradientStop(offset, stopColor));
					}
				}
			}
			return gradient;
		}
		if (type == ResourceStrings.GetString(-1865283674)) {
			var content = context.LoadContent(reader[ResourceStrings.GetString(-1865399963)]);
			// A picture fill whose content fails to load falls through to the preservation branch
			// below.
			if (content != null) {
				return new PictureBrush(new PictureContent(content));
			}
		}
		// The raw fill XML is kept under the empty key of a preserved brush, and relationships are
		// kept for the two listed types.
		if (context.IsFinalized()) {
			var xml = reader.ReadAllText();
			if (type == ResourceStrings.GetString(-1865412522) || type == ResourceStrings.GetString(-1865283674))
				context.PreserveRelationships(xml);
			var preserved = new PreservedBrush();
			preserved.SetBrushData(CreateDefaultStyles(xml));
			return preserved;
		}
		return null;
	}

	/// <summary>
	/// Fills PenSettings from a stroke child, seeded with the shape's bordered flag, line width and
	/// line colour so that the stroke's attributes override them. Every attribute is also recorded,
	/// and when finalized, child elements are recorded too and the collected map becomes the pen's
	/// DashPattern.
	/// </summary>
	private void ApplyStroke(ElementReader2 reader, StyleDefinition style) {
		var attributes = CreateDefaultStyles();
		var format = style.Format;
		var pen = format.GetFill();
		if (pen == null) {
			pen = new PenSettings();
			format.SetFill(pen);
		}
		pen.SetFilled(style.Format.GetBordered());
		pen.SetLineWidth(style.Format.GetLineWidth());
		pen.SetFillColor(style.Format.GetLineColor());
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865170099)) {
				pen.SetFilled(ValueParser.ParseBoolean(attribute.Value));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865012967)) {
				// An unparseable weight keeps the width already set on the pen.
				pen.SetLineWidth(DrawingCodec.ParseLengthWithUnit(attribute.Value, LengthUnit.Point, pen.GetLineWidth()));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865397162))
				pen.SetFillColor(DrawingCodec.ParseColor(attribute.Value, pen.GetFillColor()));
			else if (key == ResourceStrings.GetString(-1865159489))
				pen.SetAlpha(DrawingCodec.ParseByteFraction(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865411468))
				pen.SetJoinType(DrawingCodec.ParsePenJoinType(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012980))
				pen.SetMiterLimit(DrawingCodec.ParseFraction(attribute.Value, 8d));
			else if (key == ResourceStrings.GetString(-1865012869))
				pen.SetStrokeBrushName(attribute.Value);
			else if (key == ResourceStrings.GetString(-1865411608))
				pen.SetEndArrow(DrawingCodec.ParseLineEndType(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865411623))
				pen.SetEndWidth(DrawingCodec.ParseArrowSize(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865412044))
				pen.SetEndLength(DrawingCodec.ParseLineEndSize(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865412064))
				pen.SetStartArrow(DrawingCodec.ParseLineEndType(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012884))
				pen.SetStartWidth(DrawingCodec.ParseArrowSize(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865412088))
				pen.SetStartLength(DrawingCodec.ParseLineEndSize(attribute.Value));
			attributes[string.Concat(ResourceStrings.GetString(-1865005248), attribute.Key)] = attribute.Value;
		}
		if (context.IsFinalized()) {
			var xml = reader.ReadAllText();
			if (pen.GetStrokeBrushName() == ResourceStrings.GetString(-1865412522) || pen.GetStrokeBrushName() == ResourceStrings.GetString(-1865283674))
				context.PreserveRelationships(xml);
			ElementReader2.ReadWith(xml, r => {
				foreach (var child in r.ReadNext())
					attributes[string.Concat(ResourceStrings.GetString(-1865012474), child.GetName())] = child.ReadAllText();
			});
			pen.DashPattern = attributes;
		}
	}

	/// <summary>
	/// Reads only the keyword and path children of a shape type; other children are ignored.
	/// </summary>
	private static void ApplyShapeTypeChildren(ElementReader2 reader, StyleDefinition style) {
		foreach (var child in reader.ReadNext()) {
			var name = child.GetName();
			if (name == ResourceStrings.GetString(-1865411484))
				ReadKeywords(child, style);
			else if (name == ResourceStrings.GetString(-1865257199))
				ApplyPathOptions(child, style);
		}
	}

	private static void ApplyPathOptions(ElementReader2 reader, StyleDefinition style) {
		var format = style.Format;
		// The options object is created on first use and reused if another path child appears.
		var options = format.Outline ?? (format.Outline = new TextOptions());
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865399963))
				options.PrimaryLabel = attribute.Value;
			else if (key == ResourceStrings.GetString(-1865225537))
				options.SecondaryLabel = attribute.Value;
			else if (key == ResourceStrings.GetString(-1865411403))
				options.SetPadding(ValueParser.ParsePoint(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012902))
				options.SetAllowWrap(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012915))
				options.SetAllowHyphen(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012802))
				options.SetAllowSpacing(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865012817))
				options.SetHasShadow(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865411493))
				options.SetHasOutline(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865411398))
				options.SetHasUnderline(ValueParser.ParseBoolean(attribute.Value));
			else if (key == ResourceStrings.GetString(-1865411415))
				options.SetTag(attribute.Value);
			else if (key == ResourceStrings.GetString(-1865411449))
				options.SetAlternateText(attribute.Value);
			else if (key == ResourceStrings.GetString(-1865411339))
				options.SetHyperlink(attribute.Value);
			else if (key == ResourceStrings.GetString(-1865411361))
				options.SetIsHidden(ValueParser.ParseBoolean(attribute.Value));
		}
	}

	/// <summary>
	/// Collects one value per matching child, read from its named attribute, and replaces any
	/// keywords already on the format.
	/// </summary>
	private static void ReadKeywords(ElementReader2 reader, StyleDefinition style) {
		var keywords = new List<string>();
		foreach (var child in reader.ReadNext())
			if (child.GetName() == ResourceStrings.GetString(-1865223057))
				keywords.Add(child.GetAttributes().FirstOrDefault(x => x.Key == ResourceStrings.GetString(-1865411499)).Value);
		style.Format.Keywords = keywords;
	}

	/// <summary>
	/// The style leftovers and text-direction settings are applied before the content is read. A
	/// null from the context means no text box, and ConvertShape then builds a plain shape.
	/// </summary>
	private TextBox ConvertTextBox(ElementReader2 reader, StyleDefinition style) {
		style.Attributes[ResourceStrings.GetString(-1865012847)] = ApplyTextBoxStyle(reader[ResourceStrings.GetString(-1865410237)], style);
		var inset = reader[ResourceStrings.GetString(-1865405041)];
		if (!string.IsNullOrEmpty(inset))
			style.Format.SetInsetMargins(new Padding?(DrawingCodec.ParsePadding(inset)));
		var textBox = context.ReadTextBox(reader, null);
		if (textBox == null)
			return null;
		textBox.TextBoxFormat.SetLegacyFormat(true);
		return textBox;
	}

	/// <summary>
	/// Builds a one-paragraph text box holding the text-path string, which defaults to empty. The
	/// font name and size come from ApplyTextPathStyle, and the paragraph is centred with no
	/// spacing and single line spacing. Two attributes are preserved under their own prefix.
	/// </summary>
	private TextBox ConvertTextPath(ElementReader2 reader, StyleDefinition style) {
		style.Attributes[ResourceStrings.GetString(-1865012851)] = ApplyTextPathStyle(reader[ResourceStrings.GetString(-1865410237)], style);
		var text = reader[ResourceStrings.GetString(-1865411886)] ?? string.Empty;
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865170099) || key == ResourceStrings.GetString(-1865412301)) {
				style.Attributes[string.Concat(ResourceStrings.GetString(-1865012744), attribute.Key)] = attribute.Value;
			}
		}
		var document = context.GetDocument();
		var textBox = new TextBox(document);
		textBox.SetShapeType(ShapeType.TextPath);
		textBox.TextBoxFormat.InternalMargin = Padding.None;
		var characterFormat = new CharacterFormat();
		if (!string.IsNullOrEmpty(style.Format.GetUrl())) {
			characterFormat.FontName = style.Format.GetUrl();
		}
		var fontSize = style.Format.GetOpacity();
		// GetOpacity holds the font size parsed by ApplyTextPathStyle, which falls back to 1 point
		// when the size cannot be parsed.
		if (fontSize.HasValue) {
			characterFormat.Size = fontSize.Value;
		}
		var paragraph = new Paragraph(document, Run.Create(document, text, characterFormat, null)) {
			ParagraphFormat = {
				Alignment = HorizontalAlignment.Center,
				SpaceBeforeAuto = false,
				SpaceAfterAuto = false,
				SpaceBefore = 0.0,
				SpaceAfter = 0.0,
				LineSpacing = 1.0,
				LineSpacingRule = LineSpacingRule.Multiple
			},
			CharacterFormatForParagraphMark = characterFormat.Clone()
		};
		textBox.Blocks.Add(paragraph);
		return textBox;
	}

	/// <summary>
	/// Builds a picture with crop fractions, brightness and contrast. All attributes are preserved,
	/// and the recognised ones are also applied.
	/// </summary>
	private Picture ConvertImageData(ElementReader2 reader, StyleDefinition style) {
		string source = null;
		string relationshipId = null;
		var brightness = 0f;
		var contrast = 0f;
		var cropLeft = 0.0;
		var cropTop = 0.0;
		var cropRight = 0.0;
		var cropBottom = 0.0;
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865012771)) {
				source = attribute.Value;
				continue;
			}
			if (key == ResourceStrings.GetString(-1864994192)) {
				relationshipId = attribute.Value;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411939)) {
				contrast = DrawingCodec.ParseContrast(attribute.Value);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411922)) {
				brightness = DrawingCodec.ParseSpacing(attribute.Value);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865409349))
				cropLeft = DrawingCodec.ParseFraction(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409380))
				cropTop = DrawingCodec.ParseFraction(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409364))
				cropRight = DrawingCodec.ParseFraction(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409460))
				cropBottom = DrawingCodec.ParseFraction(attribute.Value, 0d);
			style.Attributes[string.Concat(ResourceStrings.GetString(-1865012800), attribute.Key)] = attribute.Value;
		}
		// The source attribute is tried first and the relationship id second; null is returned
		// when neither loads, leaving the caller's shape unchanged.
		var content = context.LoadContent(source) ?? context.LoadContent(relationshipId);
		if (content == null)
			return null;
		var brush = new PictureBrush(new PictureContent(content));
		brush.SetCropRectangle(new RelativeRectangle(cropLeft, cropTop, cropRight, cropBottom));
		var picture = new Picture(context.GetDocument(), brush, false);
		picture.SetBrightness(brightness);
		picture.SetContrast(contrast);
		return picture;
	}

	/// <summary>
	/// A wrap child with the listed type leaves the layout as it is. Otherwise an inline layout is
	/// replaced by a floating one at the column and paragraph origin with the same size, and each
	/// anchor keeps its current value when its attribute is missing.
	/// </summary>
	private static Layout ApplyWrap(ElementReader2 reader, Layout layout) {
		if (reader[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865193199))
			return layout;
		var floating = layout as FloatingLayout;
		if (floating == null)
			floating = new FloatingLayout(new HorizontalPosition(HorizontalPositionAnchor.Column, 0d, HorizontalPositionType.Absolute), new VerticalPosition(VerticalPositionAnchor.Paragraph, 0d, VerticalPositionType.Absolute), layout != null ? layout.Size : new Size(1d, 1d, LengthUnit.Inch));
		var horizontalAnchor = reader[ResourceStrings.GetString(-1865013185)];
		floating.HorizontalPosition = floating.HorizontalPosition.WithRelativeTo(DrawingCodec.ParseHorizontalAnchor(horizontalAnchor, floating.HorizontalPosition.RelativeTo));
		floating.VerticalPosition = floating.VerticalPosition.WithRelativeTo(DrawingCodec.ParseVerticalAnchor(reader[ResourceStrings.GetString(-1865013215)], floating.VerticalPosition.RelativeTo));
		floating.WrappingStyle = DrawingCodec.ParseTextWrappingStyle(reader[ResourceStrings.GetString(-1865214328)], floating.WrappingStyle);
		floating.WrapText = DrawingCodec.ParseWrapTextType(reader[ResourceStrings.GetString(-1865013229)]);
		return floating;
	}

	/// <summary>
	/// Applies text-box direction and autofit declarations and returns the leftover declarations,
	/// or null when none remain. The second direction key takes precedence over the first, and with
	/// neither the flow is horizontal.
	/// </summary>
	private static string ApplyTextBoxStyle(string value, StyleDefinition style) {
		if (string.IsNullOrEmpty(value))
			return value;
		var builder = new StringBuilder();
		TextDirection? direction = null;
		TextDirection? rotatedDirection = null;
		foreach (var declaration in DrawingCodec.SplitDeclarations(value, builder)) {
			var key = declaration.Key;
			if (key == ResourceStrings.GetString(-1865013224)) {
				if (declaration.Value == ResourceStrings.GetString(-1865013184))
					direction = TextDirection.Rotate90;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865013130)) {
				if (declaration.Value == ResourceStrings.GetString(-1865013071))
					rotatedDirection = TextDirection.Rotate270;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865013140)) {
				if (ValueParser.ParseBoolean(declaration.Value))
					style.Format.SetAllowOverlap(new bool?(true));
				continue;
			}
			DrawingCodec.AppendDeclaration(builder, declaration.Key, declaration.Value);
		}
		if (rotatedDirection.HasValue) {
			style.Format.SetTextFlow(rotatedDirection.Value);
		}
		else if (direction.HasValue) {
			style.Format.SetTextFlow(direction.Value);
		}
		else {
			style.Format.SetTextFlow(TextDirection.Horizontal);
		}
		return builder.Length > 0 ? builder.ToString(0, builder.Length - 1) : null;
	}

	/// <summary>
	/// Stores the font name, with a substring removed, and the font size, and returns the leftover
	/// declarations, or null when none remain.
	/// </summary>
	private static string ApplyTextPathStyle(string value, StyleDefinition style) {
		if (string.IsNullOrEmpty(value))
			return value;
		var builder = new StringBuilder();
		foreach (var declaration in DrawingCodec.SplitDeclarations(value, builder)) {
			var key = declaration.Key;
			if (key == ResourceStrings.GetString(-1865411899)) {
				style.Format.SetUrl(declaration.Value.Replace(ResourceStrings.GetString(-1865220860), string.Empty));
				continue;
			}
			if (key == ResourceStrings.GetString(-1865295346)) {
				style.Format.SetOpacity(new double?(DrawingCodec.ParseLengthPoints(declaration.Value, 1d)));
				continue;
			}
			DrawingCodec.AppendDeclaration(builder, declaration.Key, declaration.Value);
		}
		return builder.Length > 0 ? builder.ToString(0, builder.Length - 1) : null;
	}

	/// <summary>
	/// Builds a group whose layout comes from its own attributes; a group without a layout is
	/// dropped. Children are converted one by one through ConvertChild, and those that return null
	/// are skipped.
	/// </summary>
	private Group ConvertGroup(ElementReader2 reader, StyleDefinition style) {
		PageMargins2 coordinates;
		var layout = ApplyGroupAttributes(reader, style, out coordinates);
		if (layout == null)
			return null;
		var group = new Group(context.GetDocument(), layout);
		group.GetElements().SetCoordinateSystem(coordinates);
		foreach (var child in reader.ReadNext()) {
			var name = child.GetName();
			if (name == ResourceStrings.GetString(-1865404590)) {
				layout = ApplyWrap(child, layout);
				continue;
			}
			if (name == ResourceStrings.GetString(-1865012402)) {
				if (layout == null || !layout.IsFloating)
					continue;
				((FloatingLayout)layout).SetAnchorLocked(true);
				continue;
			}
			var element = ConvertChild(child);
			if (element != null)
				group.GetElements().Add(element);
		}
		return group;
	}

	/// <summary>
	/// The PageMargins2 slots carry the group's coordinate system: bottom and left hold its size,
	/// defaulting to 1000 by 1000, and top and right hold its origin. For example, a size value of
	/// "2000,500" sets bottom 2000 and left 500, and a missing second part gives 1.
	/// </summary>
	private static Layout ApplyGroupAttributes(ElementReader2 reader, StyleDefinition style, out PageMargins2 coordinates) {
		var margins = new PageMargins2();
		margins.SetBottom(1000d);
		margins.SetLeft(1000d);
		coordinates = margins;
		foreach (var attribute in reader.GetAttributes()) {
			var key = attribute.Key;
			if (key == ResourceStrings.GetString(-1865410237)) {
				string remaining;
				ApplyStyle(attribute.Value, style, default(Size2D), default(Size), true, out remaining);
				if (style.Format.TextLayout == null)
					return null;
				if (string.IsNullOrEmpty(remaining))
					continue;
				style.Attributes[string.Concat(ResourceStrings.GetString(-1865005248), attribute.Key)] = remaining;
				continue;
			}
			if (key == ResourceStrings.GetString(-1865012338))
				continue;
			if (key == ResourceStrings.GetString(-1865411744)) {
				var sizeParts = attribute.Value.Split(new[] { ',' });
				coordinates.SetBottom(DrawingCodec.ParseLengthPoints(sizeParts[0], 1d));
				coordinates.SetLeft(sizeParts.Length > 1 ? DrawingCodec.ParseLengthPoints(sizeParts[1], 1d) : 1d);
				continue;
			}
			if (key == ResourceStrings.GetString(-1865411726)) {
				var originParts = attribute.Value.Split(new[] { ',' });
				coordinates.SetTop(DrawingCodec.ParseLengthPoints(originParts[0], 0d));
				coordinates.SetRight(originParts.Length > 1 ? DrawingCodec.ParseLengthPoints(originParts[1], 0d) : 0d);
				continue;
			}
			style.Attributes[string.Concat(ResourceStrings.GetString(-1865005248), attribute.Key)] = attribute.Value;
		}
		return style.Format.TextLayout;
	}

	/// <summary>
	/// Converts one group member using a style flagged as in-group. Shape types are registered at
	/// once rather than deferred, so a type must come before the members that use it. OLE objects
	/// and the other listed element survive only as raw preserved XML in a finalized context.
	/// </summary>
	private DrawingElement ConvertChild(ElementReader2 reader) {
		var style = new StyleDefinition();
		style.SetIsInGroup(true);
		DrawingElement element = null;
		var name = reader.GetName();
		if (name == ResourceStrings.GetString(-1865411531)) {
			ReadShapeType(reader);
		}
		else if (IsShapeName(name)) {
			element = ConvertShape(reader, style, true, null);
		}
		else if (name == ResourceStrings.GetString(-1865155633)) {
			element = ConvertGroup(reader, style);
		}
		else if (name == ResourceStrings.GetString(-1865405476) || name == ResourceStrings.GetString(-1865274991)) {
			if (context.IsFinalized()) {
				var preserved = new PreservedDrawingElement(context.GetDocument());
				preserved.SetPreservedData(reader.ReadAllText());
				return preserved;
			}
			return null;
		}
		else {
			return null;
		}
		if (element != null && context.IsFinalized())
			element.SetPreservedData(style.Attributes);
		return element;
	}

	/// <summary>
	/// Creates an empty attribute map that uses the codec's key comparer.
	/// </summary>
	internal static QueryParameters CreateDefaultStyles() {
		return new QueryParameters(DrawingCodec.KeyComparer);
	}

	/// <summary>
	/// Stores the whole XML under the empty key so that it can be written back unchanged.
	/// </summary>
	private static QueryParameters CreateDefaultStyles(string xml) {
		var styles = new QueryParameters(DrawingCodec.KeyComparer);
		styles[string.Empty] = xml;
		return styles;
	}
}
