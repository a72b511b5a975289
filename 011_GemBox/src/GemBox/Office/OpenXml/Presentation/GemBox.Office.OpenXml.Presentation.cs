/*
 * Turns a slide object model into PresentationML XML: a root element with the object's name, an
 * optional background, the shape tree, custom data and a preserved transition. The shape tree is
 * walked recursively: each group writes its non-visual and shape properties, then passes every
 * child to a dispatcher that picks the writer by DrawingType. Shapes and table cells share one
 * text-body path (paragraph properties, runs, fields, breaks, run properties), and that path also
 * writes click and hover hyperlinks. Hyperlink, sound and media targets become relationships
 * created on this.Part as they are written, so relationship ids are made in document order. XML
 * captured on load as preserved elements is written back by tag name at fixed points in each
 * element's child sequence.
 */
namespace GemBox.Office.OpenXml.Presentation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GemBox.Office.Serialization;

	using GemBox.Office;
	using GemBox.Packaging;
	using GemBox.Packaging.Preservation;
	using GemBox.Presentation;
	using GemBox.Presentation.Media;
	using GemBox.Presentation.Tables;

	internal abstract partial class SlideObjectPartWriter : OfficePackagePartWriter
	{
		/// <summary>
		/// The model being written; the constructor sets it, and every read in WriteFile goes
		/// through the SlideObject property, so a derived writer that swaps it changes what gets
		/// written.
		/// </summary>
		SlideObject slideObject;
		/// <summary>
		/// Captured once from the constructor's object; it stays null when that object's
		/// PreservedData is not a PreservedElements, and assigning SlideObject later does not
		/// refresh it.
		/// </summary>
		protected readonly PreservedElements preservedElements;
		IDictionary<VisualDrawing, uint> slideShapes;

		/// <summary>
		/// Inverts Factory.DrawingLocks into a flag-to-attribute-name map, so WriteDrawingLocks can
		/// test each flag and write its name. It is built once for the type, and ToDictionary
		/// throws if two names in the source share the same flag value.
		/// </summary>
		static readonly IDictionary<DrawingLocks, string> locksAttributes =
			Factory.DrawingLocks.ToDictionary(t => t.Value, t => t.Key);

		protected SlideObjectPartWriter(OpenXmlWriter owner, OpenXmlPartDimensions dimensions, SlideObject writeObject)
			: base(owner, dimensions)
		{
			this.slideObject = writeObject;
			// The as cast gives null for any other PreservedData type, and WriteFile then skips
			// the preserved transition.
			this.preservedElements = writeObject.PreservedData as PreservedElements;
		}

		protected SlideObject SlideObject
		{
			get { return this.slideObject; }
			set { this.slideObject = value; }
		}

		/// <summary>
		/// Derived writers may read this map, but only this class can assign it.
		/// </summary>
		protected IDictionary<VisualDrawing, uint> SlideShapes
		{
			get { return this.slideShapes; }
			private set { this.slideShapes = value; }
		}

		/// <summary>
		/// A hook for derived writers, empty here; WriteFile calls it only when Owner.IsShapes is
		/// set, and always before the root element is opened.
		/// </summary>
		protected virtual void WriteShapes()
		{
		}

		/// <summary>
		/// Children are written in this order: background, shape tree, custom data, transition.
		/// Because they go straight to the XML stream, reordering these calls reorders the output
		/// elements.
		/// </summary>
		protected void WriteFile(OpenXmlElementWriter writer)
		{
			if (this.Owner.IsShapes)
				WriteShapes();

			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "sld"))
			{
				// Attributes have to be written before the first child element, so the name goes
				// out immediately after the root element opens.
				writer.WriteAttributeValue("name", this.SlideObject.Name);

				// When ShowBackground is false, no bg element is written at all, even if the
				// object has background data.
				if (this.SlideObject.ShowBackground)
					this.WriteBackground(writer, this.SlideObject.Background);

				this.WriteContent(writer, this.SlideObject.Content);
				this.WriteCustomData(writer, this.SlideObject.CustomData);

				// No transition model is written; a transition comes only from XML kept from the
				// source document.
				if (this.preservedElements != null)
					WritePreserved(writer, this.preservedElements, "transition");
			}
		}

		/// <summary>
		/// A background is either explicit properties (bgPr) or a theme reference (bgRef): bgPr is
		/// used when a Fill exists, and otherwise CustomData is serialized as the bgRef element.
		/// </summary>
		void WriteBackground(OpenXmlElementWriter writer, SlideBackground background)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "bg"))
			{
				writer.WriteAttributeValue("bwMode", background.BlackWhiteMode);

				if (background.Fill != null)
					this.WriteBackgroundProperties(writer, background);
				else
					OpenXmlSerializer.Write(writer, background.CustomData, "bgRef", OpenXmlNamespaceType.Presentation);
			}
		}

		void WriteBackgroundProperties(OpenXmlElementWriter writer, SlideBackground background)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "bgPr"))
			{
				// shadeToTitle is an attribute, so it must come before the fill and effects
				// children.
				writer.WriteAttributeValue("shadeToTitle", background.ShadeToTitle);

				OpenXmlSerializer.Write(writer, background.Fill, this);

				// Effects are written only when they are a PreservedElement; any other value for
				// Effects produces no effect element.
				PreservedElement effects = background.Effects as PreservedElement;
				if (effects != null)
					WritePreserved(writer, effects);
			}
		}

		/// <summary>
		/// Writes a group and everything under it. For the slide's own top-level group, the wrapper
		/// is cSld; a nested group becomes grpSp. Each child goes through the DrawingType
		/// dispatcher, and child groups come back here, so nesting depth is limited only by the
		/// stack.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, GroupShape groupShape)
		{
			// Casting to object makes == a reference comparison, so only the group whose Owner is
			// this exact slide object counts as the main group.
			bool mainGroup = ((object) groupShape.Owner == this.SlideObject);
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, (mainGroup ? "cSld" : "grpSp")))
			{
				this.WriteNonVisualProperties(writer, groupShape);
				// Group-level shape properties are written after the non-visual block and before
				// any child drawing.
				OpenXmlSerializer.Write(writer, groupShape, this);

				foreach (Drawing content in groupShape.Drawings)
					this.WriteContent(writer, content);
			}
		}

		/// <summary>
		/// Chooses the concrete writer from DrawingType and casts to match; any DrawingType not
		/// handled in the switch is skipped with no output.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, Drawing content)
		{
			switch (content.DrawingType)
			{
				case DrawingType.Shape:
					this.WriteContent(writer, (Shape) content);
					break;
				case DrawingType.GroupShape:
					this.WriteContent(writer, (GroupShape) content);
					break;
				case DrawingType.GraphicFrame:
					GraphicFrame frame = (GraphicFrame) content;
					// A content-part frame is written as a separate contentPart element that
					// points to a related part, not as an inline graphicFrame.
					if (frame.IsContentPart)
						this.WriteContentPart(writer, frame);
					else
						this.WriteContent(writer, frame);
					break;
				case DrawingType.Connector:
					this.WriteContent(writer, (Connector) content);
					break;
				case DrawingType.Picture:
					this.WriteContent(writer, (Picture) content);
					break;
				case DrawingType.UnknownDrawing:
					this.WriteContent(writer, (UnknownDrawing) content);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Writes a shape in this child order: non-visual properties, geometry and shape
		/// properties, style reference, then the text body. The text body is left out when
		/// WriteTextBody finds nothing to write.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, Shape shape)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "sp"))
			{
				// useBgFill is written only when true, so shapes that do not use the background
				// fill carry no such attribute.
				if (shape.UseBackgroundFill)
					writer.WriteAttributeValue("useBgFill", true);

				this.WriteNonVisualProperties(writer, shape);
				OpenXmlSerializer.Write(writer, (GeometryShape) shape, this);
				WriteShapeStyle(writer, shape.Style);
				// The delegate is called once inside WriteTextBody, and its result is used as the
				// PreservedElements source for lstStyle; a value of any other type means no list
				// style is re-emitted.
				this.WriteTextBody(writer, "txBody", OpenXmlNamespaceType.Presentation, (IContent) shape,
					() => shape.ContentAlignment);
			}
		}

		/// <summary>
		/// Only two kinds of frame content are written: model content (GraphicFrameContent) and XML
		/// kept from the source. A frame with any other Content, including null, produces no
		/// element at all.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, GraphicFrame graphicFrame)
		{
			if (graphicFrame.Content is GraphicFrameContent || graphicFrame.Content is PreservedElement)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "graphicFrame"))
				{
					writer.WriteAttributeValue("bwMode", graphicFrame.BlackWhiteMode);

					this.WriteNonVisualProperties(writer, graphicFrame);
					// The frame transform is written in the Presentation namespace, while
					// content-part transforms use Schema2010.
					OpenXmlSerializer.Write(writer, OpenXmlNamespaceType.Presentation, graphicFrame.Transform);

					this.WriteGraphic(writer, graphicFrame.Content);
				}
			}
		}

		void WriteGraphic(OpenXmlElementWriter writer, object content)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "graphic"))
			{
				this.WriteGraphicData(writer, content);
			}
		}

		/// <summary>
		/// Model content goes inside a graphicData element; preserved content is written back as-is
		/// in place of graphicData. A GraphicFrameContent that is not a Table still gets a
		/// graphicData element, but with no uri and no children.
		/// </summary>
		void WriteGraphicData(OpenXmlElementWriter writer, object content)
		{
			if (content is GraphicFrameContent)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "graphicData"))
				{
					Table table = content as Table;
					if (table != null)
					{
						// The uri tells readers the graphicData holds a table; it is the DrawingML
						// namespace followed by "/table".
						writer.WriteAttributeValue("uri", OpenXmlNamespace.Drawing + @"/table");
						this.WriteTableContent(writer, table);
					}
				}
			}
			else
			{
				WritePreserved(writer, (PreservedElement) content);
			}
		}

		/// <summary>
		/// Writes a table in the order tblPr, tblGrid, then one tr per row. Row cells come from a
		/// TableLayout, which supplies span and merge flags for each position.
		/// </summary>
		void WriteTableContent(OpenXmlElementWriter writer, Table table)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tbl"))
			{
				this.WriteTableFormat(writer, table);
				WriteGridColumns(writer, table.Columns);

				TableLayout layout = new TableLayout(table);
				// GetRowCells reads the layout's cells array, which the constructor leaves unset,
				// so Initialize must run before any row is written.
				layout.Initialize();

				for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
				{
					TableRow row = table.Rows[rowIndex];

					this.WriteTableRow(writer, row, rowIndex, layout);
				}
			}
		}

		/// <summary>
		/// Table properties: style-option flags and rtl as attributes first, then the fill, then
		/// the table style. A table with no format data still gets an empty tblPr.
		/// </summary>
		void WriteTableFormat(OpenXmlElementWriter writer, Table table)
		{
			TableFormatData format = table.Format.Data;
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tblPr"))
			{
				if (format != null)
				{
					if (format.StyleOptions != null)
					{
						// Each option becomes a true attribute only when its flag is set; options
						// that are unset, or a null StyleOptions, write nothing. For example,
						// FirstRow | BandedRows gives firstRow="true" and bandRow="true".
						TableStyleOptions styleOptions = format.StyleOptions.Value;

						if (IsStyleOptionSet(styleOptions, TableStyleOptions.FirstRow))
							writer.WriteAttributeValue("firstRow", true);
						if (IsStyleOptionSet(styleOptions, TableStyleOptions.FirstColumn))
							writer.WriteAttributeValue("firstCol", true);
						if (IsStyleOptionSet(styleOptions, TableStyleOptions.LastRow))
							writer.WriteAttributeValue("lastRow", true);
						if (IsStyleOptionSet(styleOptions, TableStyleOptions.LastColumn))
							writer.WriteAttributeValue("lastCol", true);
						if (IsStyleOptionSet(styleOptions, TableStyleOptions.BandedRows))
							writer.WriteAttributeValue("bandRow", true);
						if (IsStyleOptionSet(styleOptions, TableStyleOptions.BandedColumns))
							writer.WriteAttributeValue("bandCol", true);
					}

					writer.WriteAttributeValue("rtl", format.RightToLeft);

					if ((format != null) && (format.Fill != null))
						OpenXmlSerializer.Write(writer, format.Fill, this);

					TableStyle style = format.Style;
					if (style != null)
					{
						// A style already registered in the presentation's table style list is
						// referenced by GUID. Any other style is written inline as a tableStyle
						// element, so it still goes out with the table.
						if (this.Owner.Presentation.TableStyles.Contains(style))
						{
							// The "B" format writes the GUID as 32 hex digits in hyphenated
							// groups, enclosed in braces.
							writer.WriteElementValue(OpenXmlNamespaceType.Drawing, "tableStyleId", style.Guid.ToString("B"));
						}
						else
						{
							TableStyleSerializer.Write(writer, style, this, "tableStyle", null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes one gridCol for each column, in collection order; the w attribute is the column
		/// width in the serializer's length format. Cells with gridSpan count against these
		/// columns.
		/// </summary>
		static void WriteGridColumns(OpenXmlElementWriter writer, TableColumnCollection columns)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tblGrid"))
			{
				foreach (TableColumn column in columns)
					WriteGridColumn(writer, column);
			}
		}

		static void WriteGridColumn(OpenXmlElementWriter writer, TableColumn column)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "gridCol"))
			{
				writer.WriteAttributeValue("w", OpenXmlSerializer.ToString(column.Width));
			}
		}

		/// <summary>
		/// Each tuple from the layout gives the cell, row span, column span, horizontal-merge flag
		/// and vertical-merge flag, in that order, matching WriteTableCell's parameters.
		/// </summary>
		void WriteTableRow(OpenXmlElementWriter writer, TableRow row, int rowIndex, TableLayout layout)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tr"))
			{
				writer.WriteAttributeValue("h", OpenXmlSerializer.ToString(row.Height));

				foreach (Tuple<TableCell, int, int, bool, bool> item in layout.GetRowCells(rowIndex))
					this.WriteTableCell(writer, item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
			}
		}

		/// <summary>
		/// Span attributes appear only when a span is greater than 1. A position covered by a merge
		/// gets only hMerge or vMerge, with no text body or properties. For example, (cell, 2, 3,
		/// false, false) writes gridSpan="3" rowSpan="2" plus content, and (cell, 1, 1, true,
		/// false) writes only hMerge="true".
		/// </summary>
		void WriteTableCell(OpenXmlElementWriter writer, TableCell cell,
			int rowSpan, int columnSpan, bool isMerged, bool isEmpty)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tc"))
			{
				if (columnSpan > 1)
					writer.WriteAttributeValue("gridSpan", columnSpan);
				if (rowSpan > 1)
					writer.WriteAttributeValue("rowSpan", rowSpan);
				if (isMerged)
					writer.WriteAttributeValue("hMerge", isMerged);
				if (isEmpty)
					writer.WriteAttributeValue("vMerge", isEmpty);

				// Both covered kinds skip content; only the origin cell of a merged area holds
				// text and formatting, and the text body comes before tcPr.
				if (!isMerged && !isEmpty)
				{
					this.WriteTextBody(writer, "txBody", OpenXmlNamespaceType.Drawing, (IContent) cell,
						() => cell.ContentAlignment);
					this.WriteCellProperties(writer, cell);
				}
			}
		}

		/// <summary>
		/// Cell properties: the four margins and the text placement from the cell's text box format
		/// as attributes, then border lines in the order left, right, top, bottom, diagonal down,
		/// diagonal up, then preserved cell3D, then the fill.
		/// </summary>
		void WriteCellProperties(OpenXmlElementWriter writer, TableCell cell)
		{
			TableCellFormatData format = cell.Format.Data;
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tcPr"))
			{
				// These placement values are written here and not in the text body's bodyPr,
				// because WriteTextBody turns placement off for table cells.
				TextBoxFormatData data = ((IContent) cell).BoxFormat.Field;
				if (data != null)
				{
					// A margin is written only when set, so unset margins keep the consumer's
					// default.
					if (data.InsetLeft != null)
						writer.WriteAttributeValue("marL", OpenXmlSerializer.ToString(data.InsetLeft.Value));
					if (data.InsetRight != null)
						writer.WriteAttributeValue("marR", OpenXmlSerializer.ToString(data.InsetRight.Value));
					if (data.InsetTop != null)
						writer.WriteAttributeValue("marT", OpenXmlSerializer.ToString(data.InsetTop.Value));
					if (data.InsetBottom != null)
						writer.WriteAttributeValue("marB", OpenXmlSerializer.ToString(data.InsetBottom.Value));

					writer.WriteAttributeValue("vert", data.VerticalText);
					writer.WriteAttributeValue("anchor", data.Anchor);
					writer.WriteAttributeValue("anchorCtr", data.AnchorCenter);
					writer.WriteAttributeValue("horzOverflow", data.HorizontalOverflow);
				}

				if (format != null)
				{
					// Preserved cell3D is read from the cell itself, but it is only written when
					// the cell also has format data.
					PreservedElements preserved = (cell.PreservedData as PreservedElements);

					if (format.LeftBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnL", format.LeftBorderLine);
					if (format.RightBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnR", format.RightBorderLine);
					if (format.TopBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnT", format.TopBorderLine);
					if (format.BottomBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnB", format.BottomBorderLine);
					if (format.DiagonalDownBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnTlToBr", format.DiagonalDownBorderLine);
					if (format.DiagonalUpBorderLine != null)
						OpenXmlSerializer.Write(writer, "lnBlToTr", format.DiagonalUpBorderLine);

					if (preserved != null)
						WritePreserved(writer, preserved, "cell3D");

					if (format.Fill != null)
						OpenXmlSerializer.Write(writer, format.Fill, this);
				}
			}
		}

		/// <summary>
		/// A connector has no text body; it writes only the non-visual block, the geometry and its
		/// style reference.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, Connector connector)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cxnSp"))
			{
				this.WriteNonVisualProperties(writer, connector);
				OpenXmlSerializer.Write(writer, (GeometryShape) connector, this);
				WriteShapeStyle(writer, connector.Style);
			}
		}

		/// <summary>
		/// A picture writes its image fill (blipFill) between the non-visual block and the shape
		/// properties, then its style reference.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, Picture picture)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "pic"))
			{
				this.WriteNonVisualProperties(writer, picture);
				OpenXmlSerializer.Write(writer, OpenXmlNamespaceType.Presentation, picture.FillData, this);
				OpenXmlSerializer.Write(writer, (GeometryShape) picture, this);
				WriteShapeStyle(writer, picture.Style);
			}
		}

		/// <summary>
		/// An unknown drawing is written back from the XML kept on load; without that XML it
		/// produces nothing.
		/// </summary>
		void WriteContent(OpenXmlElementWriter writer, UnknownDrawing unknownDrawing)
		{
			PreservedElement element = unknownDrawing.Data as PreservedElement;
			if (element != null)
				WritePreserved(writer, element);
		}

		/// <summary>
		/// Only a frame whose content is a PreservedRelationship is written; the part it points to
		/// is named by the r:id of the relationship GetRelationship returns. Any other content
		/// writes nothing.
		/// </summary>
		void WriteContentPart(OpenXmlElementWriter writer, GraphicFrame graphicFrame)
		{
			PreservedRelationship relationship = graphicFrame.Content as PreservedRelationship;
			if (relationship != null)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "contentPart"))
				{
					// LookupPrefix returns null when no prefix is in scope for the namespace, so
					// p14 is declared only on the first content part that needs it.
					if (writer.LookupPrefix(OpenXmlNamespaceType.Schema2010) == null)
						writer.WriteNamespaceDeclaration("p14", OpenXmlNamespaceType.Schema2010);

					writer.WriteAttributeValue("bwMode", OpenXmlNamespaceType.Schema2010, graphicFrame.BlackWhiteMode);
					writer.WriteAttributeValue("id", OpenXmlNamespaceType.Relationships, GetRelationship(relationship).Id);
					this.WriteContentPartNonVisualProperties(writer, graphicFrame);
					OpenXmlSerializer.Write(writer, OpenXmlNamespaceType.Schema2010, graphicFrame.Transform);
				}
			}
		}

		/// <summary>
		/// Every non-visual writer below has the same three steps: cNvPr (id, name, alt text,
		/// hyperlinks), a type-specific locks element, then nvPr (placeholder, media, custom data).
		/// </summary>
		void WriteNonVisualProperties(OpenXmlElementWriter writer, GroupShape modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "nvGrpSpPr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, null);
				WriteGroupShapeDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, null);
			}
		}

		void WriteNonVisualProperties(OpenXmlElementWriter writer, Shape modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "nvSpPr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, null);
				WriteShapeDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, null);
			}
		}

		void WriteNonVisualProperties(OpenXmlElementWriter writer, GraphicFrame modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "nvGraphicFramePr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, null);
				WriteGraphicFrameDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, null);
			}
		}

		void WriteNonVisualProperties(OpenXmlElementWriter writer, Connector modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "nvCxnSpPr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, null);
				WriteConnectorDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, null);
			}
		}

		void WriteNonVisualProperties(OpenXmlElementWriter writer, Picture modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "nvPicPr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, null);
				WritePictureDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, null);
			}
		}

		/// <summary>
		/// The content-part variant writes cNvPr and nvPr in the Schema2010 namespace; every other
		/// drawing kind uses the Presentation namespace.
		/// </summary>
		void WriteContentPartNonVisualProperties(OpenXmlElementWriter writer, GraphicFrame modelObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "nvContentPartPr"))
			{
				this.WriteDrawingNamedProperties(writer, modelObject, OpenXmlNamespaceType.Schema2010);
				WriteContentPartDrawingLocks(writer, modelObject);
				this.WriteDrawingNonVisualData(writer, modelObject, OpenXmlNamespaceType.Schema2010);
			}
		}

		/// <summary>
		/// A null namespaceUri means the Presentation namespace. Description and title are written
		/// only when non-empty, and hidden only when true, so defaults leave the element small.
		/// </summary>
		void WriteDrawingNamedProperties(OpenXmlElementWriter writer, VisualDrawing modelObject, string namespaceUri)
		{
			using (writer.WriteElement(namespaceUri ?? OpenXmlNamespaceType.Presentation, "cNvPr"))
			{
				writer.WriteAttributeValue("id", modelObject.ShapeId.Value);
				writer.WriteAttributeValue("name", modelObject.Name);

				DrawingAlternativeText alternativeText = modelObject.AlternativeText;
				if (!String.IsNullOrEmpty(alternativeText.Description))
					writer.WriteAttributeValue("descr", alternativeText.Description);
				if (modelObject.Hidden)
					writer.WriteAttributeValue("hidden", true);
				if (!String.IsNullOrEmpty(alternativeText.Title))
					writer.WriteAttributeValue("title", alternativeText.Title);

				// A drawing with no DrawingData turns into a null action here, and WriteHyperlink
				// then writes nothing.
				this.WriteHyperlink(writer, modelObject.DrawingData?.ClickAction, "hlinkClick");
				this.WriteHyperlink(writer, modelObject.DrawingData?.HoverAction, "hlinkHover");
			}
		}

		void WriteHyperlink(OpenXmlElementWriter writer, ActionData actionData, string tagName)
		{
			if (actionData == null)
				return;

			Relationship relation = null;
			string action = null;

			switch (actionData.ActionType)
			{
				case ActionType.None:
					action = "ppaction://hlinkshowjump?jump=none";
					break;
				case ActionType.HyperlinkToNextSlide:
					action = "ppaction://hlinkshowjump?jump=nextslide";
					break;
				case ActionType.HyperlinkToPreviousSlide:
					action = "ppaction://hlinkshowjump?jump=previousslide";
					break;
				case ActionType.HyperlinkToFirstSlide:
					action = "ppaction://hlinkshowjump?jump=firstslide";
					break;
				case ActionType.HyperlinkToLastSlide:
					action = "ppaction://hlinkshowjump?jump=lastslide";
					break;
				case ActionType.HyperlinkToLastSlideViewed:
					action = "ppaction://hlinkshowjump?jump=lastslideview";
					break;
				case ActionType.HyperlinkToEndShow:
					action = "ppaction://hlinkshowjump?jump=endshow";
					break;
				case ActionType.HyperlinkToSlide:
					action = "ppaction://hlinksldjump";

					OpenXmlPartDimensions dimensions = null;
					// The target is cast to Slide, so any other target type throws. A slide with
					// no written part dimensions leaves both action and relationship null, but the
					// hyperlink element is still written.
					if (this.Owner.SlideDimensions.TryGetValue((Slide) actionData.Target, out dimensions))
					{
						relation = this.Part.Relationships.Create(OpenXmlRelationshipType.Slide.Value, dimensions);
					}
					else
					{
						action = null;
					}
					break;
				case ActionType.HyperlinkToFile:
					action = "ppaction://hlinkfile";
					relation = this.Part.Relationships.Create(
						OfficeRelationshipType.Hyperlink.Value, UriHelper.FileSchemeConvert((String) actionData.Target));
					break;
				case ActionType.RunProgram:
					action = "ppaction://program";
					relation = this.Part.Relationships.Create(
						OfficeRelationshipType.Hyperlink.Value, UriHelper.FileSchemeConvert((String) actionData.Target));
					break;
				case ActionType.PlayMedia:
					action = "ppaction://media";
					break;
				case ActionType.HyperlinkToWebPage:
					relation = this.Part.Relationships.Create(
						OfficeRelationshipType.Hyperlink.Value, UriHelper.HttpSchemeConvert((String) actionData.Target));
					break;
				case ActionType.HyperlinkToCustomShow:
					// Custom shows are identified by their position in the presentation's list, so
					// the id depends on list order; a show not in the list leaves the action null.
					int slideShowIndex = this.SlideObject.Presentation.SlideShow.CustomShows.IndexOf((CustomSlideShow) actionData.Target);
					if (slideShowIndex >= 0)
					{
						action = "ppaction://customshow?id=" + slideShowIndex;
						if (actionData.Return != null)
							action += ";return=" + (actionData.Return.Value ? "true" : "false");
					}
					else
					{
						action = null;
					}
					break;
				case ActionType.HyperlinkToOtherPresentation:
					action = "ppaction://hlinkpres";
					// Tracks whether the query string has begun, so rel is joined with '&' after
					// slidenum or starts with '?' when slidenum is missing.
					bool startUsed = false;

					if (actionData.SlideIndex != null)
					{
						action += "?slidenum=" + actionData.SlideIndex.Value;
						startUsed = true;
					}
					if (actionData.SlideTitle != null)
						action += (startUsed ? '&' : '?') + "rel=" + actionData.SlideTitle;

					relation = this.Part.Relationships.Create(
						OfficeRelationshipType.Hyperlink.Value, UriHelper.FileSchemeConvert((String) actionData.Target));
					break;
				case ActionType.RunMacro:
					// Macro and OLE verb names are appended to the action without a relationship.
					action = "ppaction://macro?name=" + (String) actionData.Target;
					break;
				case ActionType.ObjectAction:
					action = "ppaction://ole?verb=" + (String) actionData.Target;
					break;
			}

			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, tagName))
			{
				// The r:id attribute is always written; when no relationship was created it is the
				// empty string.
				writer.WriteAttributeValue("id", OpenXmlNamespaceType.Relationships, relation?.Id ?? String.Empty);
				writer.WriteAttributeValue("invalidUrl", actionData.InvalidUrl);
				writer.WriteAttributeValue("action", action);
				writer.WriteAttributeValue("tgtFrame", actionData.TargetFrame);
				writer.WriteAttributeValue("tooltip", actionData.Tooltip);
				writer.WriteAttributeValue("history", actionData.AddToPageHistory);
				writer.WriteAttributeValue("highlightClick", actionData.HighlightClick);
				writer.WriteAttributeValue("endSnd", actionData.EndSounds);

				if (actionData.SoundContent != null)
				{
					// The sound is embedded as an snd child through the same audio writer the nvPr
					// media path uses, which creates an audio relationship to the content part.
					this.WriteAudioContent(writer, actionData.Sound, "snd", null);
				}
			}
		}

		/// <summary>
		/// Each locks wrapper below writes the type-specific element that holds its locks child,
		/// which is left out when no lock is set. Some wrappers add their own attributes first.
		/// </summary>
		static void WriteGroupShapeDrawingLocks(OpenXmlElementWriter writer, GroupShape groupShape)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cNvGrpSpPr"))
			{
				WriteDrawingLocks(writer, groupShape.Locks, "grpSpLocks", null);
			}
		}

		static void WriteShapeDrawingLocks(OpenXmlElementWriter writer, Shape shape)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cNvSpPr"))
			{
				// txBox is written only for text boxes and must come before the locks child, since
				// it is an attribute of cNvSpPr.
				if (shape.IsTextBox)
					writer.WriteAttributeValue("txBox", true);

				WriteDrawingLocks(writer, shape.Locks, "spLocks", null);
			}
		}

		static void WriteGraphicFrameDrawingLocks(OpenXmlElementWriter writer, GraphicFrame graphicFrame)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cNvGraphicFramePr"))
			{
				WriteDrawingLocks(writer, graphicFrame.Locks, "graphicFrameLocks", null);
			}
		}

		static void WriteConnectorDrawingLocks(OpenXmlElementWriter writer, Connector connector)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cNvCxnSpPr"))
			{
				WriteDrawingLocks(writer, connector.Locks, "cxnSpLocks", null);
				// Start and end connections come after the locks child; an end with no drawing
				// attached writes nothing.
				WriteDrawingConnection(writer, connector.BeginConnection, "stCxn");
				WriteDrawingConnection(writer, connector.EndConnection, "endCxn");
			}
		}

		/// <summary>
		/// Refers to the connected drawing by its shape id and the connection site index, written
		/// as an unsigned number.
		/// </summary>
		static void WriteDrawingConnection(OpenXmlElementWriter writer, Connection connection, string tagName)
		{
			VisualDrawing shape = connection.Drawing;
			if (shape == null)
				return;

			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, tagName))
			{
				writer.WriteAttributeValue("id", shape.ShapeId);
				writer.WriteAttributeValue("idx", (uint) connection.SiteIndex);
			}
		}

		static void WritePictureDrawingLocks(OpenXmlElementWriter writer, Picture picture)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "cNvPicPr"))
			{
				// The attribute is written only when relative resize is off.
				if (!picture.PreferRelativeResize)
					writer.WriteAttributeValue("preferRelativeResize", false);

				WriteDrawingLocks(writer, picture.Locks, "picLocks", null);
			}
		}

		/// <summary>
		/// Declares a14 under the same conditions that later write an a14 attribute or a cpLocks
		/// element: comments disabled, or a nonzero lock mask. The prefix is declared only when it
		/// will be used and is not already in scope.
		/// </summary>
		static void WriteContentPartDrawingLocks(OpenXmlElementWriter writer, GraphicFrame graphicFrame)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "cNvContentPartPr"))
			{
				if (graphicFrame.IsCommentDisabled || graphicFrame.Locks != 0)
				{
					if (writer.LookupPrefix(OpenXmlNamespaceType.Drawing2010) == null)
						writer.WriteNamespaceDeclaration("a14", OpenXmlNamespaceType.Drawing2010);
				}

				if (graphicFrame.IsCommentDisabled)
					writer.WriteAttributeValue("isComment", OpenXmlNamespaceType.Drawing2010, false);

				WriteDrawingLocks(writer, graphicFrame.Locks, "cpLocks", OpenXmlNamespaceType.Drawing2010);
			}
		}

		/// <summary>
		/// A zero mask writes no element. Otherwise each set flag found in locksAttributes becomes
		/// an attribute with the value true; for example, a mask with two known flags gives one
		/// element with two attributes.
		/// </summary>
		static void WriteDrawingLocks(OpenXmlElementWriter writer, DrawingLocks locks, string tagName, string namespaceUri)
		{
			if (locks == 0)
				return;

			using (writer.WriteElement(namespaceUri ?? OpenXmlNamespaceType.Drawing, tagName))
			{
				foreach (KeyValuePair<DrawingLocks, string> item in locksAttributes)
				{
					if ((locks & item.Key) != 0)
						writer.WriteAttributeValue(item.Value, true);
				}
			}
		}

		/// <summary>
		/// nvPr order: isPhoto and userDrawn (each only when true), the placeholder, the media
		/// reference by kind, custom data, then the extension list with the Office 2010 media
		/// element.
		/// </summary>
		void WriteDrawingNonVisualData(OpenXmlElementWriter writer, VisualDrawing modelObject, string namespaceUri)
		{
			using (writer.WriteElement(namespaceUri ?? OpenXmlNamespaceType.Presentation, "nvPr"))
			{
				writer.WriteAttributeValue("isPhoto", modelObject.IsPhoto ? true : (bool?) null);
				writer.WriteAttributeValue("userDrawn", modelObject.UserDrawn ? true : (bool?) null);
				WritePlaceholder(writer, modelObject.DrawingData?.Placeholder);

				MediaObject media = modelObject.DrawingData?.Media;
				if (media != null)
				{
					// Both casts are made up front; each is only used in the switch cases whose
					// media kind matches its type.
					AudioContent audioContent = media as AudioContent;
					VideoContent videoContent = media as VideoContent;

					// A media kind not listed here writes no reference element, but
					// WriteDrawingMedia still writes its extension entry.
					switch (media.Kind)
					{
						case MediaKind.AudioCD:
							WriteAudioCD(writer, (AudioCD) media);
							break;
						case MediaKind.WaveAudioFile:
							this.WriteAudioContent(writer, audioContent, null, null);
							break;
						case MediaKind.AudioFile:
							this.WriteAudioFile(writer, audioContent);
							break;
						case MediaKind.VideoFile:
							this.WriteVideoFile(writer, videoContent);
							break;
						case MediaKind.QuickTimeFile:
							this.WriteQuickTimeFile(writer, videoContent);
							break;
					}
				}

				this.WriteCustomData(writer, modelObject.CustomData);
				this.WriteDrawingMedia(writer, modelObject);
			}
		}

		/// <summary>
		/// A null placeholder writes nothing. Type and size are left out when zero, orient is
		/// written only as "vert", and hasCustomPrompt only when true; idx is always passed.
		/// </summary>
		static void WritePlaceholder(OpenXmlElementWriter writer, DrawingPlaceholderData placeholder)
		{
			if (placeholder != null)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "ph"))
				{
					writer.WriteAttributeValue("type", placeholder.Type != 0 ? placeholder.Type : (PlaceholderType?) null);
					writer.WriteAttributeValue("orient", placeholder.Vertical ? "vert" : null);
					writer.WriteAttributeValue("sz", placeholder.Size != 0 ? placeholder.Size : (PlaceholderSize?) null);
					writer.WriteAttributeValue("idx", placeholder.Index);
					writer.WriteAttributeValue("hasCustomPrompt", placeholder.UsesCustomPrompt ? true : (bool?) null);
				}
			}
		}

		#region AudioCD

		/// <summary>
		/// A CD audio reference holds a start and an end track position, each written by
		/// WriteAudioCDTime.
		/// </summary>
		static void WriteAudioCD(OpenXmlElementWriter writer, AudioCD audioCD)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "audioCd"))
			{
				WriteAudioCDTime(writer, audioCD.Start, "st");
				WriteAudioCDTime(writer, audioCD.End, "end");
			}
		}

		/// <summary>
		/// Also used by WriteHyperlink with tag "snd". The defaults are the DrawingML namespace and
		/// wavAudioFile. The audio is always embedded: a relationship to the content part from
		/// Owner.GetContentPart. An empty name is left out.
		/// </summary>
		internal void WriteAudioContent(OpenXmlElementWriter writer, AudioContent audioContent, string tagName, string namespaceUri)
		{
			using (writer.WriteElement(namespaceUri ?? OpenXmlNamespaceType.Drawing, tagName ?? "wavAudioFile"))
			{
				writer.WriteAttributeValue("embed", OpenXmlNamespaceType.Relationships, this.Part.Relationships.Create(
					OpenXmlRelationshipType.Audio.Value, this.Owner.GetContentPart(audioContent.Content, null)).Id);
				writer.WriteAttributeValue("name", String.IsNullOrEmpty(audioContent.Name) ? (string) null : audioContent.Name);
			}
		}

		/// <summary>
		/// Unlike wave audio, the file is referenced through r:link, and CreateContentRelationship
		/// picks an external or internal target.
		/// </summary>
		void WriteAudioFile(OpenXmlElementWriter writer, AudioContent audioContent)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "audioFile"))
			{
				writer.WriteAttributeValue("link", OpenXmlNamespaceType.Relationships,
					this.CreateContentRelationship(OpenXmlRelationshipType.Audio.Value, audioContent.Content).Id);
				writer.WriteAttributeValue("contentType", audioContent.Content.ContentType);
			}
		}

		void WriteVideoFile(OpenXmlElementWriter writer, VideoContent videoContent)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "videoFile"))
			{
				writer.WriteAttributeValue("link", OpenXmlNamespaceType.Relationships,
					this.CreateContentRelationship(OpenXmlRelationshipType.Video.Value, videoContent.Content).Id);
				writer.WriteAttributeValue("contentType", videoContent.Content.ContentType);
			}
		}

		/// <summary>
		/// QuickTime references write only the link and no contentType, unlike audioFile and
		/// videoFile.
		/// </summary>
		void WriteQuickTimeFile(OpenXmlElementWriter writer, VideoContent videoContent)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "quickTimeFile"))
			{
				writer.WriteAttributeValue("link", OpenXmlNamespaceType.Relationships,
					this.CreateContentRelationship(OpenXmlRelationshipType.Video.Value, videoContent.Content).Id);
			}
		}

		Relationship CreateContentRelationship(string relationshipType, Content content)
		{
			Relationship relationship = null;
			if (content.IsExternal)
			{
				string uri = UriHelper.FileSchemeConvert(content.Link);
				if (UriHelper.IsValidUri(uri))
				{
					relationship = this.Part.Relationships.Create(relationshipType, uri);
				}
				else
				{
					relationship = this.Part.Relationships.Create(relationshipType, "file:///");
				}
			}
			else
			{
				relationship = this.Part.Relationships.Create(relationshipType, this.Owner.GetContentPart(content, null));
			}

			return relationship;
		}

		/// <summary>
		/// track is always written; time only when nonzero, so a time of 0 is left to the default.
		/// </summary>
		static void WriteAudioCDTime(OpenXmlElementWriter writer, AudioCDTime cdTime, string tagName)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, tagName))
			{
				writer.WriteAttributeValue("track", cdTime.Track);
				if (cdTime.Time != 0)
				{
					writer.WriteAttributeValue("time", cdTime.Time);
				}
			}
		}

		#endregion

		/// <summary>
		/// extLst is written only when the drawing has media; its single ext holds the p14:media
		/// element.
		/// </summary>
		void WriteDrawingMedia(OpenXmlElementWriter writer, VisualDrawing modelObject)
		{
			MediaObject media = modelObject.DrawingData?.Media;

			if (media != null)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "extLst"))
				{
					if (media != null)
						this.WriteMediaExtension(writer, media);
				}
			}
		}

		void WriteMediaExtension(OpenXmlElementWriter writer, MediaObject mediaObject)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "ext"))
			{
				writer.WriteAttributeValue("uri", OpenXmlNamespace.Uri.Presentation2010.Main);
				this.WriteMediaContent(writer, mediaObject);
			}
		}

		/// <summary>
		/// File media get r:link with the raw content.Link when external, or r:embed to the content
		/// part otherwise; unlike CreateContentRelationship, the link here is not converted. Trim,
		/// fade and bookmarks follow, each only when the media has it.
		/// </summary>
		void WriteMediaContent(OpenXmlElementWriter writer, MediaObject mediaObject)
		{
			// The element prefix is taken from the Media relationship type, so it matches what
			// that type defines, not a prefix looked up in the writer.
			using (writer.WriteElement(OpenXmlRelationshipType.Media.Prefix, OpenXmlNamespaceType.Schema2010, "media"))
			{
				if (mediaObject.IsFile)
				{
					Content content = ((MediaContent) mediaObject).Content;
					if (content != null)
					{
						if (content.IsExternal)
						{
							writer.WriteAttributeValue("link", OpenXmlNamespaceType.Relationships, this.Part.Relationships.Create(
								OpenXmlRelationshipType.Media.Value, content.Link).Id);
						}
						else
						{
							writer.WriteAttributeValue("embed", OpenXmlNamespaceType.Relationships, this.Part.Relationships.Create(
								OpenXmlRelationshipType.Media.Value, this.Owner.GetContentPart(content, null)).Id);
						}
					}
				}

				if (mediaObject.HasMediaSegment)
				{
					WriteMediaSegment(writer, mediaObject.Trim);
				}

				if (mediaObject.HasMediaAnimationSegment)
				{
					WriteMediaAnimationSegment(writer, mediaObject.Fade);
				}

				if (mediaObject.HasMediaBookmarks)
				{
					WriteMediaBookmarks(writer, mediaObject.Bookmarks);
				}
			}
		}

		/// <summary>
		/// An offset equal to default(TimeOffset) means no trim on that side and is left out;
		/// otherwise it is written as an ISO duration string.
		/// </summary>
		static void WriteMediaSegment(OpenXmlElementWriter writer, MediaSegment segment)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "trim"))
			{
				if (segment.Start != default(TimeOffset))
					writer.WriteAttributeValue("st", segment.Start.GetIsoString());
				if (segment.End != default(TimeOffset))
					writer.WriteAttributeValue("end", segment.End.GetIsoString());
			}
		}

		/// <summary>
		/// The fade reuses MediaSegment: Start is the fade-in duration and End the fade-out
		/// duration, each left out at its default.
		/// </summary>
		static void WriteMediaAnimationSegment(OpenXmlElementWriter writer, MediaSegment segment)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "fade"))
			{
				if (segment.Start != default(TimeOffset))
					writer.WriteAttributeValue("fadeInDur", segment.Start.GetIsoString());
				if (segment.End != default(TimeOffset))
					writer.WriteAttributeValue("fadeOutDur", segment.End.GetIsoString());
			}
		}

		/// <summary>
		/// Writes one bmk per bookmark in collection order, with its name and ISO time; an empty
		/// collection still writes an empty bookmarkLst.
		/// </summary>
		static void WriteMediaBookmarks(OpenXmlElementWriter writer, MediaBookmarkCollection bookmarks)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "bookmarkLst"))
			{
				foreach (MediaBookmark bookmark in bookmarks)
				{
					using (writer.WriteElement(OpenXmlNamespaceType.Schema2010, "bmk"))
					{
						writer.WriteAttributeValue("name", bookmark.Name);
						writer.WriteAttributeValue("time", bookmark.Time.GetIsoString());
					}
				}
			}
		}

		/// <summary>
		/// A null style writes nothing; otherwise the line, fill, effect and font references are
		/// written in that fixed order.
		/// </summary>
		static void WriteShapeStyle(OpenXmlElementWriter writer, ShapeStyle style)
		{
			if (style != null)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "style"))
				{
					OpenXmlSerializer.Write(writer, style.LineReference, "lnRef", null);
					OpenXmlSerializer.Write(writer, style.FillReference, "fillRef", null);
					OpenXmlSerializer.Write(writer, style.EffectReference, "effectRef", null);
					OpenXmlSerializer.Write(writer, style.FontReference);
				}
			}
		}

		/// <summary>
		/// Writes nothing when there is no box format, no preserved list style and no paragraph.
		/// Otherwise it writes bodyPr, the preserved lstStyle, and the paragraphs; when there are
		/// none it writes one empty paragraph holding only endParaRPr. For example, a shape with
		/// box format and zero paragraphs gives bodyPr followed by an empty a:p.
		/// </summary>
		void WriteTextBody(OpenXmlElementWriter writer, string tagName, string namespaceUri, IContent content, Func<object> preservedData)
		{
			TextBoxFormatData boxData = content.BoxFormat.Field;
			// The delegate is called exactly once, before the emptiness check.
			PreservedElements preserved = preservedData() as PreservedElements;

			if ((boxData == null) && (preserved == null) && ((content.Paragraphs?.Count ?? 0) == 0))
				return;

			using (writer.WriteElement(namespaceUri, tagName))
			{
				// Table cells write anchor, vertical text, insets and horizontal overflow in tcPr
				// instead, so bodyPr leaves them out for cells.
				WriteTextBodyProperties(writer, boxData, !(content is TableCell));

				if (preserved != null)
					WritePreserved(writer, preserved, "lstStyle");

				if (content.Paragraphs != null && content.Paragraphs.Count > 0)
				{
					foreach (TextParagraph paragraph in content.Paragraphs)
						this.WriteTextParagraph(writer, paragraph);
				}
				else
				{
					using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "p"))
					{
						this.WriteTextRunProperties(writer, "endParaRPr", OpenXmlNamespaceType.Drawing, null, null);
					}
				}
			}
		}

		/// <summary>
		/// bodyPr is always written, empty when there is no box data. Optional values are written
		/// only when set, then at most one autofit child.
		/// </summary>
		static void WriteTextBodyProperties(OpenXmlElementWriter writer, TextBoxFormatData boxData, bool writePlacementProperties)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "bodyPr"))
			{
				if (boxData != null)
				{
					if (writePlacementProperties)
					{
						writer.WriteAttributeValue("anchor", boxData.Anchor);
						writer.WriteAttributeValue("anchorCtr", boxData.AnchorCenter);

						writer.WriteAttributeValue("vert", boxData.VerticalText);

						if (boxData.InsetLeft != null)
							writer.WriteAttributeValue("lIns", OpenXmlSerializer.ToString(boxData.InsetLeft.Value));
						if (boxData.InsetTop != null)
							writer.WriteAttributeValue("tIns", OpenXmlSerializer.ToString(boxData.InsetTop.Value));
						if (boxData.InsetRight != null)
							writer.WriteAttributeValue("rIns", OpenXmlSerializer.ToString(boxData.InsetRight.Value));
						if (boxData.InsetBottom != null)
							writer.WriteAttributeValue("bIns", OpenXmlSerializer.ToString(boxData.InsetBottom.Value));
					}

					// True gives "square", false gives "none", and null leaves the attribute out.
					if (boxData.Wrap != null)
						writer.WriteAttributeValue("wrap", boxData.Wrap.Value ? "square" : "none");

					writer.WriteAttributeValue("numCol", boxData.ColumnNumber);
					if (boxData.ColumnSpacing != null)
						writer.WriteAttributeValue("spcCol", OpenXmlSerializer.ToString(boxData.ColumnSpacing.Value));
					writer.WriteAttributeValue("rot", boxData.Rotation);

					writer.WriteAttributeValue("spcFirstLastPara", boxData.ParagraphSpacing);

					writer.WriteAttributeValue("vertOverflow", boxData.VerticalOverflow);
					if (writePlacementProperties)
						writer.WriteAttributeValue("horzOverflow", boxData.HorizontalOverflow);
					writer.WriteAttributeValue("rtlCol", boxData.ColumnRightToLeft);
					writer.WriteAttributeValue("fromWordArt", boxData.FromWordArt);
					writer.WriteAttributeValue("forceAA", boxData.ForceAntiAlias);
					writer.WriteAttributeValue("upright", boxData.Upright);
					writer.WriteAttributeValue("compatLnSpc", boxData.CompatibleLineSpacing);

					// None gives noAutofit, ShrinkTextOnOverflow gives normAutofit with optional
					// fontScale and lnSpcReduction as percent strings, ResizeShapeToFitText gives
					// spAutofit, and a null AutoFit writes no child.
					TextAutoFit? autoFit = boxData.AutoFit;
					if (autoFit != null)
					{
						switch (autoFit.Value)
						{
							case TextAutoFit.None:
								{
									using (writer.WriteElement(OpenXmlNamespaceType.Drawing,
										"noAutofit"))
									{
									}
								}
								break;
							case TextAutoFit.ShrinkTextOnOverflow:
								{
									using (writer.WriteElement(OpenXmlNamespaceType.Drawing,
										"normAutofit"))
									{
										if (boxData.NormalAutoFitFontScale != null)
											writer.WriteAttributeValue("fontScale",
												OpenXmlSerializer.ToPercentString(boxData.NormalAutoFitFontScale.Value));
										if (boxData.NormalAutoFitLineSpaceReduction != null)
											writer.WriteAttributeValue("lnSpcReduction",
												OpenXmlSerializer.ToPercentString(boxData.NormalAutoFitLineSpaceReduction.Value));
									}
								}
								break;
							case TextAutoFit.ResizeShapeToFitText:
								{
									using (writer.WriteElement(OpenXmlNamespaceType.Drawing,
										"spAutofit"))
									{
									}
								}
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// pPr is always written first, even when empty. Text elements follow in order, and any
		/// element type other than run, field or line break is skipped. endParaRPr closes the
		/// paragraph with the last run's formatting.
		/// </summary>
		void WriteTextParagraph(OpenXmlElementWriter writer, TextParagraph paragraph)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "p"))
			{
				this.WriteTextParagraphProperties(writer, paragraph.Format.Data);
				foreach (TextElement content in paragraph.Elements)
				{
					switch (content.ElementType)
					{
						case TextElementType.Run:
							this.WriteTextRun(writer, (TextRun) content);
							break;
						case TextElementType.Field:
							this.WriteTextField(writer, (TextField) content);
							break;
						case TextElementType.LineBreak:
							this.WriteTextLineBreak(writer, (TextLineBreak) content);
							break;
					}
				}

				this.WriteTextRunProperties(writer, "endParaRPr", OpenXmlNamespaceType.Drawing, paragraph.LastRunData, null);
			}
		}

		/// <summary>
		/// Attributes come first, then children in the order spacing, bullet color, bullet size,
		/// bullet font, bullet type, tab list, default run properties. In each bullet group, a set
		/// follow-text flag wins over an explicit value.
		/// </summary>
		void WriteTextParagraphProperties(OpenXmlElementWriter writer, TextParagraphFormatData paragraphData)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "pPr"))
			{
				if (paragraphData != null)
				{
					writer.WriteAttributeValue("algn", paragraphData.Alignment);

					if (paragraphData.LeftMargin != null)
						writer.WriteAttributeValue("marL", OpenXmlSerializer.ToString(paragraphData.LeftMargin.Value));
					if (paragraphData.RightMargin != null)
						writer.WriteAttributeValue("marR", OpenXmlSerializer.ToString(paragraphData.RightMargin.Value));
					if (paragraphData.Indent != null)
						writer.WriteAttributeValue("indent", OpenXmlSerializer.ToString(paragraphData.Indent.Value));
					if (paragraphData.DefaultTabSize != null)
						writer.WriteAttributeValue("defTabSz", OpenXmlSerializer.ToString(paragraphData.DefaultTabSize.Value));
					writer.WriteAttributeValue("lvl", paragraphData.Level);

					if (paragraphData.LineSpacing != null)
						WriteTextSpacing(writer, "lnSpc", OpenXmlNamespaceType.Drawing, paragraphData.LineSpacing.Value);
					if (paragraphData.SpaceBefore != null)
						WriteTextSpacing(writer, "spcBef", OpenXmlNamespaceType.Drawing, paragraphData.SpaceBefore.Value);
					if (paragraphData.SpaceAfter != null)
						WriteTextSpacing(writer, "spcAft", OpenXmlNamespaceType.Drawing, paragraphData.SpaceAfter.Value);

					if ((paragraphData.BulletColorFollowText != null) && paragraphData.BulletColorFollowText.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buClrTx")) { }
					else if (paragraphData.BulletColor != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buClr"))
						{
							OpenXmlSerializer.Write(writer, paragraphData.BulletColor);
						}

					if ((paragraphData.BulletSizeFollowText != null) && paragraphData.BulletSizeFollowText.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buSzTx")) { }
					else if (paragraphData.BulletSizePoint != null)
					{
						// A true BulletSizePoint means an absolute size in points, and false means
						// a percent of the text size; a null BulletSizePoint writes neither.
						if (paragraphData.BulletSizePoint.Value)
						{
							// A zero base length is passed; a null result means no absolute size,
							// and no buSzPts is written. For example, a 12 pt result gives
							// val="1200".
							Length? size = paragraphData.GetBulletAbsoluteSize((Length) 0d);
							if (size != null)
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buSzPts"))
								{
									writer.WriteAttributeValue("val", ToHundredthsPoints(size.Value));
								}
						}
						else
						{
							if (paragraphData.BulletRelativeSize != null)
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buSzPct"))
								{
									writer.WriteAttributeValue("val", OpenXmlSerializer.ToPercentString(paragraphData.BulletRelativeSize.Value));
								}
						}
					}

					if ((paragraphData.BulletFontFollowText != null) && paragraphData.BulletFontFollowText.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buFontTx")) { }
					else if (paragraphData.BulletFont != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buFont"))
						{
							WriteFontData(writer, paragraphData.BulletFont.Value);
						}

					// Each list type maps to exactly one bullet element; a type not listed here
					// writes none.
					if (paragraphData.BulletType != null)
					{
						switch (paragraphData.BulletType.Value)
						{
							case ListType.None:
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buNone")) { }
								break;
							case ListType.Bullet:
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buChar"))
								{
									writer.WriteAttributeValue("char", paragraphData.BulletCharacter);
								}
								break;
							case ListType.Picture:
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buBlip"))
								{
									OpenXmlSerializer.Write(writer, paragraphData.BulletPicture, this);
								}
								break;
							case ListType.Number:
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "buAutoNum"))
								{
									writer.WriteAttributeValue("startAt", paragraphData.BulletNumberStartAt);
									writer.WriteAttributeValue("type", paragraphData.BulletNumberType);
								}
								break;
						}
					}

					// A non-null tab list writes tabLst even when it has no stops.
					if (paragraphData.TabList != null)
					{
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tabLst"))
						{
							foreach (TabStop stop in paragraphData.TabList)
								using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "tab"))
								{
									writer.WriteAttributeValue("pos", OpenXmlSerializer.ToString(stop.Position));
									writer.WriteAttributeValue("algn", stop.Alignment);
								}
						}
					}

					this.WriteTextRunProperties(writer, "defRPr", OpenXmlNamespaceType.Drawing, paragraphData.DefaultTextRun, null);
				}
			}
		}

		/// <summary>
		/// Percent spacing is written as spcPct with a percent string; anything else as spcPts in
		/// hundredths of a point, so 6 pt gives val="600".
		/// </summary>
		static void WriteTextSpacing(OpenXmlElementWriter writer, string tagName, string namespaceUri, TextSpacing spacing)
		{
			using (writer.WriteElement(namespaceUri, tagName))
			{
				if (spacing.IsPercent)
					using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "spcPct"))
					{
						writer.WriteAttributeValue("val", OpenXmlSerializer.ToPercentString(spacing.Percent));
					}
				else
					using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "spcPts"))
					{
						writer.WriteAttributeValue("val", ToHundredthsPoints(spacing.Value));
					}
			}
		}

		/// <summary>
		/// Run properties come before the text element, and the text is written as element content.
		/// </summary>
		void WriteTextRun(OpenXmlElementWriter writer, TextRun content)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "r"))
			{
				this.WriteTextRunProperties(writer, "rPr", OpenXmlNamespaceType.Drawing, content.Format.Data, content.PreservedData as PreservedElements);
				using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "t"))
				{
					writer.WriteString(content.Text);
				}
			}
		}

		/// <summary>
		/// Field children go in the order run properties, paragraph properties, text, after the id
		/// and type attributes.
		/// </summary>
		void WriteTextField(OpenXmlElementWriter writer, TextField content)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "fld"))
			{
				writer.WriteAttributeValue("id", content.FieldGuid);
				writer.WriteAttributeValue("type", content.FieldType);

				this.WriteTextRunProperties(writer, "rPr", OpenXmlNamespaceType.Drawing, content.Format.Data, content.PreservedData as PreservedElements);
				this.WriteTextParagraphProperties(writer, content.ParagraphData);
				writer.WriteElementValue(OpenXmlNamespaceType.Drawing, "t", content.Text);
			}
		}

		void WriteTextLineBreak(OpenXmlElementWriter writer, TextLineBreak content)
		{
			using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "br"))
			{
				this.WriteTextRunProperties(writer, "rPr", OpenXmlNamespaceType.Drawing, content.Format.Data, content.PreservedData as PreservedElements);
			}
		}

		/// <summary>
		/// Child order mixes model and preserved data: outline and fill, preserved effect list and
		/// effect graph, highlight, underline stroke and fill, the four fonts, click and mouse-over
		/// hyperlinks, rtl, and preserved extLst last. With both arguments null the element is
		/// written empty.
		/// </summary>
		void WriteTextRunProperties(OpenXmlElementWriter writer, string tagName, string namespaceUri, TextCharacterFormatData runData, PreservedElements preserved)
		{
			using (writer.WriteElement(namespaceUri, tagName))
			{
				if (runData != null)
				{
					writer.WriteAttributeValue("b", runData.Bold);
					writer.WriteAttributeValue("i", runData.Italic);

					// Sizes are in hundredths of a point, so an 18 pt run gives sz="1800".
					if (runData.Size != null)
						writer.WriteAttributeValue("sz", ToHundredthsPoints(runData.Size.Value));

					writer.WriteAttributeValue("u", runData.Underline);
					writer.WriteAttributeValue("strike", runData.Strikethrough);
					if (runData.Baseline != null)
						writer.WriteAttributeValue("baseline", OpenXmlSerializer.ToPercentString(runData.Baseline.Value));
					writer.WriteAttributeValue("cap", runData.Capitalization);
					writer.WriteAttributeValue("normalizeH", runData.NormalizeHeights);
					if (runData.Spacing != null)
						writer.WriteAttributeValue("spc", ToHundredthsPoints(runData.Spacing.Value));
					if (runData.Kerning != null)
						writer.WriteAttributeValue("kern", ToHundredthsPoints(runData.Kerning.Value));

					writer.WriteAttributeValue("altLang", runData.AlternativeLanguage);
					writer.WriteAttributeValue("bmk", runData.BookmarkLinkTarget);

					writer.WriteAttributeValue("dirty", runData.Dirty);
					writer.WriteAttributeValue("err", runData.SpellingError);
					writer.WriteAttributeValue("kumimoji", runData.Kumimoji);
					writer.WriteAttributeValue("lang", runData.Language);
					writer.WriteAttributeValue("noProof", runData.NoProofing);
					writer.WriteAttributeValue("smtClean", runData.SmartTagClean);
					writer.WriteAttributeValue("smtId", runData.SmartTagId);

					if (runData.Outline != null)
						OpenXmlSerializer.Write(writer, "ln", runData.Outline);

					if (runData.Fill != null)
						OpenXmlSerializer.Write(writer, runData.Fill, this);
				}

				if (preserved != null)
				{
					WritePreserved(writer, preserved, "effectLst");
					WritePreserved(writer, preserved, "effectDag");
				}

				if (runData != null)
				{
					if (runData.Highlight != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "highlight"))
						{
							OpenXmlSerializer.Write(writer, runData.Highlight);
						}
					// In each underline group, follow-text wins; the explicit stroke or fill is
					// written only when follow-text is not true.
					if ((runData.UnderlineStrokeFollowText != null) && runData.UnderlineStrokeFollowText.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "uLnTx")) { }
					else if (runData.UnderlineStroke != null)
						OpenXmlSerializer.Write(writer, "uLn", runData.UnderlineStroke);
					if ((runData.UnderlineFillFollowText != null) && runData.UnderlineFillFollowText.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "uFillTx")) { }
					else if (runData.UnderlineFill != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "uFill"))
						{
							OpenXmlSerializer.Write(writer, runData.UnderlineFill, this);
						}
					if (runData.LatinFont != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "latin"))
						{
							WriteFontData(writer, runData.LatinFont.Value);
						}
					if (runData.EastAsianFont != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "ea"))
						{
							WriteFontData(writer, runData.EastAsianFont.Value);
						}
					if (runData.ComplexScriptFont != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "cs"))
						{
							WriteFontData(writer, runData.ComplexScriptFont.Value);
						}
					if (runData.SymbolFont != null)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "sym"))
						{
							WriteFontData(writer, runData.SymbolFont.Value);
						}

					this.WriteHyperlink(writer, runData.ClickHyperlink, "hlinkClick");
					this.WriteHyperlink(writer, runData.MouseOverHyperlink, "hlinkMouseOver");

					// rtl is an empty marker element, written only when RightToLeft is true.
					if ((runData.RightToLeft != null) && runData.RightToLeft.Value)
						using (writer.WriteElement(OpenXmlNamespaceType.Drawing, "rtl")) { }
				}

				if (preserved != null)
					WritePreserved(writer, preserved, "extLst");
			}
		}

		/// <summary>
		/// Writes hf only when header/footer data exists, and each flag only when it is false. For
		/// example, Visible false with the others true gives hf with hdr="false" only.
		/// </summary>
		protected static void WriteHeaderFooterProperties(OpenXmlElementWriter writer, DataHolder<HeaderFooterInformation> property)
		{
			HeaderFooterInformation information = property.Data;
			if (information != null)
			{
				using (writer.WriteElement(OpenXmlNamespaceType.Presentation, "hf"))
				{
					if (!information.Visible)
						writer.WriteAttributeValue("hdr", information.Visible);
					if (!information.Footer)
						writer.WriteAttributeValue("ftr", information.Footer);
					if (!information.SlideNumber)
						writer.WriteAttributeValue("sldNum", information.SlideNumber);
					if (!information.DateTime)
						writer.WriteAttributeValue("dt", information.DateTime);
				}
			}
		}

		/// <summary>
		/// The caller opens the element (latin, ea, cs, sym, buFont); this adds only its
		/// attributes.
		/// </summary>
		internal static void WriteFontData(OpenXmlElementWriter writer, FontData font)
		{
			writer.WriteAttributeValue("typeface", font.LatinFont);
			writer.WriteAttributeValue("panose", font.PanoseFont);
			writer.WriteAttributeValue("pitchFamily", font.PitchFamilyFont);
			writer.WriteAttributeValue("charset", font.CharsetFont);
		}

		/// <summary>
		/// Converts to points, multiplies by 100 and casts to int, which truncates toward zero:
		/// 10.5 pt gives 1050, and 0.004 pt gives 0.
		/// </summary>
		static int ToHundredthsPoints(Length length)
		{
			return (int) (length.To(LengthUnit.Point) * 100.0);
		}

		/// <summary>
		/// True only when every bit of option is set in styleOption; for a single-flag option this
		/// is a plain bit test.
		/// </summary>
		static bool IsStyleOptionSet(TableStyleOptions styleOption, TableStyleOptions option)
		{
			return ((styleOption & option) == option);
		}

		private sealed partial class TableLayout
		{
			/// <summary>
			/// The table whose cells are being arranged. cells holds one array of tuples per row,
			/// each with the cell, row span, column span, horizontal-merge flag and vertical-merge
			/// flag.
			/// </summary>
			readonly Table table;
			Tuple<TableCell, int, int, bool, bool>[][] cells;

			public TableLayout(Table table)
			{
				this.table = table;
			}

			/// <summary>
			/// An iterator: the row is read only when the result is enumerated, and an index
			/// outside cells throws at that point.
			/// </summary>
			internal IEnumerable<Tuple<TableCell, int, int, bool, bool>> GetRowCells(int rowIndex)
			{
				foreach (Tuple<TableCell, int, int, bool, bool> cell in this.cells[rowIndex])
					yield return cell;
			}
		}
	}
}
