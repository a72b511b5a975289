using System.Collections.Generic;

namespace GemBox.Spreadsheet
{
	#region ExcelGroupShapeCollection

	/// <summary>
	/// Represents a collection of group shapes in a worksheet that can be displayed on the Excel grid.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructors

		/// <summary>
		/// When no list is given the null default goes straight to the base class, which decides
		/// what backing list the collection starts with.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet owner, IList<ExcelGroupShape> list = null) : base(owner, list) {}

		/// <summary>
		/// Copy constructor: builds this worksheet's collection from a collection owned elsewhere;
		/// the optional list of group shapes is passed to the base unchanged, so any copying or
		/// filtering of items is left to the base class.
		/// </summary>
		internal ExcelGroupShapeCollection(ExcelWorksheet owner, ExcelDrawingCollection<ExcelGroupShape> copySource, IList<ExcelGroupShape> groupShapes = null) : base(owner, copySource, groupShapes) {}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> to the collection by positioning it’s boundary box coordinates to the specified X and Y coordinates and setting it’s size to the specified width and height.
		/// </summary>
		/// <param name="left">The left-most coordinate of the group shape that specifies the position of the shape on the Excel grid.</param>
		/// <param name="top">The top-most coordinate of the group shape that specifies the position of the shape on the Excel grid.</param>
		/// <param name="width">The width of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="height">The height of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="unit">The unit of the <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <returns>The new <see cref="ExcelGroupShape"/> added to the collection.</returns>
		/// <example>
		/// The following example shows how to add and group two group shapes onto the first worksheet.
		/// <code lang="cs" source="..\..\Examples\Cs\Essentials\Drawings.cs" region="GroupingGroupShapes" />
		/// <code lang="vbnet" source="..\..\Examples\Vb\Essentials\Drawings.vb" region="GroupingGroupShapes" />
		/// </example>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each public overload creates the group shape bound to this collection's worksheet
			// before handing it to the shared base Add, so the shape never exists detached from a
			// worksheet; the base call both positions it and inserts it, and its return value is
			// passed back unchanged.
			return Add(new ExcelGroupShape(GetWorksheet()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> to the collection by positioning it’s boundary box from the specified position <see cref="Anchor"/> and setting it’s size to the specified width and height.
		/// </summary>
		/// <param name="positionFrom">The position of the group shape’s boundary box from which the shape will be added to the Excel grid.</param>
		/// <param name="width">The width of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="height">The height of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="unit">The unit of the <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <returns>The new <see cref="ExcelGroupShape"/> added to the collection.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the start anchor fixes the position here; width and height are given in the
			// stated unit and the base call derives the far corner from them. For example, an
			// anchor at D2 with width 3 and height 2 in centimeters gives a box 3 cm wide and 2 cm
			// tall starting at that anchor.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> to the collection by positioning it’s boundary box from the specified position cell and setting it’s size to the specified width and height.
		/// </summary>
		/// <param name="positionFromCell">The name of the position cell of the group shape’s boundary box from which the shape will be added to the Excel grid.</param>
		/// <param name="width">The width of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="height">The height of the group shape boundary, in the specified <paramref name="unit"/>.</param>
		/// <param name="unit">The unit of the <paramref name="width"/> and <paramref name="height"/>.</param>
		/// <returns>The new <see cref="ExcelGroupShape"/> added to the collection.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name is passed through as text; parsing it and rejecting a malformed or
			// null name is left to the base Add, so this overload adds no checks of its own.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> to the collection by positioning it’s boundary box from the specified <paramref name="positionFrom"/> and <paramref name="positionTo"/> positions.
		/// </summary>
		/// <param name="positionFrom">The position <see cref="Anchor"/> from which the group shape’s boundary box will be added to the Excel grid.</param>
		/// <param name="positionTo">The position <see cref="Anchor"/> to which the group shape’s boundary box will be added to the Excel grid.</param>
		/// <returns>The new <see cref="ExcelGroupShape"/> added to the collection.</returns>
		/// <example>
		/// The following example shows how to add and group two group shapes onto the first worksheet.
		/// <code lang="cs">
		/// <![CDATA[
		/// AnchorCell anchorFrom = new AnchorCell(worksheet.Cells["D2"]);
		/// AnchorCell anchorTo = new AnchorCell(worksheet.Cells["F5"], 0.3, 0.5, LengthUnit.Centimeter);
		/// ExcelGroupShape firstGroupShape = worksheet.GroupShapes.Add(anchorFrom, anchorTo);
		/// 
		/// anchorFrom = new AnchorCell(worksheet.Cells["D7"]);
		/// anchorTo = new AnchorCell(worksheet.Cells["F10"], 0.3, 0.5, LengthUnit.Centimeter);
		/// ExcelGroupShape secondGroupShape = worksheet.GroupShapes.Add(anchorFrom, anchorTo);
		/// 
		/// firstGroupShape.SetHorizontalPosition(0.0, LengthUnit.Centimeter);
		/// firstGroupShape.SetVerticalPosition(0.0, LengthUnit.Centimeter);
		/// firstGroupShape.HorizontalAlignment = HorizontalDrawingAlignment.Left;
		/// firstGroupShape.VerticalAlignment = VerticalDrawingAlignment.Top;
		/// 
		/// secondGroupShape.HorizontalPosition.Relativity = HorizontalPositionRelativity.ColumnMargin;
		/// secondGroupShape.VerticalPosition.Relativity = VerticalPositionRelativity.ParagraphMargin;
		/// secondGroupShape.VerticalAlignment = VerticalDrawingAlignment.Bottom;
		/// 
		/// firstGroupShape.Shapes.AddItems(
		/// 	new[]
		/// 	{
		/// 		worksheet.Shapes.Text("Hello there!"),
		/// 		worksheet.Shapes.Rectangle()
		/// 	}
		/// );
		/// 
		/// secondGroupShape.Shapes.AddItems(
		/// 	new[]
		/// 	{
		/// 		worksheet.Shapes.Star(),
		/// 		worksheet.Shapes.Oval()
		/// 	}
		/// );
		/// 
		/// firstGroupShape.Group(secondGroupShape);
		/// ]]>
		/// </code>
		/// <code lang="vbnet">
		/// <![CDATA[
		/// Dim anchorFrom = New AnchorCell(worksheet.Cells("D2"))
		/// Dim anchorTo = New AnchorCell(worksheet.Cells("F5"), 0.3, 0.5, LengthUnit.Centimeter)
		/// Dim firstGroupShape As ExcelGroupShape = worksheet.GroupShapes.Add(anchorFrom, anchorTo)
		/// 
		/// anchorFrom = New AnchorCell(worksheet.Cells("D7"))
		/// anchorTo = New AnchorCell(worksheet.Cells("F10"), 0.3, 0.5, LengthUnit.Centimeter)
		/// Dim secondGroupShape As ExcelGroupShape = worksheet.GroupShapes.Add(anchorFrom, anchorTo)
		/// 
		/// firstGroupShape.SetHorizontalPosition(0.0, LengthUnit.Centimeter)
		/// firstGroupShape.SetVerticalPosition(0.0, LengthUnit.Centimeter)
		/// firstGroupShape.HorizontalAlignment = HorizontalDrawingAlignment.Left
		/// firstGroupShape.VerticalAlignment = VerticalDrawingAlignment.Top
		/// 
		/// secondGroupShape.HorizontalPosition.Relativity = HorizontalPositionRelativity.ColumnMargin
		/// secondGroupShape.VerticalPosition.Relativity = VerticalPositionRelativity.ParagraphMargin
		/// secondGroupShape.VerticalAlignment = VerticalDrawingAlignment.Bottom
		/// 
		/// firstGroupShape.Shapes.AddItems(
		/// 	New() {
		/// 		worksheet.Shapes.Text("Hello there!"),
		/// 		worksheet.Shapes.Rectangle()
		/// 	}
		/// )
		/// 
		/// secondGroupShape.Shapes.AddItems(
		/// 	New() {
		/// 		worksheet.Shapes.Star(),
		/// 		worksheet.Shapes.Oval()
		/// 	}
		/// )
		/// 
		/// firstGroupShape.Group(secondGroupShape)
		/// ]]>
		/// </code>
		/// </example>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// Both corners come from anchors, so the size follows from the distance between them
			// rather than from a width and height. In the documented example, D2 to F5 offset by
			// 0.3 cm and 0.5 cm spans from the top-left of D2 to a point inside F5.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new <see cref="ExcelGroupShape"/> to the collection by positioning it’s boundary box from the specified <paramref name="positionFromCell"/> and <paramref name="positionToCell"/> positions.
		/// </summary>
		/// <param name="positionFromCell">The name of the position cell from which the group shape's boundary box will be added to the Excel grid.</param>
		/// <param name="positionToCell">The name of the position cell to which the group shape's boundary box will be added to the Excel grid.</param>
		/// <returns>The new <see cref="ExcelGroupShape"/> added to the collection.</returns>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Same two-corner placement as the anchor overload, but the corners are given as cell
			// names that the base Add resolves on this worksheet.
			return Add(new ExcelGroupShape(GetWorksheet()), positionFromCell, positionToCell);
		}

		#endregion
	}

	#endregion
}
