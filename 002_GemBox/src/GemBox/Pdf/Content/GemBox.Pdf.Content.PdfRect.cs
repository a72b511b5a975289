using System.Diagnostics;
namespace GemBox.Pdf.Content
{
	internal partial struct PdfRect : System.IEquatable<GemBox.Pdf.Content.PdfRect>
	{
		/// <summary>
		/// Unit square with its origin at (0,0).
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal static GemBox.Pdf.Content.PdfRect Unit { get; } = new GemBox.Pdf.Content.PdfRect(0, 0, 1, 1);

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal double left;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal double bottom;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal double width;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal double height;

		/// <summary>
		/// Creates a new instance and sets its dimensions to the specified values.
		/// </summary>
		/// <param name="left">The left side, in this context,
		/// the smallest X value of the four corners,</param>
		/// <param name="bottom">The bottom side, in this context,
		/// the smallest Y value of the four corners.</param>
		/// <param name="width">The width, i.e. the X value difference between
		/// the left and right sides.</param>
		/// <param name="height">The height, i.e. the Y value difference between
		/// the bottom and top sides.</param>
		public PdfRect(double left, double bottom, double width, double height)
		{
			this.left = left;
			this.bottom = bottom;
			this.width = width >= 0 ? width : throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898135745), width, ResourceStrings.ResolveString(1898171492));
			this.height = height >= 0 ? height : throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898135796), height, ResourceStrings.ResolveString(1898171492));
		}

		internal PdfRect(GemBox.Pdf.Content.PdfPoint offset, GemBox.Pdf.Content.PdfSize size) : this(offset.X, offset.Y, size.Width, size.Height)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal PreciseRect ToDrawing()
		{
			return new PreciseRect(this.Left, this.Bottom, this.Width, this.Height);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal PreciseRect ToDrawing(GemBox.Pdf.Content.PdfPoint drawingOrigin)
		{
			// Convert from PDF origin to Drawing origin.
			return new PreciseRect(this.left - drawingOrigin.X, drawingOrigin.Y - (this.bottom + this.height), this.width, this.height);
		}

		/// <summary>
		/// Widens the rect outward to integers. For example, 1.5..3.2 gives left 1 and right 4, so
		/// width 3. Casting to int truncates toward zero.
		/// </summary>
		internal DecodeOptions ToDrawing32()
		{
			var left = (int)this.Left;
			var bottom = (int)this.Bottom;
			var right = (int)System.Math.Ceiling(this.Right);
			var top = (int)System.Math.Ceiling(this.Top);

			return new DecodeOptions(left, bottom, right - left, top - bottom);
		}

		#region Other

		/// <summary>
		/// Gets the value of the left side of this rectangle.
		/// </summary>
		public double Left { get { return this.left; } }

		/// <summary>
		/// Gets the value of the bottom side of this rectangle.
		/// </summary>
		public double Bottom { get { return this.bottom; } }

		/// <summary>
		/// Gets the value of the right side of this rectangle.
		/// </summary>
		public double Right { get { return this.left + this.width; } }

		/// <summary>
		/// Gets the value of the top side of this rectangle.
		/// </summary>
		public double Top { get { return this.bottom + this.height; } }

		/// <summary>
		/// Gets the value of the width of this rectangle.
		/// </summary>
		public double Width { get { return this.width; } }

		/// <summary>
		/// Gets the value of the height of this rectangle.
		/// </summary>
		public double Height { get { return this.height; } }

		/// <summary>
		/// Gets a value indicating whether this rectangle contains any area.
		/// </summary>
		public bool IsEmpty => this.width == 0 || this.height == 0;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfPoint LeftTop { get { return new GemBox.Pdf.Content.PdfPoint(this.left, this.Top); } }

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		internal GemBox.Pdf.Content.PdfSize Size { get { return new GemBox.Pdf.Content.PdfSize(this.width, this.height); } }

		/// <summary>
		/// An empty sequence returns default, which is the rect (0,0,0,0).
		/// </summary>
		internal static GemBox.Pdf.Content.PdfRect Union(System.Collections.Generic.IEnumerable<GemBox.Pdf.Content.PdfRect> boundsEnumerable)
		{
			// Union bounds.
			double left = double.MaxValue;
			double bottom = double.MaxValue;
			double right = double.MinValue;
			double top = double.MinValue;

			foreach (GemBox.Pdf.Content.PdfRect bounds in boundsEnumerable)
			{
				// NOTE: Get property value once, because each time we get a property value, points are recalculated.
				double _left = bounds.Left;
				double _bottom = bounds.Bottom;
				double _right = bounds.Right;
				double _top = bounds.Top;

				if (left > _left)
					left = _left;

				if (bottom > _bottom)
					bottom = _bottom;

				if (right < _right)
					right = _right;

				if (top < _top)
					top = _top;
			}

			return left == double.MaxValue
				? default(GemBox.Pdf.Content.PdfRect)
				: new GemBox.Pdf.Content.PdfRect(left, bottom, right - left, top - bottom);
		}

		/// <summary>
		/// Grows every side by value, so width and height each gain twice value. A negative value
		/// shrinks the rect, with width and height clamped at 0 while left and bottom still move.
		/// </summary>
		internal void Inflate(double value)
		{
			this.left -= value;
			this.bottom -= value;

			this.width += value;
			this.width += value;
			this.height += value;
			this.height += value;

			// Dimensions cannot be negative, they at least don't make sense for rectangles.
			if (this.width < 0)
			{
				this.width = 0;
			}
			if (this.height < 0)
			{
				this.height = 0;
			}
		}

		/// <summary>
		/// Each padding side moves only its own edge outward. Width and height clamp at 0 as
		/// before.
		/// </summary>
		internal void Inflate(GemBox.Pdf.Content.PdfPadding padding)
		{
			this.left -= padding.Left;
			this.bottom -= padding.Bottom;

			this.width += padding.Left;
			this.width += padding.Right;
			this.height += padding.Top;
			this.height += padding.Bottom;

			// Dimensions cannot be negative, they at least don't make sense for rectangles.
			if (this.width < 0)
			{
				this.width = 0;
			}
			if (this.height < 0)
			{
				this.height = 0;
			}
		}

		/// <summary>
		/// Edges that touch count as contained, so a rect contains itself.
		/// </summary>
		internal bool Contains(GemBox.Pdf.Content.PdfRect rect)
		{
			return this.left <= rect.left && this.bottom <= rect.bottom && this.Right >= rect.Right && this.Top >= rect.Top;
		}

		/// <summary>
		/// Rounds both sides before comparing, so tiny floating-point differences do not break
		/// containment.
		/// </summary>
		internal bool Contains(GemBox.Pdf.Content.PdfRect rect, RoundedDoubleComparer comparer)
		{
			return comparer.Round(this.left) <= comparer.Round(rect.left) && comparer.Round(this.bottom) <= comparer.Round(rect.bottom) && comparer.Round(this.Right) >= comparer.Round(rect.Right) && comparer.Round(this.Top) >= comparer.Round(rect.Top);
		}

		#endregion
	}
}
