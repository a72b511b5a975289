namespace GemBox.Spreadsheet
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents a collection of <see cref="ExcelGroupShape"/> objects.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		#region Constructors

		/// <summary>
		/// When source is null the base class decides the backing list; no group shapes are created
		/// here.
		/// </summary>
		internal ExcelGroupShapeCollection(Worksheet owner, IList<ExcelGroupShape> source = null)
			: base(owner, source)
		{
		}

		/// <summary>
		/// Wraps an existing drawing collection so group shapes can be exposed through it; the
		/// optional source is passed through unchanged.
		/// </summary>
		internal ExcelGroupShapeCollection(Worksheet owner, ExcelDrawingCollection<ExcelGroupShape> collection, IList<ExcelGroupShape> source = null)
			: base(owner, collection, source)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a group shape.
		/// </summary>
		/// <param name="left">The distance of the group shape to the worksheet left (column A) edge.</param>
		/// <param name="top">The distance of the group shape to the worksheet top (row 1) edge.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The <paramref name="left"/>, <paramref name="top"/>, <paramref name="width"/> and <paramref name="height"/> unit of measurement.</param>
		/// <returns>
		/// The new <see cref="ExcelGroupShape"/> object.
		/// </returns>
		/// <remarks>
		/// Use group shape <see cref="ExcelGroupShape.Offset"/>, <see cref="ExcelGroupShape.Anchoring"/> and <see cref="ExcelGroupShape.Rotation"/> properties to change the group shape position and size after it is added to the worksheet drawing collection.
		/// </remarks>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// The new group is built with this collection's drawing parent before being added, so
			// it is already tied to the same parent as the collection when the base Add places it;
			// creating it with another parent would make a shape that does not belong to this
			// worksheet's drawings.
			return this.Add(new ExcelGroupShape(this.GetDrawingParent()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a group shape.
		/// </summary>
		/// <param name="positionFrom">The cell (<see cref="ExcelWorksheet.Cells"/> collection item) and its offset from its top left corner on/from which to start drawing a group shape.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The <paramref name="width"/> and <paramref name="height"/> unit of measurement.</param>
		/// <returns>
		/// The new <see cref="ExcelGroupShape"/> object.
		/// </returns>
		/// <remarks>
		/// Use group shape <see cref="ExcelGroupShape.Offset"/>, <see cref="ExcelGroupShape.Anchoring"/> and <see cref="ExcelGroupShape.Rotation"/> properties to change the group shape position and size after it is added to the worksheet drawing collection.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// Only the start cell and its offset are given, so the end point follows from width
			// and height in the given unit; the group is created with this collection's drawing
			// parent first.
			return this.Add(new ExcelGroupShape(this.GetDrawingParent()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a group shape.
		/// </summary>
		/// <param name="positionFromCell">The name of the cell on/from which to start drawing a group shape.</param>
		/// <param name="width">The group shape width.</param>
		/// <param name="height">The group shape height.</param>
		/// <param name="unit">The <paramref name="width"/> and <paramref name="height"/> unit of measurement.</param>
		/// <returns>
		/// The new <see cref="ExcelGroupShape"/> object.
		/// </returns>
		/// <remarks>
		/// <para>Use group shape <see cref="ExcelGroupShape.Offset"/>, <see cref="ExcelGroupShape.Anchoring"/> and <see cref="ExcelGroupShape.Rotation"/> properties to change the group shape position and size after it is added to the worksheet drawing collection.</para>
		/// <para>The <paramref name="positionFromCell"/> specifies the cell's name with its column and row name components in either uppercase or lowercase letters and without any leading/trailing characters or spaces.
		/// Valid examples are: <c>A1</c>, <c>a127</c>, <c>bInG84</c>, ... Because a name can only identify a single cell, the name range reference must also point to a single cell (e.g. <c>A84:A84</c>).</para>
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The cell name is passed as given to the base Add, which resolves it; the name rules
			// in the remarks apply there, including that a range reference must point to a single
			// cell.
			return this.Add(new ExcelGroupShape(this.GetDrawingParent()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a group shape.
		/// </summary>
		/// <param name="positionFrom">The cell (<see cref="ExcelWorksheet.Cells"/> collection item) and its offset from its top left corner on/from which to start drawing a group shape.</param>
		/// <param name="positionTo">The cell (<see cref="ExcelWorksheet.Cells"/> collection item) and its offset from its top left corner up to and not including which to draw a group shape.</param>
		/// <returns>
		/// The new <see cref="ExcelGroupShape"/> object.
		/// </returns>
		/// <remarks>
		/// Use group shape <see cref="ExcelGroupShape.Offset"/>, <see cref="ExcelGroupShape.Anchoring"/> and <see cref="ExcelGroupShape.Rotation"/> properties to change the group shape position and size after it is added to the worksheet drawing collection.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// The end cell is exclusive, so the group spans from positionFrom up to but not
			// including positionTo; both anchors go to the base Add unchanged.
			return this.Add(new ExcelGroupShape(this.GetDrawingParent()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a group shape.
		/// </summary>
		/// <param name="positionFromCell">The name of the cell on/from which to start drawing a group shape.</param>
		/// <param name="positionToCell">The name of the cell up to and not including which to draw a group shape.</param>
		/// <returns>
		/// The new <see cref="ExcelGroupShape"/> object.
		/// </returns>
		/// <remarks>
		/// <para>Use group shape <see cref="ExcelGroupShape.Offset"/>, <see cref="ExcelGroupShape.Anchoring"/> and <see cref="ExcelGroupShape.Rotation"/> properties to change the group shape position and size after it is added to the worksheet drawing collection.</para>
		/// <para>The <paramref name="positionFromCell"/> and <paramref name="positionToCell"/> specify the cells' names with their column and row name components in either uppercase or lowercase letters and without any leading/trailing characters or spaces.
		/// Valid examples are: <c>A1</c>, <c>a127</c>, <c>bInG84</c>, ... Because a name can only identify a single cell, the name range reference must also point to a single cell (e.g. <c>A84:A84</c>).</para>
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both names are resolved by the base Add; each must name one cell, and the end cell
			// is excluded from the span just as with the AnchorCell overload.
			return this.Add(new ExcelGroupShape(this.GetDrawingParent()), positionFromCell, positionToCell);
		}

		#endregion
	}
}
