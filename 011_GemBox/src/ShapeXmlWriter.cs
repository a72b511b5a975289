/*
 * Turns in-memory shape, fill, line, text, hyperlink, picture and color data into nested XML
 * elements through an XmlWriter2. Most element and attribute names are looked up from StringTable.
 * Public entry points such as WriteShape, WriteGroupShape, WriteTextBoxFormat, WriteParagraphs and
 * WriteCharacterFormat all call the same shared helpers. So a shape's fill, a line's fill, a run's
 * fill and a bullet's color all pass through WriteFill and WriteColor. Each element is opened in a
 * using block, so the element's children are the calls made inside that block. The PartWriterBase
 * argument supplies relationships, content parts, tag output and an SVG conversion cache, and the
 * Format helpers at the end turn every number into text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GemBox.DrawingML;
using GemBox.Presentation;
using GemBox.Presentation.Media;

internal static class ShapeXmlWriter
{
	/// <summary>
	/// Default namespace that almost every element here is written in, unless a caller passes its
	/// own namespaceUri.
	/// </summary>
	private static string DrawingMLNamespace => StringTable.GetString(-1060680867);

	#region Shape

	/// <summary>
	/// Adapts a GeometryShape to the general overload below. It passes a fixed namespace from
	/// StringTable instead of the default. Because of the 'as' cast, a tag of any type other than
	/// EntryIndex becomes null and no tag is written.
	/// </summary>
	public static void WriteShape(XmlWriter2 writer,
		GeometryShape openXMLDrawing, PartWriterBase contents)
	{
		ShapeXmlWriter.WriteShape(writer, StringTable.GetString(-1060680484),
			openXMLDrawing.GetShapeId(),
			openXMLDrawing.LayoutDataField, openXMLDrawing.GeometryTypeField, openXMLDrawing.GeometryDataField,
			openXMLDrawing.ShapeFormatField, openXMLDrawing.GetTag() as EntryIndex, contents);
	}

	/// <summary>
	/// Writes one shape element whose children come out in a fixed order: layout, geometry, fill,
	/// outline, tag. Each child is skipped when its data is absent. A null namespaceUri falls back
	/// to DrawingMLNamespace.
	/// </summary>
	public static void WriteShape(XmlWriter2 writer, string? namespaceUri,
		ShapeIdValue? shapeId, DrawingLayoutData? drawingLayout,
		ShapeGeometryType geometryType, ShapeGeometryData? geometry,
		ShapeFormatData? shapeFormat, EntryIndex? tag, PartWriterBase contents)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060869467), namespaceUri ??
			DrawingMLNamespace))
		{
			// The shape id is written as the first attribute, before any child element is opened.
			writer.WriteAttribute(StringTable.GetString(-1060934859), shapeId);

			// Layout.
			if (drawingLayout != null)
				ShapeXmlWriter.WriteDrawingLayout(writer, null, drawingLayout);

			// Shape geometry.
			if (geometryType != ShapeGeometryType.None)
				ShapeXmlWriter.WriteShapeGeometry(writer, geometryType, geometry, contents);

			// Shape formatting.
			if (shapeFormat?.Fill != null)
				ShapeXmlWriter.WriteFill(writer, shapeFormat.Fill, contents);

			// The outline uses the same WriteLineFormat as text-run outlines, under the same table
			// tag name.
			if (shapeFormat?.Outline != null)
				ShapeXmlWriter.WriteLineFormat(writer, StringTable.GetString(-1060869387), shapeFormat.Outline);

			// The tag is written last, so it follows every formatting child inside the shape
			// element.
			if (tag != null)
				contents.WriteTag(writer, tag);
		}
	}
	#endregion

	#region GroupShape

	/// <summary>
	/// Writes a group shape with its id, its layout (including the base layout its children are
	/// measured against), an optional fill and an optional tag. Unlike WriteShape, no geometry or
	/// outline is written.
	/// </summary>
	public static void WriteGroupShape(XmlWriter2 writer,
		GroupShape openXMLDrawing, PartWriterBase contents)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060858608), StringTable.GetString(-1060680484)))
		{
			writer.WriteAttribute(StringTable.GetString(-1060934859), openXMLDrawing.GetShapeId());

			// A group without a parent gets default-constructed layout data for both its own
			// layout and its base layout. A nested group writes its real layout, and takes its
			// base from its child drawing collection.
			if (openXMLDrawing.Parent == null)
				ShapeXmlWriter.WriteDrawingLayout(writer, null, new DrawingLayoutData(), new DrawingLayoutData());
			else
				ShapeXmlWriter.WriteDrawingLayout(writer, null, openXMLDrawing.LayoutData, openXMLDrawing.Drawings.GetBaseLayoutData());

			// Shape formatting.
			FillFormat2? fill = openXMLDrawing.ShapeFormatField?.Fill;

			if (fill != null)
				ShapeXmlWriter.WriteFill(writer, fill, contents);

			// Open tag.
			if (openXMLDrawing.GetTag() is EntryIndex tag)
				contents.WriteTag(writer, tag);
		}
	}
	#endregion

	#region DrawingLayout

	/// <summary>
	/// Public form that writes only the shape's own layout. It passes a null base, so the two
	/// base-layout children are never written from here.
	/// </summary>
	public static void WriteDrawingLayout(XmlWriter2 writer,
		string? namespaceUri, DrawingLayoutData? newLayoutData)
	{
		ShapeXmlWriter.WriteDrawingLayout(writer, namespaceUri, newLayoutData, null);
	}

	/// <summary>
	/// Writes the layout element. Rotation appears only when it is nonzero, and each flip appears
	/// only when it is true. Offset and extent children follow, then the optional base offset and
	/// base extent. When newLayoutData is null, the element still opens but has no own offset or
	/// extent.
	/// </summary>
	private static void WriteDrawingLayout(XmlWriter2 writer,
		string? namespaceUri, DrawingLayoutData? newLayoutData, DrawingLayoutData? baseLayoutData)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060858522), namespaceUri ??
			DrawingMLNamespace))
		{
			if (newLayoutData != null)
			{
				if (newLayoutData.Rotation != 0)
					writer.WriteAttribute(StringTable.GetString(-1060869504), newLayoutData.Rotation);

				if (newLayoutData.FlipHorizontal)
					writer.WriteAttribute(StringTable.GetString(-1060869448), true);

				if (newLayoutData.FlipVertical)
					writer.WriteAttribute(StringTable.GetString(-1060869492), true);

				using (writer.WriteStartElement(StringTable.GetString(-1060761934), DrawingMLNamespace))
				{
					// Left and top go through FormatLength, which converts Length to a long. Width
					// and height below are handled the same way.
					writer.WriteAttribute(StringTable.GetString(-1060723277), ShapeXmlWriter.FormatLength(newLayoutData.Left));
					writer.WriteAttribute(StringTable.GetString(-1060729634), ShapeXmlWriter.FormatLength(newLayoutData.Top));
				}

				using (writer.WriteStartElement(StringTable.GetString(-1060858503), DrawingMLNamespace))
				{
					writer.WriteAttribute(StringTable.GetString(-1060858738), ShapeXmlWriter.FormatLength(newLayoutData.Width));
					writer.WriteAttribute(StringTable.GetString(-1060858745), ShapeXmlWriter.FormatLength(newLayoutData.Height));
				}
			}

			if (baseLayoutData != null)
			{
				// The base pair reuses the same attribute names as the own pair, but sits under
				// different element names.
				using (writer.WriteStartElement(StringTable.GetString(-1060858509), DrawingMLNamespace))
				{
					writer.WriteAttribute(StringTable.GetString(-1060723277), ShapeXmlWriter.FormatLength(baseLayoutData.Left));
					writer.WriteAttribute(StringTable.GetString(-1060729634), ShapeXmlWriter.FormatLength(baseLayoutData.Top));
				}

				using (writer.WriteStartElement(StringTable.GetString(-1060858553), DrawingMLNamespace))
				{
					writer.WriteAttribute(StringTable.GetString(-1060858738), ShapeXmlWriter.FormatLength(baseLayoutData.Width));
					writer.WriteAttribute(StringTable.GetString(-1060858745), ShapeXmlWriter.FormatLength(baseLayoutData.Height));
				}
			}
		}
	}
	#endregion

	#region ShapeGeometry

	/// <summary>
	/// Sends the geometry to the right writer. Custom needs geometry to be a
	/// TaggedShapeGeometryData: any other type fails the cast, and a null value reaches
	/// AdjustGeometry as null. Every other non-None type is written as a preset geometry.
	/// </summary>
	private static void WriteShapeGeometry(XmlWriter2 writer,
		ShapeGeometryType geometryType, ShapeGeometryData? geometry, GeometryContext contents)
	{
		switch (geometryType)
		{
			case ShapeGeometryType.None:
				break;
			case ShapeGeometryType.Custom:
				ShapeXmlWriter.WriteShapeGeometry(writer, (TaggedShapeGeometryData)geometry!, contents);
				break;
			default:
				ShapeXmlWriter.WriteShapeGeometry(writer, geometryType, geometry);
				break;
		}
	}

	/// <summary>
	/// Custom geometry is wrapped in one element, and SketchWriter writes its contents from the
	/// AdjustGeometry data.
	/// </summary>
	private static void WriteShapeGeometry(XmlWriter2 writer, TaggedShapeGeometryData shapeGeometry, GeometryContext contents)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060868277), DrawingMLNamespace))
		{
			SketchWriter.WriteDocument(writer, shapeGeometry.AdjustGeometry);
		}
	}

	/// <summary>
	/// A preset geometry records its type as an attribute. Its adjust-value list is mandatory, so
	/// the list element is written even when geometry or its AdjustValues is null.
	/// </summary>
	private static void WriteShapeGeometry(XmlWriter2 writer, ShapeGeometryType geometryType, ShapeGeometryData? geometry)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060869254), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859828), geometryType);
			ShapeXmlWriter.WriteGeometryGuideList(writer, StringTable.GetString(-1060869303), adjustValuesMandatory: true, geometry?.AdjustValues);
		}
	}

	/// <summary>
	/// Writes the list element when it is mandatory or when there is at least one guide. A
	/// non-mandatory list that is null or empty writes nothing. Each guide becomes one child
	/// holding its name and formula, in collection order.
	/// </summary>
	private static void WriteGeometryGuideList(XmlWriter2 writer,
		string tagName, bool adjustValuesMandatory, GeometryGuideCollectionData? adjustValues)
	{
		if (adjustValuesMandatory || (adjustValues != null && adjustValues.Count > 0))
		{
			using (writer.WriteStartElement(tagName, DrawingMLNamespace))
			{
				if (adjustValues != null)
				{
					foreach (GeometryGuide geometryGuide in adjustValues)
					{
						using (writer.WriteStartElement(StringTable.GetString(-1060868883), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060723753), geometryGuide.Name);
							writer.WriteAttribute(StringTable.GetString(-1060868872), geometryGuide.Formula);
						}
					}
				}
			}
		}
	}
	#endregion

	#region Fill

	/// <summary>
	/// Picks the fill element from FillDataType and casts the data to the matching subclass. Any
	/// FillKind not listed falls to default and writes nothing. None and Group each produce a
	/// single empty element.
	/// </summary>
	public static void WriteFill(XmlWriter2 writer,
		FillFormat2 newFillFormatData, PartWriterBase? contents)
	{
		switch (newFillFormatData.FillDataType)
		{
			default:
				return;
			case FillKind.None:
				writer.WriteEmptyElement(StringTable.GetString(-1060869989), DrawingMLNamespace);
				break;
			case FillKind.Solid:
				ShapeXmlWriter.WriteSolidFill(writer, (SolidFillFormatData)newFillFormatData);
				break;
			case FillKind.Gradient:
				ShapeXmlWriter.WriteGradientFill(writer, (GradientFillFormatData)newFillFormatData);
				break;
			case FillKind.Picture:
				// Picture fills are written in the default namespace here. WritePictureFill also
				// accepts other namespaces when called directly.
				ShapeXmlWriter.WritePictureFill(writer, DrawingMLNamespace, (PictureFillFormatData)newFillFormatData, contents);
				break;
			case FillKind.Pattern:
				ShapeXmlWriter.WritePatternFill(writer, (PatternFillFormatData)newFillFormatData);
				break;
			case FillKind.Group:
				writer.WriteEmptyElement(StringTable.GetString(-1060934902), DrawingMLNamespace);
				break;
		}
	}

	private static void WriteSolidFill(XmlWriter2 writer, SolidFillFormatData formatData)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060856791), DrawingMLNamespace))
		{
			ShapeXmlWriter.WriteColor(writer, formatData.Color);
		}
	}

	/// <summary>
	/// The gradient element carries the flip and rotate-with-shape attributes. Then come the stop
	/// list, the linear or path shading child, and the tile rectangle.
	/// </summary>
	private static void WriteGradientFill(XmlWriter2 writer, GradientFillFormatData formatData)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060859541), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859632), formatData.Flip);
			writer.WriteAttribute(StringTable.GetString(-1060859500), formatData.RotateWithShape);

			// The stop list is written only for two or more stops. A gradient with zero or one
			// stop gets no list at all.
			if (formatData.Stops != null && formatData.Stops.Count >= 2)
			{
				using (writer.WriteStartElement(StringTable.GetString(-1060859526), DrawingMLNamespace))
				{
					foreach (GradientStop gradientStop in formatData.Stops)
					{
						using (writer.WriteStartElement(StringTable.GetString(-1060859191), DrawingMLNamespace))
						{
							// Each stop position is a fraction scaled by FormatPercent; for
							// example, 0.25 is written as 25000.
							writer.WriteAttribute(StringTable.GetString(-1060859747),
								ShapeXmlWriter.FormatPercent(gradientStop.GetPosition()));
							ShapeXmlWriter.WriteColor(writer, gradientStop.GetColor());
						}
					}
				}
			}

			if (formatData.GradientType != null)
			{
				// Linear gradients write the angle (only when set) and the scaled flag. Every
				// other non-null type writes the other element, with the type as an attribute and
				// an optional fill rectangle inside.
				if (formatData.GradientType == GradientType.Linear)
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060862111), DrawingMLNamespace))
					{
						if (formatData.Angle != null)
							writer.WriteAttribute(StringTable.GetString(-1060859374),
								ShapeXmlWriter.FormatAngle(formatData.Angle.Value));
						writer.WriteAttribute(StringTable.GetString(-1060859292), formatData.Scaled);
					}
				}
				else
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060724560), DrawingMLNamespace))
					{
						writer.WriteAttribute(StringTable.GetString(-1060724560), formatData.GradientType);
						ShapeXmlWriter.WriteRectangle(writer, StringTable.GetString(-1060859178), formatData.FillRectangle);
					}
				}
			}

			// The tile rectangle is always attempted. WriteRectangle returns at once when it is
			// null.
			ShapeXmlWriter.WriteRectangle(writer, StringTable.GetString(-1060934888), formatData.TileRectangle);
		}
	}

	/// <summary>
	/// Writes a picture fill. When formatData is null, the element is still opened but stays empty.
	/// Otherwise it writes DPI, rotate-with-shape, the picture content, an optional source
	/// rectangle, and then the stretch or tile child.
	/// </summary>
	public static void WritePictureFill(XmlWriter2 writer,
		string? namespaceUri, PictureFillFormatData? formatData, PartWriterBase? contents)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060859469), namespaceUri ?? DrawingMLNamespace))
		{
			if (formatData != null)
			{
				writer.WriteAttribute(StringTable.GetString(-1060859518), formatData.Dpi);
				writer.WriteAttribute(StringTable.GetString(-1060859500), formatData.RotateWithShape);

				// The cast to PictureContent lets the shared WritePictureContent handle the image
				// and its relationship.
				ShapeXmlWriter.WritePictureContent(writer, (PictureContent)formatData.PictureContent, contents);

				ShapeXmlWriter.WriteRectangle(writer, StringTable.GetString(-1060859442), formatData.SourceRectangle);

				// TileAsTexture is a nullable bool. False writes the stretch element, true writes
				// the tile element, and null writes neither.
				if (formatData.TileAsTexture == false)
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060859428), DrawingMLNamespace))
					{
						// The inner rectangle is written only if at least one stretch side is set.
						// Missing sides become 0, and WriteRectangle then omits them. For example,
						// StretchLeft 0.1 alone writes only a left value of 10000.
						if (formatData.StretchLeft != null ||
							formatData.StretchTop != null ||
							formatData.StretchRight != null ||
							formatData.StretchBottom != null)
							ShapeXmlWriter.WriteRectangle(writer,
								StringTable.GetString(-1060859438),
								new RectangleInset(
									formatData.StretchLeft ?? 0.0,
									formatData.StretchTop ?? 0.0,
									formatData.StretchRight ?? 0.0,
									formatData.StretchBottom ?? 0.0));
					}
				}
				else if (formatData.TileAsTexture == true)
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060859615), DrawingMLNamespace))
					{
						// Tiling offsets are cast to Length and formatted as lengths. Tiling
						// scales are formatted as percents, so 1.0 becomes 100000. Each is written
						// only when set.
						if (formatData.TilingOffsetX != null)
							writer.WriteAttribute(StringTable.GetString(-1060859596),
								ShapeXmlWriter.FormatLength((Length)formatData.TilingOffsetX.Value));
						if (formatData.TilingOffsetY != null)
							writer.WriteAttribute(StringTable.GetString(-1060859635),
								ShapeXmlWriter.FormatLength((Length)formatData.TilingOffsetY.Value));
						if (formatData.TilingScaleX != null)
							writer.WriteAttribute(StringTable.GetString(-1060859642),
								ShapeXmlWriter.FormatPercent(formatData.TilingScaleX.Value));
						if (formatData.TilingScaleY != null)
							writer.WriteAttribute(StringTable.GetString(-1060859617),
								ShapeXmlWriter.FormatPercent(formatData.TilingScaleY.Value));

						writer.WriteAttribute(StringTable.GetString(-1060859632), formatData.TilingMirrorType);
						writer.WriteAttribute(StringTable.GetString(-1060856743), formatData.TilingAlignment);
					}
				}
			}
		}
	}

	/// <summary>
	/// A pattern fill writes its pattern type. It writes foreground and background color children
	/// only when those colors are non-null.
	/// </summary>
	private static void WritePatternFill(XmlWriter2 writer, PatternFillFormatData formatData)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060859779), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859828), formatData.PatternType);
			if (formatData.ForegroundColor != null)
				using (writer.WriteStartElement(StringTable.GetString(-1060859833), DrawingMLNamespace))
				{
					ShapeXmlWriter.WriteColor(writer, formatData.ForegroundColor);
				}

			if (formatData.BackgroundColor != null)
				using (writer.WriteStartElement(StringTable.GetString(-1060859813), DrawingMLNamespace))
				{
					ShapeXmlWriter.WriteColor(writer, formatData.BackgroundColor);
				}
		}
	}
	#endregion

	#region Line

	/// <summary>
	/// Writes a line element under the caller's tag name. It writes width, cap, compound type and
	/// alignment, then the fill, the dash, the join, and the begin and end arrow heads in that
	/// order. WriteCharacterFormat uses the same method for run outlines and underline strokes.
	/// </summary>
	public static void WriteLineFormat(XmlWriter2 writer,
		string tagName, LineFormatData formatData)
	{
		using (writer.WriteStartElement(tagName, DrawingMLNamespace))
		{
			// Width is explicitly converted to int; a missing width stays a null int?.
			writer.WriteAttribute(StringTable.GetString(-1060729658),
				formatData.Width.HasValue ? (int)formatData.Width.Value : (int?)null);
			writer.WriteAttribute(StringTable.GetString(-1060869889), formatData.CapType);
			writer.WriteAttribute(StringTable.GetString(-1060869948), formatData.CompoundType);
			writer.WriteAttribute(StringTable.GetString(-1060856743), formatData.PenAlignment);

			// Line fills are written with a null PartWriterBase.
			if (formatData.Fill != null)
				ShapeXmlWriter.WriteFill(writer, formatData.Fill, null);

			if (formatData.DashType != null)
			{
				// A custom dash writes one child per DashStop, with its dash and space lengths
				// scaled by FormatPercent (1.0 becomes 100000). Any other dash type writes a
				// single preset element that holds its value.
				if (formatData.DashType == DashStyle3.Custom)
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060934801), DrawingMLNamespace))
					{
						if (formatData.Dashes != null)
						{
							foreach (DashStop stop in formatData.Dashes)
							{
								using (writer.WriteStartElement(StringTable.GetString(-1060934798), DrawingMLNamespace))
								{
									writer.WriteAttribute(StringTable.GetString(-1060730042),
										ShapeXmlWriter.FormatPercent(stop.GetDashLength()));
									writer.WriteAttribute(StringTable.GetString(-1060869815),
										ShapeXmlWriter.FormatPercent(stop.GetSpaceLength()));
								}
							}
						}
					}
				}
				else
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060869921), DrawingMLNamespace))
					{
						writer.WriteAttribute(StringTable.GetString(-1060862611), formatData.DashType.Value);
					}
				}
			}

			// Only Round, Bevel and Miter produce a join element, and any other value writes none.
			// A miter limit is scaled like a percent, so 8.0 becomes 800000.
			switch (formatData.JoinType)
			{
				case LineJoinType2.Round:
					writer.WriteEmptyElement(StringTable.GetString(-1060869747), DrawingMLNamespace);
					break;
				case LineJoinType2.Bevel:
					writer.WriteEmptyElement(StringTable.GetString(-1060864257), DrawingMLNamespace);
					break;
				case LineJoinType2.Miter:
					using (writer.WriteStartElement(StringTable.GetString(-1060934786), DrawingMLNamespace))
					{
						if (formatData.MiterJoinLimit != null)
							writer.WriteAttribute(StringTable.GetString(-1060934837),
								ShapeXmlWriter.FormatPercent(formatData.MiterJoinLimit.Value));
					}

					break;
			}

			if (formatData.BeginArrow != null)
				ShapeXmlWriter.WriteLineArrowHead(writer, StringTable.GetString(-1060869759), formatData.BeginArrow.Value);

			if (formatData.EndArrow != null)
				ShapeXmlWriter.WriteLineArrowHead(writer, StringTable.GetString(-1060869827), formatData.EndArrow.Value);
		}
	}

	/// <summary>
	/// Writes one arrow head: its type, then two attributes taken from one combined size. The
	/// quotient by 3 gives the first and the remainder gives the second, so a size of 5 yields 1
	/// and 2, and a size of 7 yields 2 and 1.
	/// </summary>
	private static void WriteLineArrowHead(XmlWriter2 writer, string tagName,
		LineEndArrow arrowData)
	{
		using (writer.WriteStartElement(tagName, DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060680897), arrowData.GetArrowType());
			writer.WriteAttribute(StringTable.GetString(-1060729658), (GemBox.Office.OpenXml.LineEndSize)((int)arrowData.GetSize() / 3));
			writer.WriteAttribute(StringTable.GetString(-1060869845), (GemBox.Office.OpenXml.LineEndSize)((int)arrowData.GetSize() % 3));
		}
	}
	#endregion

	#region EffectList

	/// <summary>
	/// Writes nothing when parts is null. Otherwise it writes three indexed colors in the order
	/// second, first, third, followed by the color reference from the holder. All four use fixed
	/// table tag names.
	/// </summary>
	public static void WriteEffectList(XmlWriter2 writer, DocumentParts? parts)
	{
		if (parts == null)
			return;

		using (writer.WriteStartElement(StringTable.GetString(-1060866757), StringTable.GetString(-1060680484)))
		{
			ShapeXmlWriter.WriteIndexedColor(writer, parts.GetSecond(), StringTable.GetString(-1060933944), null);
			ShapeXmlWriter.WriteIndexedColor(writer, parts.GetFirst(), StringTable.GetString(-1060933924), null);
			ShapeXmlWriter.WriteIndexedColor(writer, parts.GetThird(), StringTable.GetString(-1060933934), null);
			ShapeXmlWriter.WriteColorReference(writer, parts.GetHolder());
		}
	}
	#endregion

	#region TextBody

	/// <summary>
	/// Writes the text body properties element. When textBoxFormatData is null, the element is
	/// empty. The writeLayout flag controls anchor, anchor center, vertical text, the four insets
	/// and horizontal overflow. Every other property is always written.
	/// </summary>
	public static void WriteTextBoxFormat(XmlWriter2 writer,
		TextBoxFormatData? textBoxFormatData, bool writeLayout, PartWriterBase contents)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060858040), DrawingMLNamespace))
		{
			if (textBoxFormatData != null)
			{
				if (writeLayout)
				{
					writer.WriteAttribute(StringTable.GetString(-1060857902), textBoxFormatData.Anchor);
					writer.WriteAttribute(StringTable.GetString(-1060858073), textBoxFormatData.AnchorCenter);
					writer.WriteAttribute(StringTable.GetString(-1060717971), textBoxFormatData.VerticalText);
					if (textBoxFormatData.InsetLeft != null)
						writer.WriteAttribute(StringTable.GetString(-1060868419),
							ShapeXmlWriter.FormatLength(textBoxFormatData.InsetLeft.Value));
					if (textBoxFormatData.InsetTop != null)
						writer.WriteAttribute(StringTable.GetString(-1060868432),
							ShapeXmlWriter.FormatLength(textBoxFormatData.InsetTop.Value));
					if (textBoxFormatData.InsetRight != null)
						writer.WriteAttribute(StringTable.GetString(-1060868469),
							ShapeXmlWriter.FormatLength(textBoxFormatData.InsetRight.Value));
					if (textBoxFormatData.InsetBottom != null)
						writer.WriteAttribute(StringTable.GetString(-1060868450),
							ShapeXmlWriter.FormatLength(textBoxFormatData.InsetBottom.Value));
				}

				// The nullable wrap flag maps true and false to two different table strings. Null
				// leaves the attribute out.
				if (textBoxFormatData.Wrap != null)
					writer.WriteAttribute(StringTable.GetString(-1060868945),
						textBoxFormatData.Wrap.Value ? StringTable.GetString(-1060868463) : StringTable.GetString(-1060655290));

				writer.WriteAttribute(StringTable.GetString(-1060934508), textBoxFormatData.ColumnNumber);
				if (textBoxFormatData.ColumnSpacing != null)
					writer.WriteAttribute(StringTable.GetString(-1060934423),
						ShapeXmlWriter.FormatLength(textBoxFormatData.ColumnSpacing.Value));

				writer.WriteAttribute(StringTable.GetString(-1060869504), textBoxFormatData.Rotation);
				writer.WriteAttribute(StringTable.GetString(-1060934402), textBoxFormatData.ParagraphSpacing);
				writer.WriteAttribute(StringTable.GetString(-1060934459), textBoxFormatData.VerticalOverflow);
				if (writeLayout)
				{
					writer.WriteAttribute(StringTable.GetString(-1060858057), textBoxFormatData.HorizontalOverflow);
				}

				writer.WriteAttribute(StringTable.GetString(-1060934448), textBoxFormatData.ColumnRightToLeft);
				writer.WriteAttribute(StringTable.GetString(-1060868958), textBoxFormatData.FromWordArt);
				writer.WriteAttribute(StringTable.GetString(-1060934619), textBoxFormatData.ForceAntiAlias);
				writer.WriteAttribute(StringTable.GetString(-1060934597), textBoxFormatData.Upright);
				writer.WriteAttribute(StringTable.GetString(-1060934647), textBoxFormatData.CompatibleLineSpacing);

				// The tag goes after all attributes and before the autofit child. A Tag that is
				// not an EntryIndex is skipped.
				EntryIndex? tag = textBoxFormatData.Tag as EntryIndex;

				if (tag != null)
					contents.WriteTag(writer, tag);

				// Exactly one autofit child is written for the three known values. The shrink
				// variant optionally carries the font scale and the line-spacing reduction as
				// percents, so 0.9 becomes 90000.
				if (textBoxFormatData.AutoFit != null)
				{
					switch (textBoxFormatData.AutoFit)
					{
						case TextAutoFit.None:
							using (writer.WriteStartElement(StringTable.GetString(-1060934819), DrawingMLNamespace)) { }

							break;
						case TextAutoFit.ShrinkTextOnOverflow:
							using (writer.WriteStartElement(StringTable.GetString(-1060934483), DrawingMLNamespace))
							{
								if (textBoxFormatData.NormalAutoFitFontScale != null)
									writer.WriteAttribute(StringTable.GetString(-1060934465),
										ShapeXmlWriter.FormatPercent(textBoxFormatData.NormalAutoFitFontScale.Value));
								if (textBoxFormatData.NormalAutoFitLineSpaceReduction != null)
									writer.WriteAttribute(StringTable.GetString(-1060934513),
										ShapeXmlWriter.FormatPercent(textBoxFormatData.NormalAutoFitLineSpaceReduction.Value));
							}

							break;
						case TextAutoFit.ResizeShapeToFitText:
							using (writer.WriteStartElement(StringTable.GetString(-1060868324), DrawingMLNamespace)) { }

							break;
					}
				}
			}
		}
	}
	#endregion

	#region TextParagraphFormat

	/// <summary>
	/// Writes nothing for null formatData. When tagName is null, the default paragraph-format tag
	/// is used. Attributes come first, then spacing, bullet color, size, font and type, the tab
	/// list, and finally the default run properties.
	/// </summary>
	public static void WriteParagraphFormat(XmlWriter2 writer,
		TextParagraphFormatData? formatData, PartWriterBase contents,
		string? tagName)
	{
		if (formatData == null)
			return;

		using (writer.WriteStartElement(tagName ??
			StringTable.GetString(-1060869478), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060856743), formatData.Alignment);
			if (formatData.LeftMargin != null)
				writer.WriteAttribute(StringTable.GetString(-1060857858),
					ShapeXmlWriter.FormatLength(formatData.LeftMargin.Value));
			if (formatData.RightMargin != null)
				writer.WriteAttribute(StringTable.GetString(-1060857916),
					ShapeXmlWriter.FormatLength(formatData.RightMargin.Value));
			if (formatData.Indent != null)
				writer.WriteAttribute(StringTable.GetString(-1060871915),
					ShapeXmlWriter.FormatLength(formatData.Indent.Value));
			if (formatData.DefaultTabSize != null)
				writer.WriteAttribute(StringTable.GetString(-1060871547),
					ShapeXmlWriter.FormatLength(formatData.DefaultTabSize.Value));
			writer.WriteAttribute(StringTable.GetString(-1060868244), formatData.Level);
			if (formatData.RightToLeft != null)
				writer.WriteAttribute(StringTable.GetString(-1060871599), formatData.RightToLeft);

			// Line spacing, space before and space after share WriteTextSpacingContainer. Each is
			// written only when set.
			if (formatData.LineSpacing != null)
				ShapeXmlWriter.WriteTextSpacingContainer(writer, StringTable.GetString(-1060871532),
					DrawingMLNamespace, formatData.LineSpacing.Value);
			if (formatData.SpaceBefore != null)
				ShapeXmlWriter.WriteTextSpacingContainer(writer, StringTable.GetString(-1060871438),
					DrawingMLNamespace, formatData.SpaceBefore.Value);
			if (formatData.SpaceAfter != null)
				ShapeXmlWriter.WriteTextSpacingContainer(writer, StringTable.GetString(-1060871481),
					DrawingMLNamespace, formatData.SpaceAfter.Value);

			// For bullet color, size and font, the follow-text flag wins. When it is true, an
			// empty follow element is written and any explicit value is ignored.
			if (formatData.BulletColorFollowText == true)
				using (writer.WriteStartElement(StringTable.GetString(-1060934551), DrawingMLNamespace)) { }
			else if (formatData.BulletColor != null)
				using (writer.WriteStartElement(StringTable.GetString(-1060871468), DrawingMLNamespace))
				{
					ShapeXmlWriter.WriteColor(writer, formatData.BulletColor);
				}

			if (formatData.BulletSizeFollowText == true)
				using (writer.WriteStartElement(StringTable.GetString(-1060934529), DrawingMLNamespace)) { }
			else if (formatData.BulletSizePoint != null)
			{
				// When BulletSizePoint is true, the absolute size is computed by
				// GetBulletAbsoluteSize from a zero Length and written in hundredths of a point,
				// so 14pt becomes 1400. When it is false, the relative size is scaled as a
				// percent, so 1.25 becomes 125000.
				if (formatData.BulletSizePoint.Value)
				{
					Length? value = formatData.GetBulletAbsoluteSize((Length)0d);
					if (value != null)
						using (writer.WriteStartElement(StringTable.GetString(-1060934580), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.ToHundredthsOfPoint(value.Value));
						}
				}
				else
				{
					if (formatData.BulletRelativeSize != null)
						using (writer.WriteStartElement(StringTable.GetString(-1060871809), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611),
								ShapeXmlWriter.FormatPercent(formatData.BulletRelativeSize.Value));
						}
				}
			}

			if (formatData.BulletFontFollowText == true)
				using (writer.WriteStartElement(StringTable.GetString(-1060871626), DrawingMLNamespace)) { }
			else if (formatData.BulletFont != null)
				using (writer.WriteStartElement(StringTable.GetString(-1060871859), DrawingMLNamespace))
				{
					ShapeXmlWriter.WriteFontSet(writer, formatData.BulletFont.Value);
				}

			// One bullet element per known ListType. Picture bullets reuse WritePictureContent, so
			// they create image relationships through contents just as picture fills do.
			if (formatData.BulletType != null)
			{
				switch (formatData.BulletType)
				{
					case ListType.None:
						using (writer.WriteStartElement(StringTable.GetString(-1060871830), DrawingMLNamespace)) { }

						break;
					case ListType.Bullet:
						using (writer.WriteStartElement(StringTable.GetString(-1060871491), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060871502), formatData.BulletCharacter);
						}

						break;
					case ListType.Picture:
						using (writer.WriteStartElement(StringTable.GetString(-1060871253), DrawingMLNamespace))
						{
							ShapeXmlWriter.WritePictureContent(writer, formatData.BulletPicture, contents);
						}

						break;
					case ListType.Number:
						using (writer.WriteStartElement(StringTable.GetString(-1060871870), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060934629), formatData.BulletNumberStartAt);
							writer.WriteAttribute(StringTable.GetString(-1060680897), formatData.BulletNumberType);
						}

						break;
				}
			}

			// A non-null but empty TabList still writes an empty list element. Each stop writes
			// its position as a length and its alignment.
			if (formatData.TabList != null)
				using (writer.WriteStartElement(StringTable.GetString(-1060934239), DrawingMLNamespace))
				{
					foreach (TabStop tabStop in formatData.TabList)
					{
						using (writer.WriteStartElement(StringTable.GetString(-1060785681), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060859747),
								ShapeXmlWriter.FormatLength(tabStop.Position));
							writer.WriteAttribute(StringTable.GetString(-1060856743), tabStop.Alignment);
						}
					}
				}

			// Default run properties always go last. WriteCharacterFormat writes nothing when
			// DefaultTextRun is null.
			ShapeXmlWriter.WriteCharacterFormat(writer, StringTable.GetString(-1060859049), DrawingMLNamespace,
				formatData.DefaultTextRun, null, contents);
		}
	}
	#endregion

	#region TextRun

	/// <summary>
	/// Writes run properties. Nothing is written only when both formatData and tag are null. With
	/// only a tag, the element holds the tag output alone. Attributes come first, then outline and
	/// fill, two tag outputs, highlight, underline, the four fonts, the two hyperlinks,
	/// right-to-left, and a closing tag output.
	/// </summary>
	public static void WriteCharacterFormat(XmlWriter2 writer,
		string tagName, string tagNamespaceUri, TextCharacterFormatData? formatData,
		EntryIndex? tag, PartWriterBase contents)
	{
		if (formatData == null && tag == null)
			return;

		using (writer.WriteStartElement(tagName, tagNamespaceUri))
		{
			if (formatData != null)
			{
				writer.WriteAttribute(StringTable.GetString(-1060729994), formatData.Bold);
				writer.WriteAttribute(StringTable.GetString(-1060729666), formatData.Italic);
				// Size, spacing and kerning are cast to Length and then written in hundredths of a
				// point, truncating toward zero: 10.999pt becomes 1099.
				if (formatData.Size != null)
					writer.WriteAttribute(StringTable.GetString(-1060856610),
						ShapeXmlWriter.ToHundredthsOfPoint((Length)formatData.Size.Value));
				writer.WriteAttribute(StringTable.GetString(-1060729610), formatData.Underline);
				writer.WriteAttribute(StringTable.GetString(-1060927319), formatData.Strikethrough);
				if (formatData.Baseline != null)
					writer.WriteAttribute(StringTable.GetString(-1060880446),
						ShapeXmlWriter.FormatPercent(formatData.Baseline.Value));
				writer.WriteAttribute(StringTable.GetString(-1060869889), formatData.Capitalization);
				writer.WriteAttribute(StringTable.GetString(-1060934264), formatData.NormalizeHeights);
				if (formatData.Spacing != null)
					writer.WriteAttribute(StringTable.GetString(-1060934247),
						ShapeXmlWriter.ToHundredthsOfPoint((Length)formatData.Spacing.Value));
				if (formatData.Kerning != null)
					writer.WriteAttribute(StringTable.GetString(-1060718146),
						ShapeXmlWriter.ToHundredthsOfPoint((Length)formatData.Kerning.Value));
				writer.WriteAttribute(StringTable.GetString(-1060934253), formatData.AlternativeLanguage);
				writer.WriteAttribute(StringTable.GetString(-1060934175), formatData.BookmarkLinkTarget);
				writer.WriteAttribute(StringTable.GetString(-1060934149), formatData.Dirty);
				writer.WriteAttribute(StringTable.GetString(-1060934193), formatData.SpellingError);
				writer.WriteAttribute(StringTable.GetString(-1060934207), formatData.Kumimoji);
				writer.WriteAttribute(StringTable.GetString(-1060856629), formatData.Language);
				writer.WriteAttribute(StringTable.GetString(-1060934192), formatData.NoProofing);
				writer.WriteAttribute(StringTable.GetString(-1060934362), formatData.SmartTagClean);
				writer.WriteAttribute(StringTable.GetString(-1060934347), formatData.SmartTagId);

				if (formatData.Outline != null)
					ShapeXmlWriter.WriteLineFormat(writer, StringTable.GetString(-1060869387), formatData.Outline);

				if (formatData.Fill != null)
					ShapeXmlWriter.WriteFill(writer, formatData.Fill, contents);
			}

			if (tag != null)
			{
				// The same tag is written twice, under two different table names, between the fill
				// and the highlight.
				contents.WriteTag(writer, tag, StringTable.GetString(-1060856390));
				contents.WriteTag(writer, tag, StringTable.GetString(-1060856817));
			}

			if (formatData != null)
			{
				if (formatData.Highlight != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060887543), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteColor(writer, formatData.Highlight);
					}

				// For the underline stroke and the underline fill, the follow-text element
				// replaces the explicit value when the flag is true.
				if (formatData.UnderlineStrokeFollowText == true)
					using (writer.WriteStartElement(StringTable.GetString(-1060934286), DrawingMLNamespace)) { }
				else if (formatData.UnderlineStroke != null)
					ShapeXmlWriter.WriteLineFormat(writer, StringTable.GetString(-1060934371), formatData.UnderlineStroke);

				if (formatData.UnderlineFillFollowText == true)
					using (writer.WriteStartElement(StringTable.GetString(-1060934276), DrawingMLNamespace)) { }
				else if (formatData.UnderlineFill != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060934391), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteFill(writer, formatData.UnderlineFill, contents);
					}

				if (formatData.LatinFont != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060856538), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteFontSet(writer, formatData.LatinFont.Value);
					}

				if (formatData.EastAsianFont != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060856290), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteFontSet(writer, formatData.EastAsianFont.Value);
					}

				if (formatData.ComplexScriptFont != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060856297), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteFontSet(writer, formatData.ComplexScriptFont.Value);
					}

				if (formatData.SymbolFont != null)
					using (writer.WriteStartElement(StringTable.GetString(-1060934218), DrawingMLNamespace))
					{
						ShapeXmlWriter.WriteFontSet(writer, formatData.SymbolFont.Value);
					}

				// Both click and mouse-over actions receive whether the run has a fill. That flag
				// decides whether WriteActionData adds its extra nested block.
				ShapeXmlWriter.WriteActionData(writer, formatData.ClickHyperlink,
					StringTable.GetString(-1060935179), contents, formatData.Fill != null);
				ShapeXmlWriter.WriteActionData(writer, formatData.MouseOverHyperlink,
					StringTable.GetString(-1060934377), contents, formatData.Fill != null);

				// Right-to-left is written as an empty element, and only when true; false and null
				// write nothing.
				if (formatData.RightToLeft == true)
					using (writer.WriteStartElement(StringTable.GetString(-1060871599), DrawingMLNamespace)) { }
			}

			// The final tag output goes last, under the same table name WriteActionData and
			// WritePictureContent use for their nested blocks.
			if (tag != null)
				contents.WriteTag(writer, tag, StringTable.GetString(-1060935485));
		}
	}
	#endregion

	#region TextParagraphCollection

	/// <summary>
	/// Writes nothing for a null list. A non-null list writes the container element, which stays
	/// empty if the list is empty. Entry 0 uses its own table tag name. Each later entry's tag name
	/// is built from a table prefix, the index and the default paragraph-format name, so index 3
	/// gives that prefix, then 3, then that name.
	/// </summary>
	public static void WriteParagraphs(
			XmlWriter2 writer, FreezableList2<TextParagraphFormatData>? paragraphFormatData,
			string paragraphTagName, string paragraphTagNamespaceUri, PartWriterBase contents)
	{
		if (paragraphFormatData == null)
			return;

		using (writer.WriteStartElement(paragraphTagName, paragraphTagNamespaceUri))
		{
			if (paragraphFormatData.Count > 0)
			{
				ShapeXmlWriter.WriteParagraphFormat(writer, paragraphFormatData[0],
					contents, StringTable.GetString(-1060859070));

				for (int index = 1; index < paragraphFormatData.Count; index++)
					ShapeXmlWriter.WriteParagraphFormat(writer, paragraphFormatData[index],
						contents, StringTable.GetString(-1060868244) + index.ToString() + StringTable.GetString(-1060869478));
			}
		}
	}
	#endregion

	#region ActionSettings

	/// <summary>
	/// Turns an action into a hyperlink element. First it chooses a URL string and possibly a
	/// relationship, depending on ActionType. Then it writes the relationship id, flags, the
	/// optional sound and, when hlinkClickHasFill is set, a nested block. Null actionData writes
	/// nothing.
	/// </summary>
	public static void WriteActionData(XmlWriter2 writer, ActionData? actionData,
		string tagName, PartWriterBase contents, bool hlinkClickHasFill)
	{
		if (actionData == null)
			return;

		string? url = null;
		PartReference? relationship = null;
		switch (actionData.ActionType)
		{
			case ActionType.None:
				url = StringTable.GetString(-1061157649);
				break;
			case ActionType.HyperlinkToNextSlide:
				url = StringTable.GetString(-1061157647);
				break;
			case ActionType.HyperlinkToPreviousSlide:
				url = StringTable.GetString(-1061157867);
				break;
			case ActionType.HyperlinkToFirstSlide:
				url = StringTable.GetString(-1061157817);
				break;
			case ActionType.HyperlinkToLastSlide:
				url = StringTable.GetString(-1061157849);
				break;
			case ActionType.HyperlinkToLastSlideViewed:
				url = StringTable.GetString(-1061157450);
				break;
			case ActionType.HyperlinkToEndShow:
				url = StringTable.GetString(-1061157406);
				break;
			// A target slide is looked up among the document's slide nodes. If found, a
			// relationship to it is created. If missing, the URL is reset to null and no
			// relationship exists.
			case ActionType.HyperlinkToSlide:
				url = StringTable.GetString(-1061157418);
				NodeItem? slideNode;
				if (contents.GetDocument().GetSlideNodes().TryGetValue((Slide)actionData.Target, out slideNode))
					relationship = contents.GetPart().GetRelationships().CreateRelationship(
						PresetStyleCatalog.PresetStyle7.GetValue(), slideNode);
				else url = null;
				break;
			// File and program targets are normalized with UriHelper.NormalizeUri and linked
			// through a hyperlink relationship. Web pages use EscapeUri instead and set no URL
			// string.
			case ActionType.HyperlinkToFile:
				url = StringTable.GetString(-1061157580);
				relationship = contents.GetPart().GetRelationships().CreateRelationship(
					ImageRelationshipTypes.Hyperlink.GetValue(), UriHelper.NormalizeUri((string)actionData.Target));
				break;
			case ActionType.RunProgram:
				url = StringTable.GetString(-1061157601);
				relationship = contents.GetPart().GetRelationships().CreateRelationship(
					ImageRelationshipTypes.Hyperlink.GetValue(), UriHelper.NormalizeUri((string)actionData.Target));
				break;
			case ActionType.PlayMedia:
				url = StringTable.GetString(-1061157536);
				break;
			case ActionType.HyperlinkToWebPage:
				relationship = contents.GetPart().GetRelationships().CreateRelationship(
					ImageRelationshipTypes.Hyperlink.GetValue(), UriHelper.EscapeUri((string)actionData.Target));
				break;
			case ActionType.HyperlinkToCustomShow:
				// The custom show's position in the list is appended to the URL. If Return is set,
				// a separator and one of two table strings follow. A show that is not in the list
				// gives a null URL.
				int customShowIndex = contents.GetDocument().GetSlides().SlideShow.CustomShows.IndexOf(
					(CustomSlideShow)actionData.Target);
				if (customShowIndex >= 0)
				{
					url = StringTable.GetString(-1061157159) + customShowIndex.ToString();
					if (actionData.Return != null)
						url = url + StringTable.GetString(-1061157319)
						+ (actionData.Return.Value ? StringTable.GetString(-1060646232) : StringTable.GetString(-1060646218));
				}
				else url = null;
				break;
			case ActionType.HyperlinkToOtherPresentation:
				url = StringTable.GetString(-1061157216);
				// filter records whether a query part has already been started. The title is
				// joined with '&' after a slide index, or with '?' when it stands alone. For
				// example, index 4 and title Intro give the prefix, the index key, 4, '&', the
				// title key and Intro.
				bool filter = false;
				if (actionData.SlideIndex != null)
				{
					url = url + StringTable.GetString(-1061157368)
						+ actionData.SlideIndex.Value.ToString();
					filter = true;
				}
				if (actionData.SlideTitle != null)
					url = url + (filter ? '&' : '?').ToString()
						+ StringTable.GetString(-1061157349) + actionData.SlideTitle;
				relationship = contents.GetPart().GetRelationships().CreateRelationship(
					ImageRelationshipTypes.Hyperlink.GetValue(), UriHelper.NormalizeUri((string)actionData.Target));
				break;
			case ActionType.RunMacro:
				// Macro and object actions append the target string directly to a table prefix.
				// They create no relationship.
				url = StringTable.GetString(-1061157275) + (string)actionData.Target;
				break;
			case ActionType.ObjectAction:
				url = StringTable.GetString(-1061157302) + (string)actionData.Target;
				break;
		}

		using (writer.WriteStartElement(tagName, DrawingMLNamespace))
		{
			// An action without a relationship still writes the relationship attribute, with an
			// empty string as its value.
			writer.WriteAttribute(StringTable.GetString(-1060862773), StringTable.GetString(-1060855845),
				relationship?.GetId() ?? string.Empty);
			writer.WriteAttribute(StringTable.GetString(-1060935209), actionData.InvalidUrl);
			writer.WriteAttribute(StringTable.GetString(-1060935392), url);
			writer.WriteAttribute(StringTable.GetString(-1060935371), actionData.TargetFrame);
			writer.WriteAttribute(StringTable.GetString(-1060935420), actionData.Tooltip);
			writer.WriteAttribute(StringTable.GetString(-1060935398), actionData.AddToPageHistory);
			writer.WriteAttribute(StringTable.GetString(-1060935320), actionData.HighlightClick);
			writer.WriteAttribute(StringTable.GetString(-1060935307), actionData.EndSounds);

			// The sound element is written when SoundContent is set, using the Sound property and
			// a table tag name.
			if (actionData.SoundContent != null)
				ShapeXmlWriter.WriteSoundLink(writer, actionData.Sound,
					contents, StringTable.GetString(-1060935350), null);

			// Writes a nested block of fixed table names and values into the hyperlink element. It
			// is used only for runs that carry a fill.
			if (hlinkClickHasFill)
			{
				using (writer.WriteStartElement(StringTable.GetString(-1060935485), DrawingMLNamespace))
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060858503), DrawingMLNamespace))
					{
						writer.WriteAttribute(StringTable.GetString(-1060858317), StringTable.GetString(-1061157296));
						using (writer.WriteStartElement(StringTable.GetString(-1061156987),
							StringTable.GetString(-1061156968), StringTable.GetString(-1061156881)))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), StringTable.GetString(-1060859596));
						}
					}
				}
			}
		}
	}
	#endregion

	#region AudioSettings

	/// <summary>
	/// Writes a sound reference. It creates a relationship to the document's content part for the
	/// audio content, and writes the name only when it is not empty. Null tagName and
	/// tagNamespaceUri fall back to table and default values.
	/// </summary>
	public static void WriteSoundLink(XmlWriter2 writer, AudioContent audioSettings,
		PartWriterBase contents, string? tagName, string? tagNamespaceUri)
	{
		using (writer.WriteStartElement(tagName ??
			StringTable.GetString(-1060934988), tagNamespaceUri ?? DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859398), StringTable.GetString(-1060855845),
				contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.AudioRelationship.GetValue(),
					contents.GetDocument().GetContentPart(audioSettings.Content, null)).GetId());
			writer.WriteAttribute(StringTable.GetString(-1060723753), string.IsNullOrEmpty(audioSettings.Name) ?
				null : audioSettings.Name);
		}
	}
	#endregion

	#region TextSpacing

	/// <summary>
	/// Spacing is written as one of two children. Percent spacing is scaled by 100000, so 1.5
	/// becomes 150000. Point spacing is written in hundredths, so 12pt becomes 1200.
	/// </summary>
	private static void WriteTextSpacingContainer(XmlWriter2 writer, string tagName,
		string tagNamespaceUri, TextSpacing value)
	{
		using (writer.WriteStartElement(tagName, tagNamespaceUri))
		{
			if (value.IsPercent)
			{
				using (writer.WriteStartElement(StringTable.GetString(-1060871427), DrawingMLNamespace))
				{
					writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(value.Percent));
				}
			}
			else
			{
				using (writer.WriteStartElement(StringTable.GetString(-1060871448), DrawingMLNamespace))
				{
					writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.ToHundredthsOfPoint(value.Value));
				}
			}
		}
	}
	#endregion

	#region TextFont

	/// <summary>
	/// Writes the four font attributes onto the element the caller already opened. It does not open
	/// an element of its own.
	/// </summary>
	public static void WriteFontSet(XmlWriter2 writer, FontSet font)
	{
		writer.WriteAttribute(StringTable.GetString(-1060719217), font.GetTypeface());
		writer.WriteAttribute(StringTable.GetString(-1060934590), font.GetPanose());
		writer.WriteAttribute(StringTable.GetString(-1060934569), font.GetPitchFamily());
		writer.WriteAttribute(StringTable.GetString(-1060856518), font.GetCharacterSet());
	}

	/// <summary>
	/// Converts to points, multiplies by 100 and truncates with the int cast; 12.345pt becomes
	/// 1234.
	/// </summary>
	private static int ToHundredthsOfPoint(Length length)
	{
		return (int)(length.To(LengthUnit.Point) * 100d);
	}
	#endregion

	#region PictureContent

	/// <summary>
	/// Writes the picture reference element, or nothing for null data. SVG, embedded and linked
	/// content each get their own relationship path. The compression attribute and bitmap effects
	/// follow. SVG pictures then add a nested block that points back at the original SVG.
	/// </summary>
	public static void WritePictureContent(XmlWriter2 writer,
		PictureContent? pictureContentData, PartWriterBase contents)
	{
		if (pictureContentData == null)
			return;

		using (writer.WriteStartElement(StringTable.GetString(-1060859417), DrawingMLNamespace))
		{
			Content content = pictureContentData.Content;
			bool isSvg = pictureContentData.ContentType == PictureContentType.Svg;
			if (isSvg)
			{
				Content? convertedContent;
				// The cache stores the converted result for each original SVG content. A later
				// call that reaches the same cache reuses that result instead of converting again.
				if (!contents.GetSvgConversionCache().TryGetValue(content, out convertedContent))
				{
					MemoryStream? convertedStream;
					PictureContentType convertedType;
					if (content.Source != null)
					{
						using (Stream dataSource = content.Open())
						{
							Stream? rasterizedStream = null;
							// If TryRasterize succeeds, the PNG stream is used. If it fails, the
							// original bytes are copied into a MemoryStream and stay typed as SVG.
							// The opened source stream is disposed when the using block ends.
							if (External.Svg.SvgRenderer.TryRasterize(External.Svg.SvgVersion.Svg11,
								dataSource, ref rasterizedStream, 3, 6, 72f))
							{
								convertedStream = (MemoryStream)rasterizedStream!;
								convertedType = PictureContentType.Png;
							}
							else
							{
								convertedStream = StreamHelper.ToMemoryStream(dataSource, true);
								convertedType = PictureContentType.Svg;
							}
						}
					}
					else
					{
						// Content without a Source becomes a PNG-typed Content with a null stream.
						convertedStream = null;
						convertedType = PictureContentType.Png;
					}

					convertedContent = new Content(ContentTypeHelper.GetTypeName(convertedType), (Stream?)convertedStream);
					contents.GetSvgConversionCache().Add(content, convertedContent);
				}

				// The main image relationship points at the converted content, not the original
				// SVG.
				writer.WriteAttribute(StringTable.GetString(-1060859398), StringTable.GetString(-1060855845),
					contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.ImageRelationship.GetValue(),
						contents.GetDocument().GetContentPart(convertedContent, null)).GetId());
			}
			else if (!content.IsExternal)
			{
				// EMF content has its content type set before it is added as a part, so the part
				// gets that type.
				if (pictureContentData.ContentType == PictureContentType.Emf)
					content.SetContentType(ContentTypeHelper.GetTypeName(PictureContentType.Emf));
				writer.WriteAttribute(StringTable.GetString(-1060859398), StringTable.GetString(-1060855845),
					contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.ImageRelationship.GetValue(),
						contents.GetDocument().GetContentPart(content, null)).GetId());
			}
			else
				writer.WriteAttribute(StringTable.GetString(-1060886235), StringTable.GetString(-1060855845),
					contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.ImageRelationship.GetValue(),
						content.Link).GetId());

			// The compression attribute is written only when it differs from the enum's default
			// value.
			if (pictureContentData.CompressionType != default)
				writer.WriteAttribute(StringTable.GetString(-1060935332),
					(OutputIntent)pictureContentData.CompressionType);

			ShapeXmlWriter.WritePictureBitmapEffect(writer, pictureContentData.BitmapEffects, contents);

			// For SVG pictures, the nested block keeps a second relationship to the original
			// content, either linked or embedded. The main reference above may point at a PNG
			// conversion instead.
			if (isSvg)
			{
				using (writer.WriteStartElement(StringTable.GetString(-1060935485), DrawingMLNamespace))
				{
					using (writer.WriteStartElement(StringTable.GetString(-1060858503), DrawingMLNamespace))
					{
						writer.WriteAttribute(StringTable.GetString(-1060858317), StringTable.GetString(-1061157083));
						using (writer.WriteStartElement(StringTable.GetString(-1060937424), StringTable.GetString(-1060937324)))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), false);
						}
					}

					using (writer.WriteStartElement(StringTable.GetString(-1060858503), DrawingMLNamespace))
					{
						writer.WriteAttribute(StringTable.GetString(-1060858317), StringTable.GetString(-1061157094));
						using (writer.WriteStartElement(StringTable.GetString(-1060937387), StringTable.GetString(-1060937470)))
						{
							if (content.IsExternal)
								writer.WriteAttribute(StringTable.GetString(-1060886235), StringTable.GetString(-1060855845),
									contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.ImageRelationship.GetValue(),
										content.Link).GetId());
							else
								writer.WriteAttribute(StringTable.GetString(-1060859398), StringTable.GetString(-1060855845),
									contents.GetPart().GetRelationships().CreateRelationship(PresetStyleCatalog.ImageRelationship.GetValue(),
										contents.GetDocument().GetContentPart(content, null)).GetId());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the fixed-alpha child only when AlphaModFix is set, as a percent: 0.5 becomes 50000.
	/// The tag is written when it is an EntryIndex. Null effects write nothing.
	/// </summary>
	private static void WritePictureBitmapEffect(XmlWriter2 writer,
		GemBox.Drawing.Imaging.BitmapEffects? bitmapEffect, PartWriterBase contents)
	{
		if (bitmapEffect == null)
			return;

		if (bitmapEffect.AlphaModFix != null)
			using (writer.WriteStartElement(StringTable.GetString(-1060937296), DrawingMLNamespace))
			{
				writer.WriteAttribute(StringTable.GetString(-1060937342),
					ShapeXmlWriter.FormatPercent(bitmapEffect.AlphaModFix.Value));
			}

		if (bitmapEffect.Tag is EntryIndex tag)
			contents.WriteTag(writer, tag);
	}
	#endregion

	#region Colors

	/// <summary>
	/// Writes an element holding the index from GetIndex and the color from GetColor.
	/// </summary>
	public static void WriteIndexedColor(XmlWriter2 writer, IndexedColorRef color, string tagName, string? tagNamespaceUri)
	{
		using (writer.WriteStartElement(tagName, tagNamespaceUri ?? DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859765), color.GetIndex());
			ShapeXmlWriter.WriteColor(writer, color.GetColor());
		}
	}

	/// <summary>
	/// Writes an element holding the holder's source as an attribute and its context as the color.
	/// </summary>
	public static void WriteColorReference(XmlWriter2 writer, ResourceHolder2 holder)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060934110), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060859765), holder.GetSource());
			ShapeXmlWriter.WriteColor(writer, holder.GetContext());
		}
	}

	/// <summary>
	/// Each array position picks its attribute name through BorderFactory.FromIndex and
	/// AttributeNames.GetName. The value is cast to ColorSchemeValue, so reordering the array
	/// changes which attribute each color lands on.
	/// </summary>
	public static void WriteColorNames(XmlWriter2 writer,
		ColorName[] colorIndexList, string tagName, string? tagNamespaceUri)
	{
		using (writer.WriteStartElement(tagName, tagNamespaceUri ?? DrawingMLNamespace))
		{
			for (int index = 0; index < colorIndexList.Length; ++index)
			{
				ColorSchemeValue color = (ColorSchemeValue)colorIndexList[index];
				writer.WriteAttribute(AttributeNames.GetName<ColorSchemeValue>(BorderFactory.FromIndex(index)), color);
			}
		}
	}

	public static void WriteColorPalette(XmlWriter2 writer,
		ColorName[]? colorIndexList, string? tagNamespaceUri)
	{
		// Null writes nothing. An empty array writes the wrapper with one empty child. The early
		// return still leaves the using block, so the wrapper's scope is disposed.
		if (colorIndexList == null)
			return;

		using (writer.WriteStartElement(StringTable.GetString(-1060937616), tagNamespaceUri ?? DrawingMLNamespace))
		{
			if (colorIndexList.Length == 0)
			{
				writer.WriteEmptyElement(StringTable.GetString(-1060937664), DrawingMLNamespace);
				return;
			}
			ShapeXmlWriter.WriteColorNames(writer, colorIndexList, StringTable.GetString(-1060937297), null);
		}
	}

	/// <summary>
	/// Picks the color element from the specification and casts the container to the matching
	/// subclass. A null container gives a null specification, which matches no case, so nothing is
	/// written.
	/// </summary>
	public static void WriteColor(XmlWriter2 writer, ColorBase? colorContainer)
	{
		ColorSpecification? specification = colorContainer?.GetSpecification();

		switch (specification)
		{
			case ColorSpecification.RgbPercent:
				ShapeXmlWriter.WriteMsRgbPercentColor(writer, (RgbPercentColor)colorContainer!);
				break;
			case ColorSpecification.RgbHex:
				ShapeXmlWriter.WriteMsRgbHexColor(writer, (RgbHexColor)colorContainer!);
				break;
			case ColorSpecification.Hsl:
				ShapeXmlWriter.WriteMsHslColor(writer, (HslColor)colorContainer!);
				break;
			case ColorSpecification.System:
				ShapeXmlWriter.WriteMsSystemColor(writer, (SystemColor)colorContainer!);
				break;
			case ColorSpecification.Scheme:
				ShapeXmlWriter.WriteMsSchemeColor(writer, (SchemeColor)colorContainer!);
				break;
			case ColorSpecification.Preset:
				ShapeXmlWriter.WriteMsPresetColor(writer, (PresetColor)colorContainer!);
				break;
		}
	}

	private static void WriteMsRgbPercentColor(XmlWriter2 writer, RgbPercentColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060934970), DrawingMLNamespace))
		{
			// Each channel is a fraction scaled by FormatPercent, so 1.0 becomes 100000.
			writer.WriteAttribute(StringTable.GetString(-1060724552), ShapeXmlWriter.FormatPercent(color.GetRed()));
			writer.WriteAttribute(StringTable.GetString(-1060729682), ShapeXmlWriter.FormatPercent(color.GetGreen()));
			writer.WriteAttribute(StringTable.GetString(-1060729994), ShapeXmlWriter.FormatPercent(color.GetBlue()));
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	private static void WriteMsRgbHexColor(XmlWriter2 writer, RgbHexColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060856775), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatHexValue(color.GetRgb()));
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	private static void WriteMsHslColor(XmlWriter2 writer, HslColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060934955), DrawingMLNamespace))
		{
			// Hue goes through FormatAngle, while saturation and luminance are scaled as percents.
			writer.WriteAttribute(StringTable.GetString(-1060935155), ShapeXmlWriter.FormatAngle(color.GetHue()));
			writer.WriteAttribute(StringTable.GetString(-1060783604), ShapeXmlWriter.FormatPercent(color.GetSaturation()));
			writer.WriteAttribute(StringTable.GetString(-1060869357), ShapeXmlWriter.FormatPercent(color.GetLuminance()));
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	private static void WriteMsSystemColor(XmlWriter2 writer, SystemColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060935126), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060862611), color.GetColorValue());
			// The last color is formatted as hex with a table format string; a null value gives a
			// null string.
			writer.WriteAttribute(StringTable.GetString(-1060935161), ShapeXmlWriter.FormatHexValue(color.GetLastColor()));
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	private static void WriteMsSchemeColor(XmlWriter2 writer, SchemeColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060856567), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060862611), color.GetColorValue());
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	private static void WriteMsPresetColor(XmlWriter2 writer, PresetColor color)
	{
		using (writer.WriteStartElement(StringTable.GetString(-1060935105), DrawingMLNamespace))
		{
			writer.WriteAttribute(StringTable.GetString(-1060862611), color.GetColorValue());
			ShapeXmlWriter.WriteMsColorTransform(writer, color.GetTransforms());
		}
	}

	/// <summary>
	/// Writes one child per transform, in list order. Complement, inverse, gray, gamma and inverse
	/// gamma are empty elements. The hue and hue-offset values go through FormatAngle, and every
	/// other value goes through FormatPercent. Transform types not listed are skipped.
	/// </summary>
	private static void WriteMsColorTransform(XmlWriter2 writer,
		IList<ColorTransform>? transforms)
	{
		if (transforms != null)
			foreach (ColorTransform t in transforms)
			{
				switch (t.GetTransformType())
				{
					case ColorTransformType.Tint:
						using (writer.WriteStartElement(StringTable.GetString(-1060935147), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Shade:
						using (writer.WriteStartElement(StringTable.GetString(-1060859333), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Comp:
						writer.WriteEmptyElement(StringTable.GetString(-1060935064), DrawingMLNamespace);
						break;
					case ColorTransformType.Inv:
						writer.WriteEmptyElement(StringTable.GetString(-1060935069), DrawingMLNamespace);
						break;
					case ColorTransformType.Gray:
						writer.WriteEmptyElement(StringTable.GetString(-1060886568), DrawingMLNamespace);
						break;
					case ColorTransformType.Alpha:
						using (writer.WriteStartElement(StringTable.GetString(-1060859799), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.AlphaOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060935051), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.AlphaMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060935100), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Hue:
						using (writer.WriteStartElement(StringTable.GetString(-1060935155), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatAngle(t.GetValue()));
						}

						break;
					case ColorTransformType.HueOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060935077), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatAngle(t.GetValue()));
						}

						break;
					case ColorTransformType.HueMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934744), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Sat:
						using (writer.WriteStartElement(StringTable.GetString(-1060783604), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.SatOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060934723), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.SatMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934734), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Lum:
						using (writer.WriteStartElement(StringTable.GetString(-1060869357), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.LumOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060934777), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.LumMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934764), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Red:
						using (writer.WriteStartElement(StringTable.GetString(-1060881723), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.RedOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060934679), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.RedMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934658), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Green:
						using (writer.WriteStartElement(StringTable.GetString(-1060882097), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.GreenOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060934669), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.GreenMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934718), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Blue:
						using (writer.WriteStartElement(StringTable.GetString(-1060886529), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.BlueOff:
						using (writer.WriteStartElement(StringTable.GetString(-1060934703), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.BlueMod:
						using (writer.WriteStartElement(StringTable.GetString(-1060934873), DrawingMLNamespace))
						{
							writer.WriteAttribute(StringTable.GetString(-1060862611), ShapeXmlWriter.FormatPercent(t.GetValue()));
						}

						break;
					case ColorTransformType.Gamma:
						writer.WriteEmptyElement(StringTable.GetString(-1060756340), DrawingMLNamespace);
						break;
					case ColorTransformType.InvGamma:
						writer.WriteEmptyElement(StringTable.GetString(-1060859389), DrawingMLNamespace);
						break;
				}
			}
	}
	#endregion

	#region Formatting

	/// <summary>
	/// Writes nothing for null. Any side equal to zero is left out. For example, an inset of (0.1,
	/// 0, 0, 0.2) writes only left 10000 and bottom 20000.
	/// </summary>
	private static void WriteRectangle(XmlWriter2 writer, string tagName, RectangleInset? rectangle)
	{
		if (rectangle == null)
			return;

		RectangleInset value = rectangle.Value;
		using (writer.WriteStartElement(tagName, DrawingMLNamespace))
		{
			if (value.Left != 0d)
				writer.WriteAttribute(StringTable.GetString(-1060729714), ShapeXmlWriter.FormatPercent(value.Left));
			if (value.Top != 0d)
				writer.WriteAttribute(StringTable.GetString(-1060729602), ShapeXmlWriter.FormatPercent(value.Top));
			if (value.Right != 0d)
				writer.WriteAttribute(StringTable.GetString(-1060724552), ShapeXmlWriter.FormatPercent(value.Right));
			if (value.Bottom != 0d)
				writer.WriteAttribute(StringTable.GetString(-1060729994), ShapeXmlWriter.FormatPercent(value.Bottom));
		}
	}

	public static string FormatLength(Length length)
	{
		// The explicit Length-to-long conversion decides the unit and the rounding. XmlConvert
		// writes the long in invariant form.
		return XmlConvert.ToString((long)length);
	}

	private static string FormatAngle(double value)
	{
		// The value is a fraction of a full turn: it is multiplied by 360 before
		// AngleConverter2.ToAngle, so 0.25 is passed on as 90.
		return XmlConvert.ToString(AngleConverter2.ToAngle(value * 360d).Value);
	}

	public static string FormatPercent(double value)
	{
		// Scales a fraction by 100000 and rounds with Convert.ToInt32, which rounds halves to
		// even. For example, 0.5 gives 50000 and 1.25 gives 125000. A product outside the int
		// range throws OverflowException.
		return XmlConvert.ToString(Convert.ToInt32(value * 100000d));
	}

	private static string? FormatHexValue(int? value)
	{
		// A null value gives null. Otherwise the value is formatted with the table format string
		// under invariant culture.
		if (value == null)
			return null;

		return value.Value.ToString(StringTable.GetString(-1061103793), NumberFormatInfo.InvariantInfo);
	}
	#endregion
}
