/*
 * Works out the absolute top-left corner of a text frame on a page. Each axis follows the same
 * steps: it resolves inside and outside choices by page parity and finds the bounds of the
 * reference area (page, margin, column, character or line, paragraph). It then places the frame
 * within those bounds by its alignment or offset. Horizontally only, it clamps the result to the
 * page for square and top-and-bottom wrapping. Both coordinates are computed once in the
 * constructor from readonly inputs.
 */
using System;
using System.Windows;
using External.Rendering.DocumentObjectModel;
using External.Rendering.DocumentObjectModel.Shapes;

namespace External.Rendering
{
	internal sealed class TextFramePositionConverter
	{
		readonly TextFrame _shape;
		readonly PageInfo _page;
		readonly int _currentPageNumber;
		/// <summary>
		/// Anchor point used for character-relative X and line-relative Y; _rowTextPosition
		/// supplies paragraph-relative Y.
		/// </summary>
		readonly Point _rowPosition;
		readonly Point _rowTextPosition;
		readonly Size _size;
		readonly double _x;
		readonly double _y;

		public TextFramePositionConverter(
			TextFrame shape, Size size, PageInfo page, int currentPageNumber, 
			Point rowPosition, Point rowTextPosition)
		{
			if (shape == null) throw new ArgumentNullException("shape");
			if (page == null) throw new ArgumentNullException("page");
			_shape = shape;
			_size = size;
			_page = page;
			_currentPageNumber = currentPageNumber;
			_rowPosition = rowPosition;
			_rowTextPosition = rowTextPosition;

			// Runs last, after every field it reads has been assigned.
			_x = CalculateX();
			_y = CalculateY();
		}

		public double X
		{
			get { return _x; }
		}

		public double Y
		{
			get { return _y; }
		}

		double CalculateX()
		{
			double left, right;
			GetHorizontalBounds(GetNormalizedRelativePosition(_shape.RelativeHorizontal, _currentPageNumber),
				out left, out right);

			var childCoord = GetChildHorizontalCoord(_shape.Left,
				GetNormalizedShapePosition(_shape.Left.ShapePosition, _currentPageNumber),
				left, right);

			return GetCorrectedHorizontalCoord(childCoord);
		}

		static RelativeHorizontal GetNormalizedRelativePosition(RelativeHorizontal value, int currentPageNumber)
		{
			// The inside margin is the left margin on odd pages and the right margin on even
			// pages; the outside margin is the reverse.
			if (value == RelativeHorizontal.InsideMargin)
				return currentPageNumber % 2 == 1 ? RelativeHorizontal.LeftMargin : RelativeHorizontal.RightMargin;
			if (value == RelativeHorizontal.OutsideMargin)
				return currentPageNumber % 2 == 0 ? RelativeHorizontal.LeftMargin : RelativeHorizontal.RightMargin;

			return value;
		}

		static ShapePosition GetNormalizedShapePosition(ShapePosition value, int currentPageNumber)
		{
			// Inside alignment is left on odd pages and right on even pages; outside alignment is
			// the reverse.
			if (value == ShapePosition.Inside)
				return currentPageNumber % 2 == 1 ? ShapePosition.Left : ShapePosition.Right;
			if (value == ShapePosition.Outside)
				return currentPageNumber % 2 == 1 ? ShapePosition.Right : ShapePosition.Left;

			return value;
		}

		void GetHorizontalBounds(RelativeHorizontal value, out double left, out double right)
		{
			switch (value)
			{
				// Character anchoring gives zero-width bounds at the row's X, so Right and Center
				// still offset the frame by its width from that point.
				case RelativeHorizontal.Character:
					left = right = _rowPosition.X;
					break;
				case RelativeHorizontal.Column:
					left = _page.CurrentTextColumnLeft;
					right = _page.CurrentTextColumnLeft + _page.CurrentTextColumnWidth;
					break;
				case RelativeHorizontal.Margin:
					left = _page.ContentBox.Left;
					right = _page.ContentBox.Right;
					break;
				case RelativeHorizontal.Page:
					left = 0;
					right = _page.Size.Width;
					break;
				case RelativeHorizontal.LeftMargin:
					left = 0;
					right = _page.ContentBox.Left;
					break;
				case RelativeHorizontal.RightMargin:
					left = _page.ContentBox.Right;
					right = _page.Size.Width;
					break;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Undefined means an explicit offset from the left bound. Example: bounds 72 to 540 with
		/// width 100 give 72 for Left, 440 for Right and (72 + 540 − 100) / 2 = 256 for Center.
		/// </summary>
		double GetChildHorizontalCoord(LeftPosition position, ShapePosition shapePosition, double left, double right)
		{
			double width = _size.Width;
			switch (shapePosition)
			{
				case ShapePosition.Undefined:
					return left + position.Position.Point;
				case ShapePosition.Left:
					return left;
				case ShapePosition.Right:
					return right - width;
				case ShapePosition.Center:
					return (left + right - width) / 2;
			}

			throw new InvalidOperationException();
		}

		/// <summary>
		/// For square and top-and-bottom wrapping the frame is pushed back inside the page: width
		/// 100 at 550 on a 612-wide page moves to 512. A frame wider than the page ends at 0. Other
		/// wrap styles keep the value.
		/// </summary>
		double GetCorrectedHorizontalCoord(double value)
		{
			switch (_shape.WrapStyle)
			{
				case WrapStyle.Square:
				case WrapStyle.TopAndBottom:
					double width, pageWidth;
					{
						var size = _size;
						width = size.Width;
						pageWidth = _page.Size.Width;
					}

					if (value + width > pageWidth)
						value = pageWidth - width;
					if (value < 0)
						value = 0;
					break;
			}

			return value;
		}

		double CalculateY()
		{
			double top, bottom;
			GetVerticalBounds(GetNormalizedRelativePosition(_shape.RelativeVertical, _currentPageNumber),
				out top, out bottom);

			var childCoord = GetChildVerticalCoord(_shape.Top,
				GetNormalizedVerticalShapePosition(_shape.Top.ShapePosition, _currentPageNumber),
				top, bottom);

			// Unlike X, the vertical result is not clamped to the page.
			return childCoord;
		}

		static RelativeVertical GetNormalizedRelativePosition(RelativeVertical value, int currentPageNumber)
		{
			// Inside resolves to the top margin on odd pages and the bottom margin on even pages;
			// outside resolves to the opposite margin.
			if (value == RelativeVertical.InsideMargin || value == RelativeVertical.OutsideMargin)
				return (currentPageNumber % 2 == 1) == (value == RelativeVertical.InsideMargin) ? RelativeVertical.TopMargin : RelativeVertical.BottomMargin;

			return value;
		}

		static ShapePosition GetNormalizedVerticalShapePosition(ShapePosition value, int currentPageNumber)
		{
			// Inside alignment is top on odd pages and bottom on even pages; outside alignment is
			// the reverse.
			if (value == ShapePosition.Inside)
				return currentPageNumber % 2 == 0 ? ShapePosition.Bottom : ShapePosition.Top;
			if (value == ShapePosition.Outside)
				return currentPageNumber % 2 == 0 ? ShapePosition.Top : ShapePosition.Bottom;

			return value;
		}

		void GetVerticalBounds(RelativeVertical value, out double top, out double bottom)
		{
			switch (value)
			{
				// Line and paragraph anchoring give zero-height bounds at the row's Y or the row
				// text's Y.
				case RelativeVertical.Line:
					top = bottom = _rowPosition.Y;
					break;
				case RelativeVertical.Margin:
					top = _page.ContentBox.Top;
					bottom = _page.ContentBox.Bottom;
					break;
				case RelativeVertical.Page:
					top = 0;
					bottom = _page.Size.Height;
					break;
				case RelativeVertical.Paragraph:
					top = bottom = _rowTextPosition.Y;
					break;
				case RelativeVertical.TopMargin:
					top = 0;
					bottom = _page.ContentBox.Top;
					break;
				case RelativeVertical.BottomMargin:
					top = _page.ContentBox.Bottom;
					bottom = _page.Size.Height;
					break;
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Same placement rules as the horizontal case, with top in place of left and bottom in
		/// place of right.
		/// </summary>
		double GetChildVerticalCoord(TopPosition position, ShapePosition shapePosition, double top, double bottom)
		{
			double height = _size.Height;
			switch (shapePosition)
			{
				case ShapePosition.Undefined:
					return top + position.Position.Point;
				case ShapePosition.Center:
					return (top + bottom - height) / 2;
				case ShapePosition.Top:
					return top;
				case ShapePosition.Bottom:
					return bottom - height;
			}

			throw new InvalidOperationException();
		}
	}
}
