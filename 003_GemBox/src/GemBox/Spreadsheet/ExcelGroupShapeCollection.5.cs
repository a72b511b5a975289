namespace GemBox.Spreadsheet
{
	/// <summary>
	/// Represents a collection of Excel group shapes.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// The worksheet given here is the owner of every shape the Add methods create.
		/// </summary>
		internal ExcelGroupShapeCollection(ShapeOwner worksheet, System.Collections.Generic.IList<ExcelGroupShape> items = null) : base(worksheet, items)
		{
		}

		/// <summary>
		/// This overload also passes an existing drawings collection to the base constructor along
		/// with the owner. Items defaults to null, the same as the shorter overload.
		/// </summary>
		internal ExcelGroupShapeCollection(ShapeOwner worksheet, ExcelDrawingCollection<ExcelGroupShape> drawings, System.Collections.Generic.IList<ExcelGroupShape> items = null) : base(worksheet, drawings, items)
		{
		}

		/// <summary>
		/// Adds a new group shape.
		/// </summary>
		/// <param name="left">Horizontal position of the upper-left corner of the shape.</param>
		/// <param name="top">Vertical position of the shape's upper-left corner.</param>
		/// <param name="width">The shape width.</param>
		/// <param name="height">The shape height.</param>
		/// <param name="unit">The <see cref="LengthUnit"/> of the measures.</param>
		/// <returns>The newly added group shape.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit)
		{
			// Each call builds a new ExcelGroupShape from this.dbgq(), so repeated calls never
			// share one shape. Placement, units and insertion into the collection are left to the
			// base Add overload that takes the same measures.
			return this.Add(new ExcelGroupShape(this.dbgq()), left, top, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape.
		/// </summary>
		/// <param name="positionFrom">Cell that anchors upper-left corner of the shape.</param>
		/// <param name="width">The shape width.</param>
		/// <param name="height">The shape height.</param>
		/// <param name="unit">The <see cref="LengthUnit"/> of the measures.</param>
		/// <returns>The newly added group shape.</returns>
		/// <remarks>
		/// Note that with <see cref="AnchorCell"/> you can specify a worksheet in which to locate a worksheet cell.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit)
		{
			// The anchor cell fixes only the upper-left corner. The lower-right corner comes from
			// width and height in the given unit.
			return this.Add(new ExcelGroupShape(this.dbgq()), positionFrom, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape.
		/// </summary>
		/// <param name="positionFromCell">Cell reference of the upper-left corner of the shape.</param>
		/// <param name="width">The shape width.</param>
		/// <param name="height">The shape height.</param>
		/// <param name="unit">The <see cref="LengthUnit"/> of the measures.</param>
		/// <returns>The newly added group shape.</returns>
		/// <remarks>
		/// Note that with <paramref name="positionFromCell"/> reference you can specify a worksheet in which to locate a worksheet cell.
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit)
		{
			// The string reference is passed on unparsed. Reading it, including any worksheet
			// part, happens in the base overload.
			return this.Add(new ExcelGroupShape(this.dbgq()), positionFromCell, width, height, unit);
		}

		/// <summary>
		/// Adds a new group shape.
		/// </summary>
		/// <param name="positionFrom">Cell that anchors upper-left corner of the shape.</param>
		/// <param name="positionTo">Cell that anchors lower-right corner of the shape.</param>
		/// <returns>The newly added group shape.</returns>
		/// <remarks>
		/// Note that with <see cref="AnchorCell"/> you can specify a worksheet in which to locate a worksheet cell.
		/// </remarks>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo)
		{
			// No size is given here, so the shape's extent is set entirely by the two anchor
			// cells.
			return this.Add(new ExcelGroupShape(this.dbgq()), positionFrom, positionTo);
		}

		/// <summary>
		/// Adds a new group shape.
		/// </summary>
		/// <param name="positionFromCell">Cell reference of the upper-left corner of the shape.</param>
		/// <param name="positionToCell">Cell reference of the lower-right corner of the shape.</param>
		/// <returns>The newly added group shape.</returns>
		/// <remarks>
		/// Note that with <paramref name="positionFromCell"/> or <paramref name="positionToCell"/> references you can specify a worksheet in which to locate a worksheet cell.
		/// </remarks>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell)
		{
			// Both references go to the base overload unparsed, and that overload decides the
			// shape's size from them.
			return this.Add(new ExcelGroupShape(this.dbgq()), positionFromCell, positionToCell);
		}
	}
}
