/*
 * Builds document drawing elements (shapes, pictures, text boxes, text paths and groups) from a
 * tree of markup elements read through ElementReader2. It turns attribute and style strings into
 * layouts, fills, outlines and text-box settings. Read walks the top-level children in order:
 * shape-type definitions are registered by id, embedded base64 data is stored as resource bytes,
 * and shape or group children produce the returned element, so definitions and data must come
 * before the shapes that use them. Each shape gathers its settings in a ShapeState, first seeded
 * from a referenced definition and then overridden by its own attributes, style and child
 * elements, and the shape is built from that state at the end. Group children are rescaled from
 * the group's coordinate space into the group's layout size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;
using GemBox.Document.Drawing;
using Path = System.IO.Path;
using Shape = GemBox.Document.Drawing.Shape;

/// <summary>
/// Reads one drawing from a reader positioned on its container element. It is created only through
/// ReadElement, which passes the resource table to the ObjectFactory4 base.
/// </summary>
internal sealed class ShapeReader : ObjectFactory4
{
	private ShapeReader(IResourceTable resources) : base(resources)
	{
	}

	/// <summary>
	/// Entry point. A new ShapeReader is made for every call, so nothing read here is carried over
	/// between calls except what is written into ResourceHolder, such as registered definitions and
	/// resource bytes.
	/// </summary>
	public static DrawingElement ReadElement(ElementReader2 reader, IResourceTable resources)
	{
		return new ShapeReader(resources).Read(reader);
	}

	/// <summary>
	/// Children are handled in document order, and a later shape or group child replaces an element
	/// read earlier, so only the last one is returned. A child with an unrecognised name makes the
	/// whole read return null, even if a shape was already read.
	/// </summary>
	private DrawingElement Read(ElementReader2 reader)
	{
		// One ShapeState is shared by every top-level child, so parameters stored by a text child
		// are seen by a later shape child.
		var state = new ShapeState();
		DrawingElement element = null;

		// A shape-type child returns nothing itself. It only registers a definition that later
		// shapes can reference by id.
		foreach (ElementReader2 child in reader.ReadNext())
		{
			string name = child.GetName();

			if (name == ResourceStrings.GetString(-1865411531))
			{
				ReadShapeType(child);
			}
			else if (IsShapeElement(name))
			{
				element = ReadShape(child, state);
			}
			else if (name == ResourceStrings.GetString(-1865155633))
			{
				element = ReadGroup(child, state, null, default(Size), default(Size2D));
			}
			else if (name == ResourceStrings.GetString(-1865405476) || name == ResourceStrings.GetString(-1865274991))
			{
				// Either of the two element names is stored under the first name's key, so the two
				// forms end up in the same entry and a later one replaces an earlier one.
				state.Parameters[ResourceStrings.GetString(-1865405476)] = child.ReadAllText();
			}
			else if (name == ResourceStrings.GetString(-1864915951))
			{
				string resourceName = child[ResourceStrings.GetString(-1865257806)];
				// CR and LF are removed before decoding so that base64 text broken over lines
				// decodes as a single block. Convert.FromBase64CharArray throws FormatException on
				// invalid input, and that exception is not caught here.
				char[] chars = child.ReadTextOrEmpty().Where(c => c != '\r' && c != '\n').ToArray();
				// The bytes are stored under the element's name attribute, and ReadImageData later
				// looks them up by its source attribute. For that lookup to succeed, the data
				// element must come before the image in the child order.
				ResourceHolder.GetResourceBytes()[resourceName] = Convert.FromBase64CharArray(chars, 0, chars.Length);
			}
			else
			{
				return null;
			}
		}

		return element;
	}

	/// <summary>
	/// Lists the element names that ReadShape accepts. ReadShape then maps the name to a ShapeType,
	/// and any name that maps to Custom is stored in state.
	/// </summary>
	private static bool IsShapeElement(string name)
	{
		return name == ResourceStrings.GetString(-1865312004)
			|| name == ResourceStrings.GetString(-1865009907)
			|| name == ResourceStrings.GetString(-1865412506)
			|| name == ResourceStrings.GetString(-1865009794)
			|| name == ResourceStrings.GetString(-1865409071)
			|| name == ResourceStrings.GetString(-1865406322)
			|| name == ResourceStrings.GetString(-1865412495)
			|| name == ResourceStrings.GetString(-1865374129);
	}

	/// <summary>
	/// IsTrue and IsFalse each accept two spellings. Any other value, including null, gives false
	/// from both, so a caller can tell an explicit "off" apart from an attribute that is missing or
	/// unrecognised.
	/// </summary>
	private static bool IsTrue(string value)
	{
		return value == ResourceStrings.GetString(-1865225611) || value == ResourceStrings.GetString(-1865187463);
	}

	private static bool IsFalse(string value)
	{
		return value == ResourceStrings.GetString(-1865223057) || value == ResourceStrings.GetString(-1865187501);
	}

	/// <summary>
	/// Registers a reusable shape definition. Its attributes are parsed once into a ShapeState, and
	/// ReadShape later copies that state into any shape that references the id.
	/// </summary>
	private void ReadShapeType(ElementReader2 reader)
	{
		string id = reader[ResourceStrings.GetString(-1865399963)];
		string adjustValue = reader[ResourceStrings.GetString(-1865411565)];
		int parsedAdjustValue = 0;
		// The adjust value is kept only when it parses as an invariant-culture integer. A missing
		// or non-numeric value is stored as null, not as 0.
		bool hasAdjustValue = adjustValue != null && int.TryParse(adjustValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedAdjustValue);
		// The body is read before the id check, so the element is consumed even when it is
		// skipped.
		string content = reader.ReadAllText();

		// The first definition for an id wins. A later element with the same id is ignored, and an
		// element with no id is not registered at all.
		if (id != null && !ResourceHolder.GetFontEntries().ContainsKey(id))
		{
			var definitionState = new ShapeState();
			// ReadLayout is run here only for its side effects on definitionState. It gets a zero
			// offset and size and a Custom shape type, and the layout it returns is discarded.
			ElementReader2.ReadWith(content, child => ReadLayout(child, definitionState, default(Size2D), default(Size), true, ShapeType.Custom, out _, out _));

			ResourceHolder.GetFontEntries().Add(id, new StyleDefinition2(content, hasAdjustValue ? parsedAdjustValue : (int?)null, definitionState));
		}
	}

	/// <summary>
	/// Returns null when the style yields no usable size, or when an image child cannot be loaded.
	/// Settings are resolved in this order: line defaults, then the referenced definition, then
	/// this element's attributes, then its child elements, so each later source overrides the
	/// earlier ones.
	/// </summary>
	private Shape ReadShape(ElementReader2 reader, ShapeState state)
	{
		ShapeType shapeType = DocumentValueConverter.ParseShapeType(reader.GetName());

		// For a custom shape, the raw element name is kept under the empty-string key so it is not
		// lost.
		if (shapeType == ShapeType.Custom)
			state.Parameters[string.Empty] = reader.GetName();

		var offset = default(Size2D);
		var size = default(Size);

		// A line's box is taken from its two end points. For example, from (20,5) and to (10,30)
		// give an offset of (10,5) and a size of (10,25). ReadStyle later adds any style offsets
		// to this offset.
		if (shapeType == ShapeType.Line)
		{
			// Lines start with no fill and a 0.75 stroke width. Attributes read later in
			// ReadLayout can still override these values.
			state.FillColor = Color.Empty;
			state.StrokeWidth = 0.75;
			Size2D from = DocumentValueConverter.ParsePointPair(reader[ResourceStrings.GetString(-1865411663)], new Size2D(0d, 0d));
			Size2D to = DocumentValueConverter.ParsePointPair(reader[ResourceStrings.GetString(-1865411674)], new Size2D(10d, 10d, LengthUnit.Pixel));

			offset = new Size2D(Math.Min(from.Width(), to.Width()), Math.Min(from.Height(), to.Height()));
			size = new Size(Math.Abs(to.Width() - from.Width()), Math.Abs(to.Height() - from.Height()));
		}

		string master = reader[ResourceStrings.GetString(-1865214328)];

		if (master != null)
		{
			// The reference may start with '#'. That character is removed so the value matches the
			// id under which ReadShapeType registered the definition.
			if (StringExtensions.StartsWithChar(master, '#'))
				master = master.Substring(1);

			StyleDefinition2 definition;
			if (ResourceHolder.GetFontEntries().TryGetValue(master, out definition))
			{
				// The definition's state is copied before ReadLayout runs, so this element's own
				// attributes override the values it inherits.
				definition.GetState().CopyTo(state);
				state.Parameters[ResourceStrings.GetString(-1865012361)] = master;
				state.Parameters[ResourceStrings.GetString(-1865411531)] = definition.GetContent();
			}

			// ParseShapeReference is also called when no definition was found, and then it gets a
			// null definition. Only four results change the shape type. Result 75 also removes the
			// fill and the stroke, and result 32 becomes a line with the same defaults as an
			// explicit line. Any other result leaves the type unchanged.
			switch (DocumentValueConverter.ParseShapeReference(master, definition))
			{
				case 202:
					shapeType = ShapeType.Rectangle;
					break;

				case 75:
					shapeType = ShapeType.Rectangle;
					state.FillColor = Color.Empty;
					state.StrokeColor = Color.Empty;
					state.StrokeWidth = 0d;
					break;

				case 32:
					shapeType = ShapeType.Line;
					state.FillColor = Color.Empty;
					state.StrokeWidth = 0.75;
					break;

				case 136:
					shapeType = ShapeType.TextPath;
					break;
			}
		}

		// IsLineVisible on the element name decides whether ReadStyle takes the position and size
		// from the style, or keeps the offset and size passed in.
		Layout layout = ReadLayout(reader, state, offset, size, DocumentValueConverter.IsLineVisible(reader.GetName()), shapeType, out DrawingMetadata metadata, out bool allowInCell);

		// A zero size from the style produces no shape at all. The child elements are then left
		// unread.
		if (layout == null)
			return null;

		bool createShape = true;
		Shape shape = null;
		Brush fill = null;
		OutlineStyle outline = null;

		foreach (ElementReader2 child in reader.ReadNext())
		{
			string name = child.GetName();

			if (name == ResourceStrings.GetString(-1865409151))
			{
				// A text box replaces the plain shape. If ReadTextBox returns null, a plain shape
				// is still created below.
				shape = ReadTextBox(child, state);
				createShape = shape == null;
			}
			else if (name == ResourceStrings.GetString(-1865409055))
			{
				// An image never falls back to a plain shape. If the picture fails to load, shape
				// stays null and nothing is returned.
				createShape = false;
				shape = ReadImageData(child, state);
			}
			else if (name == ResourceStrings.GetString(-1865411839) && shapeType == ShapeType.TextPath)
			{
				createShape = false;
				shape = ReadTextPath(child, state);
			}
			else if (name == ResourceStrings.GetString(-1865404590))
			{
				// ReadWrap may replace an inline layout with a floating one, so the result is
				// assigned back to layout.
				layout = ReadWrap(child, layout);
			}
			else if (name == ResourceStrings.GetString(-1865404444))
			{
				fill = ReadFill(child, state);
			}
			else if (name == ResourceStrings.GetString(-1865411794))
			{
				outline = ReadStroke(child, state);
			}
			else if (name == ResourceStrings.GetString(-1865012402))
			{
				if (layout != null && layout.IsFloating)
					((FloatingLayout)layout).SetLockAnchor(true);
			}
			else
			{
				// Any other child element is kept as raw text under a prefixed key named after the
				// element.
				state.Parameters[ResourceStrings.GetString(-1865012474) + child.GetName()] = child.ReadAllText();
			}
		}

		if (createShape)
			shape = new Shape(ResourceHolder.GetDocument());

		if (shape != null)
		{
			shape.Layout = layout ?? new InlineLayout(new Size(1d, 1d, LengthUnit.Inch));
			// The allow-in-cell flag from ReadLayout applies only to floating layouts. Inline
			// shapes ignore it.
			if (shape.Layout.IsFloating)
				((FloatingLayout)shape.Layout).SetAllowInCell(allowInCell);

			shape.SetShapeType(shapeType);
			shape.SetAdjustments(state.Adjustments);

			// Fill precedence: a parsed fill child wins. Next, a filled state with a color gives a
			// solid brush, using opacity 255 when none is set. An explicit not-filled state gives
			// an empty brush, and otherwise the default brush is used. A filled state with an
			// empty color leaves the brush null.
			Brush brush = null;
			if (fill != null)
			{
				brush = fill;
			}
			else if (state.IsFilled)
			{
				if (!state.FillColor.IsEmpty)
					brush = new SolidColorBrush { Color = new Color(state.FillOpacity.GetValueOrDefault(255), state.FillColor) };
			}
			else if (state.IsNotFilled)
			{
				brush = new Brush(BrushKind.Empty);
			}
			else
			{
				brush = new Brush(BrushKind.Default);
			}

			var textBox = shape as TextBox;
			// A text path shows its fill as text color. The brush color, or the default text color
			// when there is no brush, is applied to every run and special character in the
			// paragraph, and the shape fill is left unset.
			if (textBox != null && textBox.ShapeType == ShapeType.TextPath)
			{
				Color color = brush != null ? brush.GetColor() : Color.DefaultText;
				foreach (Inline inline in textBox.Blocks.Cast<Paragraph>(0).Inlines)
				{
					if (inline is Run run)
						run.CharacterFormat.FontColor = color;
					else if (inline is SpecialCharacter character)
						character.CharacterFormat.FontColor = color;
				}
			}
			else
			{
				shape.SetFill(brush);
			}

			// A stroke child provides the pen and both arrow caps. Without one, a miter-joined pen
			// is built from the state.
			if (outline != null)
			{
				shape.SetOutline(outline.GetLine());
				shape.SetHeadArrow(outline.GetHeadArrow());
				shape.SetTailArrow(outline.GetTailArrow());
			}
			else
			{
				var pen = new Pen { Width = state.StrokeWidth, JoinType = PenJoinType.Miter };
				// When stroked but with an empty color, pen.Fill is left as the new Pen has it.
				// When not stroked, the fill is cleared so no outline is drawn.
				if (state.IsStroked)
				{
					if (!state.StrokeColor.IsEmpty)
						pen.Fill = new SolidColorBrush { Color = state.StrokeColor };
				}
				else
				{
					pen.Fill = null;
				}

				shape.SetOutline(pen);
			}

			if (metadata != null)
				shape.SetMetadata(metadata);

			// Hidden is applied after SetMetadata, so a metadata object parsed from the attributes
			// cannot undo it.
			if (state.IsHidden)
				shape.Metadata.SetHidden(true);

			if (state.IsHorizontalRule.HasValue)
				shape.SetHorizontalRule(state.IsHorizontalRule.Value);

			if (shape.ElementType == ElementType.TextBox)
			{
				TextBoxFormat format = ((TextBox)shape).TextBoxFormat;

				if (state.WrapText.HasValue)
					format.WrapText = state.WrapText.Value;
				// The text direction is always assigned, while the other text-box settings are
				// changed only when the style set them.
				format.TextDirection = state.TextDirection;
				if (state.TextMargin.HasValue)
					format.InternalMargin = state.TextMargin.Value;
				if (state.VerticalAlignment.HasValue)
					format.VerticalAlignment = state.VerticalAlignment.Value;
				if (state.AutoFit.HasValue)
					format.AutoFit = state.AutoFit.Value ? TextAutoFit.ResizeShapeToFitText : TextAutoFit.NoAutoFit;
			}

			shape.SetWatermark(state.IsWatermark);
		}

		return shape;
	}

	/// <summary>
	/// Applies the element's attributes to state and returns the layout built from the style
	/// attribute. The layout stays null when there is no style attribute. A style that gives zero
	/// size returns null at once, and any attributes after it are left unprocessed.
	/// </summary>
	private static Layout ReadLayout(ElementReader2 reader, ShapeState state, Size2D offset, Size size, bool useStyleBounds, ShapeType shapeType, out DrawingMetadata metadata, out bool allowInCell)
	{
		metadata = null;
		// Shapes are allowed in table cells unless an attribute says otherwise.
		allowInCell = true;
		Layout layout = null;

		foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
		{
			string key = attribute.Key;
			string value = attribute.Value;

			if (key == ResourceStrings.GetString(-1865012338))
				continue;

			if (key == ResourceStrings.GetString(-1865410237))
			{
				layout = ReadStyle(value, state, offset, size, useStyleBounds, out string remainingStyle);
				if (layout == null)
					return null;
				// Style declarations that ReadStyle does not consume are kept as one string under
				// the prefixed key.
				if (!string.IsNullOrEmpty(remainingStyle))
					state.Parameters[ResourceStrings.GetString(-1865005248) + key] = remainingStyle;
			}
			else if (key == ResourceStrings.GetString(-1865412171))
			{
				// Both flags are set from the same value, so an unrecognised value clears both and
				// ReadShape falls back to the default brush.
				state.IsFilled = IsTrue(value);
				state.IsNotFilled = IsFalse(value);
			}
			else if (key == ResourceStrings.GetString(-1865411998))
			{
				// The current state color is passed as the fallback, so an unparsable value keeps
				// the color inherited from the definition or the line defaults.
				state.FillColor = DocumentValueConverter.ParseColor(value, state.FillColor);
			}
			else if (key == ResourceStrings.GetString(-1865159489))
			{
				state.FillOpacity = DocumentValueConverter.ParseAlphaByte(value);
			}
			else if (key == ResourceStrings.GetString(-1865412168))
			{
				state.IsStroked = IsTrue(value);
			}
			else if (key == ResourceStrings.GetString(-1865411667))
			{
				state.StrokeColor = DocumentValueConverter.ParseColor(value, state.StrokeColor);
			}
			else if (key == ResourceStrings.GetString(-1865411685))
			{
				state.StrokeWidth = DocumentValueConverter.ParseLength(value, LengthUnit.Emu, 1d);
			}
			else if (key == ResourceStrings.GetString(-1865409394))
			{
				metadata = DocumentValueConverter.ParseDrawingMetadata(value);
			}
			else if (key == ResourceStrings.GetString(-1865012688) || key == ResourceStrings.GetString(-1865012242))
			{
				allowInCell = IsTrue(value);
			}
			else if (key == ResourceStrings.GetString(-1865411663) || key == ResourceStrings.GetString(-1865411674))
			{
				// For lines these end points were already used in ReadShape, so they are stored
				// only for other shape types.
				if (shapeType != ShapeType.Line)
					state.Parameters[ResourceStrings.GetString(-1865005248) + key] = value;
			}
			else if (key == ResourceStrings.GetString(-1865012260))
			{
				// The corner size applies only to rounded rectangles. It is scaled by 100000, so
				// 0.25 becomes 25000, and the fallback 0.2 becomes 20000.
				if (shapeType == ShapeType.RoundedRectangle)
					state.Adjustments.Add(ResourceStrings.GetString(-1865412182), DocumentValueConverter.ParseScalar(value, 0.2) * 100000d);
			}
			else if (key == ResourceStrings.GetString(-1865012327))
			{
				// Marking a horizontal rule removes three parameter entries. The branch below then
				// stops storing its attributes once the flag is true, so attribute order decides
				// which path drops them.
				state.IsHorizontalRule = IsTrue(value);
				state.Parameters.Remove(ResourceStrings.GetString(-1865012717));
				state.Parameters.Remove(ResourceStrings.GetString(-1865012725));
				state.Parameters.Remove(ResourceStrings.GetString(-1865012639));
			}
			else if (key == ResourceStrings.GetString(-1865012226) || key == ResourceStrings.GetString(-1865012274) || key == ResourceStrings.GetString(-1865399963))
			{
				// Any of these three attributes marks the shape as a watermark when its value
				// contains the marker text, matched without regard to case. The value is still
				// stored unless the shape is a horizontal rule.
				if (StringExtensions.Contains(value, ResourceStrings.GetString(-1865012642), StringComparison.OrdinalIgnoreCase))
					state.IsWatermark = true;

				if (!state.IsHorizontalRule.GetValueOrDefault())
					state.Parameters[ResourceStrings.GetString(-1865005248) + key] = value;
			}
			else
			{
				state.Parameters[ResourceStrings.GetString(-1865005248) + key] = value;
			}
		}

		return layout;
	}

	/// <summary>
	/// Parses a style declaration string into a layout, or returns null when the final size is
	/// zero. Declarations it does not recognise are joined into remainingStyle. The offset and size
	/// passed in are the starting values that declarations add to or replace.
	/// </summary>
	private static Layout ReadStyle(string style, ShapeState state, Size2D offset, Size size, bool useStyleBounds, out string remainingStyle)
	{
		var result = new StringBuilder();

		bool isAbsolute = false;
		bool behindText = false;
		bool flipHorizontal = false;
		bool flipVertical = false;
		int? zIndex = null;
		double rotation = 0d;
		double paddingLeft, paddingTop, paddingRight, paddingBottom;
		HorizontalPositionAnchor horizontalAnchor = HorizontalPositionAnchor.Column;
		HorizontalPositionType horizontalType = HorizontalPositionType.Absolute;
		VerticalPositionAnchor verticalAnchor = VerticalPositionAnchor.Paragraph;
		VerticalPositionType verticalType = VerticalPositionType.Absolute;
		// The default left and right distance from text is 0.32 cm in points, about 9.07. Top and
		// bottom default to zero.
		paddingLeft = paddingRight = LengthUnitConverter.Convert(0.32, LengthUnit.Centimeter, LengthUnit.Point);
		paddingTop = paddingBottom = 0d;

		foreach (KeyValuePair<string, string> declaration in DocumentValueConverter.SplitDeclarations(style, result))
		{
			string key = declaration.Key;
			string value = declaration.Value;

			// These eight declarations are dropped. They are neither used nor kept in
			// remainingStyle.
			if (key == ResourceStrings.GetString(-1865344337)
				|| key == ResourceStrings.GetString(-1865012508)
				|| key == ResourceStrings.GetString(-1865012517)
				|| key == ResourceStrings.GetString(-1865344357)
				|| key == ResourceStrings.GetString(-1865012551)
				|| key == ResourceStrings.GetString(-1865012590)
				|| key == ResourceStrings.GetString(-1865012596)
				|| key == ResourceStrings.GetString(-1865012942))
				continue;

			if (key == ResourceStrings.GetString(-1865412552))
			{
				// Only two position values produce a floating layout. Any other value, or no
				// position declaration, gives an inline layout.
				isAbsolute = value == ResourceStrings.GetString(-1865412567) || value == ResourceStrings.GetString(-1865012952);
			}
			else if (key == ResourceStrings.GetString(-1865410908))
			{
				rotation = DocumentValueConverter.ParseRotation(value);
			}
			else if (key == ResourceStrings.GetString(-1865411027))
			{
				horizontalAnchor = DocumentValueConverter.ParseHorizontalAnchor(value);
			}
			else if (key == ResourceStrings.GetString(-1865410613))
			{
				horizontalType = DocumentValueConverter.ParseHorizontalPositionType(value);
			}
			else if (key == ResourceStrings.GetString(-1865410966))
			{
				verticalAnchor = DocumentValueConverter.ParseVerticalAnchor(value);
			}
			else if (key == ResourceStrings.GetString(-1865410954))
			{
				verticalType = DocumentValueConverter.ParseVerticalPositionType(value);
			}
			else if (key == ResourceStrings.GetString(-1865406415))
			{
				// Two of the offset declarations count only when useStyleBounds is set, while the
				// other two always count. All of them add to the current offset instead of
				// replacing it, so a line's end-point offset is shifted by them.
				if (useStyleBounds)
					offset = offset.WithWidth(offset.Width() + DocumentValueConverter.ParseRoundedPoints(value, 0d));
			}
			else if (key == ResourceStrings.GetString(-1865410578))
			{
				offset = offset.WithWidth(offset.Width() + DocumentValueConverter.ParseRoundedPoints(value, 0d));
			}
			else if (key == ResourceStrings.GetString(-1865406271))
			{
				if (useStyleBounds)
					offset = offset.WithHeight(offset.Height() + DocumentValueConverter.ParseRoundedPoints(value, 0d));
			}
			else if (key == ResourceStrings.GetString(-1865410596))
			{
				offset = offset.WithHeight(offset.Height() + DocumentValueConverter.ParseRoundedPoints(value, 0d));
			}
			else if (key == ResourceStrings.GetString(-1865258715))
			{
				if (useStyleBounds)
					size = size.WithWidth(DocumentValueConverter.ParseRoundedPoints(value, 72d));
			}
			else if (key == ResourceStrings.GetString(-1865258711))
			{
				if (useStyleBounds)
					size = size.WithHeight(DocumentValueConverter.ParseRoundedPoints(value, 72d));
			}
			else if (key == ResourceStrings.GetString(-1865410943))
			{
				paddingLeft = DocumentValueConverter.ParseRoundedPoints(value, 0d);
			}
			else if (key == ResourceStrings.GetString(-1865411289))
			{
				paddingTop = DocumentValueConverter.ParseRoundedPoints(value, 0d);
			}
			else if (key == ResourceStrings.GetString(-1865410844))
			{
				paddingRight = DocumentValueConverter.ParseRoundedPoints(value, 0d);
			}
			else if (key == ResourceStrings.GetString(-1865410874))
			{
				paddingBottom = DocumentValueConverter.ParseRoundedPoints(value, 0d);
			}
			else if (key == ResourceStrings.GetString(-1865412593))
			{
				zIndex = DocumentValueConverter.ParseNullableInt(value);
				// A negative z-index places the shape behind text. Zero or a positive value keeps
				// it in front. The z-index is used only for floating layouts.
				if (zIndex.HasValue)
					behindText = zIndex.Value < 0;
			}
			else if (key == ResourceStrings.GetString(-1865012658))
			{
				// Text wraps when the value is empty or equals one specific value. Any other value
				// turns wrapping off.
				state.WrapText = string.IsNullOrEmpty(value) || value == ResourceStrings.GetString(-1865410691);
			}
			else if (key == ResourceStrings.GetString(-1865410923))
			{
				state.VerticalAlignment = DocumentValueConverter.ParseVerticalAlignment(value);
			}
			else if (key == ResourceStrings.GetString(-1865410891))
			{
				state.IsHidden = value == ResourceStrings.GetString(-1865410171);
			}
			else if (key == ResourceStrings.GetString(-1865412582))
			{
				// The flip value is checked for the letters x and y, so a value containing both
				// flips in both directions.
				if (value.IndexOf('x') >= 0)
					flipHorizontal = true;
				if (value.IndexOf('y') >= 0)
					flipVertical = true;
			}
			else
			{
				DocumentValueConverter.AppendPair(result, key, value);
			}
		}

		// Remove the trailing separator.
		if (result.Length > 0)
			result.Length--;

		remainingStyle = result.ToString();

		// A zero size rejects the whole element. Callers treat the null result as "no drawing".
		if (size.IsZero())
			return null;

		Layout layout;

		if (!isAbsolute)
		{
			layout = new InlineLayout(size);
		}
		else
		{
			// A position offset is used only for the Absolute position type. Relative types start
			// at 0.
			var floatingLayout = new FloatingLayout(
				new HorizontalPosition(horizontalAnchor, horizontalType == HorizontalPositionType.Absolute ? offset.Width() : 0d, horizontalType),
				new VerticalPosition(verticalAnchor, verticalType == VerticalPositionType.Absolute ? offset.Height() : 0d, verticalType),
				size);
			floatingLayout.WrappingStyle = behindText ? TextWrappingStyle.BehindText : TextWrappingStyle.InFrontOfText;
			floatingLayout.DistanceFromText = new Padding(paddingLeft, paddingTop, paddingRight, paddingBottom);
			// The z-index is added to a fixed base, so z-index 3 gives 251659267. Without a
			// z-index, no z-order is set.
			floatingLayout.SetZOrder(zIndex.HasValue ? 251659264 + zIndex.Value : (int?)null);
			layout = floatingLayout;
		}

		if (rotation != 0d | flipHorizontal | flipVertical)
			layout.Transform = new Transform { Rotation = rotation, FlipHorizontal = flipHorizontal, FlipVertical = flipVertical };

		return layout;
	}

	/// <summary>
	/// Returns an empty brush when the fill is switched off or the shape is not filled. It returns
	/// a solid brush for a missing type or the solid type. It returns null for any other type,
	/// which makes ReadShape use the state-based fill instead.
	/// </summary>
	private static Brush ReadFill(ElementReader2 reader, ShapeState state)
	{
		string on = reader[ResourceStrings.GetString(-1865170099)];
		if (IsFalse(on) || !state.IsFilled)
			return new Brush(BrushKind.Empty);

		string type = reader[ResourceStrings.GetString(-1865214328)];
		if (type == null || type == ResourceStrings.GetString(-1865404965))
		{
			Color color = DocumentValueConverter.ParseColor(reader[ResourceStrings.GetString(-1865397162)], state.FillColor);
			return new SolidColorBrush
			{
				Color = color.IsEmpty
					? Color.Empty
					: new Color(DocumentValueConverter.ParseAlphaByte(reader[ResourceStrings.GetString(-1865159489)], state.FillOpacity.GetValueOrDefault(255)), color)
			};
		}

		return null;
	}

	/// <summary>
	/// Starts from the shape's stroke state and applies the stroke element's attributes over it.
	/// Opacity does not come from the state and defaults to 255.
	/// </summary>
	private static OutlineStyle ReadStroke(ElementReader2 reader, ShapeState state)
	{
		bool isStroked = state.IsStroked;
		double width = state.StrokeWidth;
		Color color = state.StrokeColor;
		byte opacity = 255;
		string fillType = null;
		ArrowHead endArrow = ArrowHead.None;
		ArrowWidth endArrowWidth = ArrowWidth.Medium;
		SizeCategory endArrowLength = SizeCategory.Medium;
		ArrowHead startArrow = ArrowHead.None;
		ArrowWidth startArrowWidth = ArrowWidth.Medium;
		SizeCategory startArrowLength = SizeCategory.Medium;

		foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
		{
			string key = attribute.Key;
			string value = attribute.Value;

			if (key == ResourceStrings.GetString(-1865170099))
				isStroked = IsTrue(value);
			else if (key == ResourceStrings.GetString(-1865012967))
				width = DocumentValueConverter.ParseLength(value, LengthUnit.Point, width);
			else if (key == ResourceStrings.GetString(-1865397162))
				color = DocumentValueConverter.ParseColor(value, color);
			else if (key == ResourceStrings.GetString(-1865159489))
				opacity = DocumentValueConverter.ParseAlphaByte(value);
			else if (key == ResourceStrings.GetString(-1865012869))
				fillType = value;
			else if (key == ResourceStrings.GetString(-1865411608))
				endArrow = DocumentValueConverter.ParseLineEnd(value);
			else if (key == ResourceStrings.GetString(-1865411623))
				endArrowWidth = DocumentValueConverter.ParseArrowWidth(value);
			else if (key == ResourceStrings.GetString(-1865412044))
				endArrowLength = DocumentValueConverter.ParseArrowLength(value);
			else if (key == ResourceStrings.GetString(-1865412064))
				startArrow = DocumentValueConverter.ParseLineEnd(value);
			else if (key == ResourceStrings.GetString(-1865012884))
				startArrowWidth = DocumentValueConverter.ParseArrowWidth(value);
			else if (key == ResourceStrings.GetString(-1865412088))
				startArrowLength = DocumentValueConverter.ParseArrowLength(value);
		}

		var line = new Pen { Width = width };
		Brush lineFill;
		// A non-solid fill type gives a PreservedBrush and the parsed color is not used. A missing
		// type or the solid type gives a solid brush from color and opacity.
		if (!isStroked)
		{
			lineFill = new Brush(BrushKind.Empty);
		}
		else if (fillType != null && fillType != ResourceStrings.GetString(-1865404965))
		{
			lineFill = new PreservedBrush();
		}
		else
		{
			lineFill = new SolidColorBrush { Color = new Color(opacity, color) };
		}
		line.Fill = lineFill;

		// The start arrow becomes the head cap and the end arrow becomes the tail cap. A cap left
		// as None stays null, and ReadShape passes that null on as no arrow.
		ArrowCap headArrow = null;
		if (startArrow != ArrowHead.None)
		{
			headArrow = new ArrowCap();
			headArrow.SetHead(startArrow);
			headArrow.SetWidth(startArrowWidth);
			headArrow.SetLength(startArrowLength);
		}

		ArrowCap tailArrow = null;
		if (endArrow != ArrowHead.None)
		{
			tailArrow = new ArrowCap();
			tailArrow.SetHead(endArrow);
			tailArrow.SetWidth(endArrowWidth);
			tailArrow.SetLength(endArrowLength);
		}

		var outline = new OutlineStyle();
		outline.SetLine(line);
		outline.SetHeadArrow(headArrow);
		outline.SetTailArrow(tailArrow);
		return outline;
	}

	private TextBox ReadTextBox(ElementReader2 reader, ShapeState state)
	{
		// The style is read before the inset, and it sets the text direction and auto-fit in
		// state. What is left of it is kept as a parameter, which may be null.
		state.Parameters[ResourceStrings.GetString(-1865012847)] = ReadTextBoxStyle(reader[ResourceStrings.GetString(-1865410237)], state);

		string inset = reader[ResourceStrings.GetString(-1865405041)];
		if (!string.IsNullOrEmpty(inset))
			state.TextMargin = DocumentValueConverter.ParsePadding(inset);

		// The text content itself is read by ResourceHolder.ReadTextBox, not by this class.
		return ResourceHolder.ReadTextBox(reader);
	}

	private TextBox ReadTextPath(ElementReader2 reader, ShapeState state)
	{
		// The style is parsed first because it sets FontName and FontSize in state, and those are
		// used below to build the run format.
		state.Parameters[ResourceStrings.GetString(-1865012851)] = ReadTextPathStyle(reader[ResourceStrings.GetString(-1865410237)], state);

		string text = reader[ResourceStrings.GetString(-1865411886)] ?? string.Empty;

		foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
		{
			string key = attribute.Key;
			// Only these two attributes are kept as parameters. The text attribute is read above,
			// and the remaining attributes are not stored.
			if (key == ResourceStrings.GetString(-1865170099) || key == ResourceStrings.GetString(-1865412301))
				state.Parameters[ResourceStrings.GetString(-1865012744) + attribute.Key] = attribute.Value;
		}

		DocumentModel document = ResourceHolder.GetDocument();
		var textBox = new TextBox(document);
		textBox.SetShapeType(ShapeType.TextPath);
		textBox.TextBoxFormat.InternalMargin = Padding.None;

		var characterFormat = new CharacterFormat();
		if (!string.IsNullOrEmpty(state.FontName))
			characterFormat.FontName = state.FontName;
		if (state.FontSize.HasValue)
			characterFormat.Size = state.FontSize.Value;

		// The text path always holds a single centered paragraph with one run, inside a text box
		// with no internal margin.
		var paragraph = new Paragraph(document, Run.Create(document, text, characterFormat, null));
		paragraph.ParagraphFormat.Alignment = HorizontalAlignment.Center;
		textBox.Blocks.Add(paragraph);
		return textBox;
	}

	/// <summary>
	/// Returns null when the referenced bytes are missing or empty, or when any exception is thrown
	/// while loading. ReadShape then creates no shape.
	/// </summary>
	private Picture ReadImageData(ElementReader2 reader, ShapeState state)
	{
		float contrast = 0f;
		float brightness = 0f;
		double cropLeft = 0d;
		double cropTop = 0d;
		double cropRight = 0d;
		double cropBottom = 0d;

		foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
		{
			string key = attribute.Key;

			// These two attributes are skipped entirely and are not kept as parameters.
			if (key == ResourceStrings.GetString(-1865012771) || key == ResourceStrings.GetString(-1864994192))
				continue;

			if (key == ResourceStrings.GetString(-1865411939))
			{
				// Brightness and contrast are converted and not kept as parameters. Crop values,
				// by contrast, are parsed and also kept by the line below.
				brightness = DocumentValueConverter.ParseDecrementedScalar(attribute.Value);
				continue;
			}

			if (key == ResourceStrings.GetString(-1865411922))
			{
				contrast = DocumentValueConverter.ParseDoubledScalar(attribute.Value);
				continue;
			}

			if (key == ResourceStrings.GetString(-1865409349))
				cropLeft = DocumentValueConverter.ParseScalar(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409380))
				cropTop = DocumentValueConverter.ParseScalar(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409364))
				cropRight = DocumentValueConverter.ParseScalar(attribute.Value, 0d);
			else if (key == ResourceStrings.GetString(-1865409460))
				cropBottom = DocumentValueConverter.ParseScalar(attribute.Value, 0d);

			state.Parameters[ResourceStrings.GetString(-1865012800) + attribute.Key] = attribute.Value;
		}

		try
		{
			string source = reader[ResourceStrings.GetString(-1865415803)];
			byte[] data = ResourceHolder.GetResourceBytes()[source];
			if (data == null || data.Length == 0)
				return null;

			var stream = new MemoryStream(data);
			// A known file extension, upper-cased, supplies the content type directly. Otherwise
			// PictureLoader works out the content from the stream.
			Content content = KeywordTable.TryGetName(Path.GetExtension(source).ToUpperInvariant(), out string contentType, out bool _)
				? new Content(contentType, stream)
				: PictureLoader.CreateContentWithSize(stream, null, false, null, false, true, null).Item1;

			var brush = new PictureBrush(new PictureContent(content));
			// Crop values are passed as a relative rectangle, and each defaults to 0, meaning no
			// crop on that side.
			brush.SetCropRectangle(new RelativeRectangle(cropLeft, cropTop, cropRight, cropBottom));

			var picture = new Picture(ResourceHolder.GetDocument(), brush, false);
			picture.SetContrast(contrast);
			picture.SetBrightness(brightness);
			return picture;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Returns the layout unchanged for one specific wrap type. Any other wrap element makes the
	/// layout floating. An inline layout keeps its size, and a missing layout gets a 1-inch square,
	/// anchored at zero from the column and the paragraph.
	/// </summary>
	private static Layout ReadWrap(ElementReader2 reader, Layout layout)
	{
		if (reader[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865193199))
			return layout;

		var floatingLayout = layout as FloatingLayout;
		if (floatingLayout == null)
		{
			floatingLayout = new FloatingLayout(
				new HorizontalPosition(HorizontalPositionAnchor.Column, 0d, HorizontalPositionType.Absolute),
				new VerticalPosition(VerticalPositionAnchor.Paragraph, 0d, VerticalPositionType.Absolute),
				layout != null ? layout.Size : new Size(1d, 1d, LengthUnit.Inch));
		}

		// Each anchor attribute is parsed with the current anchor as the fallback, so a missing
		// attribute keeps the anchor that ReadStyle set.
		floatingLayout.HorizontalPosition = floatingLayout.HorizontalPosition
			.WithRelativeTo(DocumentValueConverter.ParseHorizontalAnchor(reader[ResourceStrings.GetString(-1865013185)], floatingLayout.HorizontalPosition.RelativeTo));

		floatingLayout.VerticalPosition = floatingLayout.VerticalPosition
			.WithRelativeTo(DocumentValueConverter.ParseVerticalAnchor(reader[ResourceStrings.GetString(-1865013215)], floatingLayout.VerticalPosition.RelativeTo));

		floatingLayout.WrappingStyle = DocumentValueConverter.ParseTextWrapping(reader[ResourceStrings.GetString(-1865214328)], floatingLayout.WrappingStyle);
		floatingLayout.WrapText = DocumentValueConverter.ParseWrapTextType(reader[ResourceStrings.GetString(-1865013229)]);
		return floatingLayout;
	}

	/// <summary>
	/// Pulls the rotation and auto-fit declarations out of a text-box style and returns the rest
	/// without its trailing separator, or null when nothing remains. A null or empty style is
	/// returned as is, and TextDirection is then not assigned.
	/// </summary>
	private static string ReadTextBoxStyle(string style, ShapeState state)
	{
		if (string.IsNullOrEmpty(style))
			return style;

		var result = new StringBuilder();

		TextDirection? clockwiseDirection = null;
		TextDirection? counterClockwiseDirection = null;

		foreach (KeyValuePair<string, string> declaration in DocumentValueConverter.SplitDeclarations(style, result))
		{
			string key = declaration.Key;

			if (key == ResourceStrings.GetString(-1865013224))
			{
				if (declaration.Value == ResourceStrings.GetString(-1865013184))
					clockwiseDirection = TextDirection.Rotate90;
			}
			else if (key == ResourceStrings.GetString(-1865013130))
			{
				if (declaration.Value == ResourceStrings.GetString(-1865013071))
					counterClockwiseDirection = TextDirection.Rotate270;
			}
			else if (key == ResourceStrings.GetString(-1865013140))
			{
				if (IsTrue(declaration.Value))
					state.AutoFit = true;
			}
			else
			{
				DocumentValueConverter.AppendPair(result, declaration.Key, declaration.Value);
			}
		}

		// When both rotation declarations are present, the counter-clockwise one wins. With
		// neither, the direction is reset to Horizontal.
		if (counterClockwiseDirection.HasValue)
			state.TextDirection = counterClockwiseDirection.Value;
		else if (clockwiseDirection.HasValue)
			state.TextDirection = clockwiseDirection.Value;
		else
			state.TextDirection = TextDirection.Horizontal;

		return result.Length > 0 ? result.ToString(0, result.Length - 1) : null;
	}

	/// <summary>
	/// Takes the font name and size out of a text-path style and returns the remaining
	/// declarations, or null when none are left.
	/// </summary>
	private static string ReadTextPathStyle(string style, ShapeState state)
	{
		if (string.IsNullOrEmpty(style))
			return style;

		var result = new StringBuilder();

		foreach (KeyValuePair<string, string> declaration in DocumentValueConverter.SplitDeclarations(style, result))
		{
			string key = declaration.Key;

			if (key == ResourceStrings.GetString(-1865411899))
				state.FontName = declaration.Value.Replace(ResourceStrings.GetString(-1865220860), string.Empty);
			else if (key == ResourceStrings.GetString(-1865295346))
				state.FontSize = DocumentValueConverter.ParseRoundedPoints(declaration.Value, 1d);
			else
				DocumentValueConverter.AppendPair(result, declaration.Key, declaration.Value);
		}

		return result.Length > 0 ? result.ToString(0, result.Length - 1) : null;
	}

	/// <summary>
	/// The group is created before its children are read, so each child can be scaled against the
	/// group's size. A nested group is fitted into its parent here, using the parent's coordinate
	/// space.
	/// </summary>
	private Group ReadGroup(ElementReader2 reader, ShapeState state, Group parent, Size parentCoordinateSize, Size2D parentCoordinateOrigin)
	{
		Layout layout = ReadGroupLayout(reader, state, out Size coordinateSize, out Size2D coordinateOrigin);

		if (layout == null)
			return null;

		var group = new Group(ResourceHolder.GetDocument(), layout);

		if (parent != null)
			FitToGroup(parent, group, parentCoordinateSize, parentCoordinateOrigin);

		foreach (ElementReader2 child in reader.ReadNext())
		{
			string name = child.GetName();

			if (name == ResourceStrings.GetString(-1865404590))
			{
				layout = ReadWrap(child, layout);
			}
			else if (name == ResourceStrings.GetString(-1865012402))
			{
				if (layout != null && layout.IsFloating)
					((FloatingLayout)layout).SetLockAnchor(true);
			}
			else
			{
				// Each child gets this group's coordinate size and origin. Shape-type definitions
				// and unrecognised children add nothing to the group.
				DrawingElement element = ReadGroupChild(child, group, coordinateSize, coordinateOrigin);
				if (element != null)
					group.GetDrawings().Add(element);
			}
		}

		return group;
	}

	/// <summary>
	/// Reads the group's style and its coordinate space. The coordinate size defaults to 1000 by
	/// 1000 and the origin to (0,0). Unrecognised attributes are kept as prefixed parameters.
	/// </summary>
	private static Layout ReadGroupLayout(ElementReader2 reader, ShapeState state, out Size coordinateSize, out Size2D coordinateOrigin)
	{
		Layout layout = null;
		coordinateSize = new Size(1000d, 1000d);
		coordinateOrigin = default(Size2D);

		foreach (KeyValuePair<string, string> attribute in reader.GetAttributes())
		{
			string key = attribute.Key;

			if (key == ResourceStrings.GetString(-1865410237))
			{
				// A group always takes its position and size from the style, starting from zero.
				layout = ReadStyle(attribute.Value, state, default(Size2D), default(Size), true, out string remainingStyle);
				if (layout == null)
					return null;
				if (!string.IsNullOrEmpty(remainingStyle))
					state.Parameters[ResourceStrings.GetString(-1865005248) + attribute.Key] = remainingStyle;
			}
			else if (key == ResourceStrings.GetString(-1865012338))
			{
				continue;
			}
			else if (key == ResourceStrings.GetString(-1865411744))
			{
				// A value such as "21600,21600" gives both dimensions. One number alone sets the
				// width, and the height becomes 1. double.Parse throws on non-numeric text, and
				// that exception is not caught here.
				string[] sizeParts = attribute.Value.Split(',');
				coordinateSize = new Size(
					double.Parse(sizeParts[0], CultureInfo.InvariantCulture),
					sizeParts.Length > 1 ? double.Parse(sizeParts[1], CultureInfo.InvariantCulture) : 1d);
			}
			else if (key == ResourceStrings.GetString(-1865411726))
			{
				// An empty first part counts as 0, so ",-50" gives an origin of (0,-50).
				string[] originParts = attribute.Value.Split(',');
				coordinateOrigin = new Size2D(
					!string.IsNullOrEmpty(originParts[0]) ? double.Parse(originParts[0], CultureInfo.InvariantCulture) : 0d,
					originParts.Length > 1 ? double.Parse(originParts[1], CultureInfo.InvariantCulture) : 0d);
			}
			else
			{
				state.Parameters[ResourceStrings.GetString(-1865005248) + attribute.Key] = attribute.Value;
			}
		}

		return layout;
	}

	/// <summary>
	/// Each child gets its own ShapeState, so settings never carry over between siblings.
	/// </summary>
	private DrawingElement ReadGroupChild(ElementReader2 reader, Group group, Size coordinateSize, Size2D coordinateOrigin)
	{
		var state = new ShapeState();
		DrawingElement element = null;
		string name = reader.GetName();

		if (name == ResourceStrings.GetString(-1865411531))
			ReadShapeType(reader);
		else if (IsShapeElement(name))
			element = ReadShape(reader, state);
		else if (name == ResourceStrings.GetString(-1865155633))
			element = ReadGroup(reader, state, group, coordinateSize, coordinateOrigin);
		else
			return null;

		// Groups are skipped here because ReadGroup already fitted them into their parent. Fitting
		// them again would scale them twice.
		if (element != null && element.ElementType != ElementType.Group)
			FitToGroup(group, element, coordinateSize, coordinateOrigin);

		return element;
	}

	/// <summary>
	/// Maps a child from group coordinates to the group's size. The position has the origin
	/// subtracted before scaling, and it is then anchored to the top-left corner of the group.
	/// </summary>
	private static void FitToGroup(Group group, DrawingElement element, Size coordinateSize, Size2D coordinateOrigin)
	{
		element.Layout.Size = new Size(
			ScaleHorizontally(element.Layout.Size.Width, group, coordinateSize),
			ScaleVertically(element.Layout.Size.Height, group, coordinateSize));

		var floatingLayout = element.Layout as FloatingLayout;
		if (floatingLayout == null)
			return;

		floatingLayout.HorizontalPosition = new HorizontalPosition(
			ScaleHorizontally(floatingLayout.HorizontalPosition.Value - LengthUnitConverter.Convert(coordinateOrigin.Width(), LengthUnit.Pixel, LengthUnit.Point), group, coordinateSize),
			LengthUnit.Point,
			HorizontalPositionAnchor.TopLeftCorner);
		floatingLayout.VerticalPosition = new VerticalPosition(
			ScaleVertically(floatingLayout.VerticalPosition.Value - LengthUnitConverter.Convert(coordinateOrigin.Height(), LengthUnit.Pixel, LengthUnit.Point), group, coordinateSize),
			LengthUnit.Point,
			VerticalPositionAnchor.TopLeftCorner);
	}

	/// <summary>
	/// The value is converted from points to pixels, divided by the coordinate width, and
	/// multiplied by the group width. For example, 375 pt is 500 px, and 500 / 1000 × 200 gives
	/// 100.
	/// </summary>
	private static double ScaleHorizontally(double value, Group group, Size coordinateSize)
	{
		return LengthUnitConverter.Convert(value, LengthUnit.Point, LengthUnit.Pixel) / coordinateSize.Width * group.Layout.Size.Width;
	}

	private static double ScaleVertically(double value, Group group, Size coordinateSize)
	{
		return LengthUnitConverter.Convert(value, LengthUnit.Point, LengthUnit.Pixel) / coordinateSize.Height * group.Layout.Size.Height;
	}

	internal static QueryParameters CreateAttributeMap()
	{
		// Returns a new QueryParameters built on DocumentValueConverter.SyncRoot.
		return new QueryParameters(DocumentValueConverter.SyncRoot);
	}

	/// <summary>
	/// Carries the pen and the two arrow caps from ReadStroke to ReadShape. A null cap means no
	/// arrow at that end.
	/// </summary>
	private sealed class OutlineStyle
	{
		private Pen line;
		private ArrowCap headArrow;
		private ArrowCap tailArrow;

		public Pen GetLine()
		{
			return line;
		}

		public void SetLine(Pen value)
		{
			line = value;
		}

		public ArrowCap GetHeadArrow()
		{
			return headArrow;
		}

		public void SetHeadArrow(ArrowCap value)
		{
			headArrow = value;
		}

		public ArrowCap GetTailArrow()
		{
			return tailArrow;
		}

		public void SetTailArrow(ArrowCap value)
		{
			tailArrow = value;
		}
	}
}
