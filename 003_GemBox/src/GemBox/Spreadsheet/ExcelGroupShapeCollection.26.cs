using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using GemBox.Spreadsheet.Drawing;
using GemBox.Spreadsheet.Formulas.Calculation;
using GemBox.Spreadsheet.Loading;

using SixLabors.ImageSharp;

using SkiaSharp;

namespace GemBox.Spreadsheet
{
	/// <summary>
	/// A read-only group shape collection of <see cref="ExcelGroupShape"/> objects.
	/// </summary>
	public class ExcelGroupShapeCollection : ExcelDrawingCollection<ExcelGroupShape>
	{
		/// <summary>
		/// When no list is passed, the base class is given null and decides what the backing list
		/// is.
		/// </summary>
		internal ExcelGroupShapeCollection(Worksheet worksheet, IList<ExcelGroupShape> list = null)
			: base(worksheet, list)
		{ }

		/// <summary>
		/// Takes a separate sheet-level collection as well as the list, so the items it holds can
		/// be tied back to the worksheet's own shape collection.
		/// </summary>
		internal ExcelGroupShapeCollection(Worksheet worksheet, ExcelDrawingCollection<ExcelGroupShape> sheetCollection, IList<ExcelGroupShape> list = null)
			: base(worksheet, sheetCollection, list)
		{ }

		/// <summary>
		/// Adds a group shape to this collection.
		/// </summary>
		/// <param name="left">Shape's offset from the left boundary (i.e. from the left edge of the worksheet).</param>
		/// <param name="top">Shape's offset from the top boundary (i.e. from the top edge of the worksheet).</param>
		/// <param name="width">Shape's width.</param>
		/// <param name="height">Shape's height.</param>
		/// <param name="unit">Unit of measurement of the offsets and size.</param>
		/// <returns>Added group shape.</returns>
		public ExcelGroupShape Add(double left, double top, double width, double height, LengthUnit unit) =>
			Add(new ExcelGroupShape(Worksheet), left, top, width, height, unit);

		/// <summary>
		/// Adds a group shape to this collection.
		/// </summary>
		/// <param name="positionFrom">Anchor cell that determines the start position of the shape.</param>
		/// <param name="width">Shape's width.</param>
		/// <param name="height">Shape's height.</param>
		/// <param name="unit">Unit of measurement of the size.</param>
		/// <returns>Added group shape.</returns>
		public ExcelGroupShape Add(AnchorCell positionFrom, double width, double height, LengthUnit unit) =>
			Add(new ExcelGroupShape(Worksheet), positionFrom, width, height, unit);

		/// <summary>
		/// Adds a group shape to this collection.
		/// </summary>
		/// <param name="positionFromCell">Specifies cell that determines the start position of the shape.</param>
		/// <param name="width">Shape's width.</param>
		/// <param name="height">Shape's height.</param>
		/// <param name="unit">Unit of measurement of the size.</param>
		/// <returns>Added group shape.</returns>
		public ExcelGroupShape Add(string positionFromCell, double width, double height, LengthUnit unit) =>
			Add(new ExcelGroupShape(Worksheet), positionFromCell, width, height, unit);

		/// <summary>
		/// The shape spans from one anchor cell to the other, so its size comes from the cells
		/// rather than from explicit width and height values.
		/// </summary>
		public ExcelGroupShape Add(AnchorCell positionFrom, AnchorCell positionTo) =>
			Add(new ExcelGroupShape(Worksheet), positionFrom, positionTo);

		/// <summary>
		/// Same as the anchor overload, but both corners are given as cell names and parsed by the
		/// shared Add helper.
		/// </summary>
		public ExcelGroupShape Add(string positionFromCell, string positionToCell) =>
			Add(new ExcelGroupShape(Worksheet), positionFromCell, positionToCell);
	}
}
