namespace GemBox.Document.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;

	/// <summary>
	/// Represents a collection of drawings which are displayed as a single group.
	/// </summary>
	public class Group : DrawingElement, IContentElement, IFillStyle
	{
		#region Constructors

		internal Group(DocumentModel document)
			: base(document)
		{
			this.drawingCollection = new DrawingElementCollection(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class in the specified document and layout.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="layout">The layout.</param>
		public Group(DocumentModel document, Layout layout)
			: base(document, layout)
		{
			this.drawingCollection = new DrawingElementCollection(this);
			var collection = this.GetDrawingCollection();
			var container = new PageMargins2();
			// The container holds the children's bounding box in its own slots: bottom holds the
			// width, left holds the height, and top and right hold the horizontal and vertical
			// offsets. ArrangeChildren reads and writes these slots with that meaning.
			container.SetBottom(layout.Size.Width);
			container.SetLeft(layout.Size.Height);
			collection.SetContainer(container);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class in the specified document, layout and with specified child drawings.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="layout">The layout.</param>
		/// <param name="items">A collection of drawings to add.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="items"/> is <c>null</c>.
		/// </exception>
		public Group(DocumentModel document, Layout layout, IEnumerable<DrawingElement> items)
			: this(document, layout)
		{
			ArgumentValidator.CheckArgumentNull(items, ResourceStrings.GetString(-1865332260));
			foreach (var item in items)
				this.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class in the specified document, layout and with specified child drawings.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="layout">The layout.</param>
		/// <param name="items">A collection of drawings to add.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="items"/> is <c>null</c>.
		/// </exception>
		public Group(DocumentModel document, Layout layout, params DrawingElement[] items)
			: this(document, layout, (IEnumerable<DrawingElement>)items)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a drawing to the group.
		/// </summary>
		/// <param name="drawing">The drawing to add.</param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="drawing"/> is <c>null</c>.
		/// </exception>
		public void Add(DrawingElement drawing)
		{
			ArgumentValidator.CheckArgumentNull(drawing, ResourceStrings.GetString(-1865333923));
			// The drawing is detached from its previous owner first, so it is never held by two
			// collections.
			drawing.ParentCollection?.Remove(drawing);
			this.GetDrawingCollection().Add(drawing);

			// A child already positioned from the top-left corner keeps its coordinates unchanged.
			if (Group.IsTopLeftFloating(drawing))
				return;

			// With matching anchors, the child is shifted by the negated group position, so it is
			// placed relative to the group. Remove passes the same values with the opposite sign.
			if (this.IsSameAnchorFloating(drawing))
			{
				// This cast holds because IsSameAnchorFloating returns true only for a floating
				// group layout.
				var layout = (FloatingLayout) this.Layout;
				((FloatingLayout) drawing.Layout).SetOffset(-layout.HorizontalPosition.Value, -layout.VerticalPosition.Value);
			}
			else
			{
				// In every other case the previous positioning is dropped. Only the size survives,
				// at 0,0 from the top-left corner.
				drawing.Layout = new FloatingLayout(
					new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner),
					new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner),
					drawing.Layout.Size);
			}
		}

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <param name="cloneDescendants">Indicates whether the element descendants should also be cloned.</param>
		/// <exception cref="InvalidOperationException">
		/// The specified element type was not cloned, because it is not supported for this feature.
		/// </exception>
		public new Group Clone(bool cloneDescendants)
		{
			return (Group) base.Clone(cloneDescendants);
		}

		internal object GetTag()
		{
			return this.tag;
		}

		internal void SetTag(object value)
		{
			this.tag = value;
		}

		internal DrawingElementCollection GetDrawingCollection()
		{
			return this.drawingCollection;
		}

		/// <summary>
		/// Recalculates the bounds of the child drawings and the size of the group.
		/// </summary>
		/// <param name="recursive">Specifies if calls should be recursive.</param>
		internal void ArrangeChildren(bool recursive)
		{
			// An empty group collapses to zero size and leaves the container's offsets as they
			// were.
			if (this.GetDrawingCollection().Count == 0)
			{
				this.Layout.Size = new Size(0, 0);
				return;
			}

			var thisBounds = this.GetDrawingCollection().GetContainer();
			var originalSize = this.Layout.Size;

			// These extremes are replaced by the first child. Empty groups returned earlier, so
			// they never reach the container.
			var left = double.MaxValue;
			var top = double.MaxValue;
			var right = double.MinValue;
			var bottom = double.MinValue;

			foreach (DrawingElement child in this.GetDrawingCollection())
			{
				if (recursive)
					(child as Group)?.ArrangeChildren(recursive);

				// This relies on every child having a floating layout, which Add always leaves in
				// place.
				var stretchedLayout = (FloatingLayout) child.Layout;

				var x = stretchedLayout.HorizontalPosition.Value;
				var y = stretchedLayout.VerticalPosition.Value;

				var width = stretchedLayout.Size.Width;
				var height = stretchedLayout.Size.Height;

				// A child turned by a quarter or three-quarter turn takes a box with width and
				// height swapped about the same centre. For example, a child at 0,0 sized 100 x 40
				// is measured as covering 30,-30 to 70,70.
				if (Group.IsRotatedBy90Degrees(stretchedLayout.Transform.Rotation))
				{
					x += (width - height) / 2;
					y += (height - width) / 2;

					var temp = width;
					width = height;
					height = temp;
				}

				var right2 = x + width;
				var bottom2 = y + height;

				if (left > x)
					left = x;
				if (top > y)
					top = y;
				if (right < right2)
					right = right2;
				if (bottom < bottom2)
					bottom = bottom2;
			}

			// Applies offsets to bottom right and top left.
			left -= thisBounds.GetTop();
			top -= thisBounds.GetRight();

			right -= thisBounds.GetTop();
			bottom -= thisBounds.GetRight();

			// Moves all child objects to absolute zero.
			var horizontalOffset = thisBounds.GetTop() - left;
			var verticalOffset = thisBounds.GetRight() - top;

			// The rewrite is skipped when nothing moves. When it runs, it also turns every child
			// position into an absolute top-left one.
			if (horizontalOffset != 0 || verticalOffset != 0)
			{
				foreach (DrawingElement item in this.GetDrawingCollection())
				{
					var stretchedLayout = (FloatingLayout) item.Layout;
					stretchedLayout.HorizontalPosition = new HorizontalPosition(HorizontalPositionAnchor.TopLeftCorner, stretchedLayout.HorizontalPosition.Value - horizontalOffset, HorizontalPositionType.Absolute);
					stretchedLayout.VerticalPosition = new VerticalPosition(VerticalPositionAnchor.TopLeftCorner, stretchedLayout.VerticalPosition.Value - verticalOffset, VerticalPositionType.Absolute);
				}
			}

			// The old bounding width and height must be read before the container is overwritten,
			// because the last sizing branch scales by the new extent over the old one. For
			// example, a group 200 wide with old bounds 100 and new bounds 150 becomes 300 wide.
			var oldBoundingWidth = thisBounds.GetBottom();
			var oldBoundingHeight = thisBounds.GetLeft();

			// The sizing branches below read the new extents from these slots. When only the
			// height is set, the width follows the aspect ratio: height 50 with bounds 100 x 25
			// gives width 200.
			thisBounds.SetTop(left);
			thisBounds.SetRight(top);
			thisBounds.SetBottom(right - left);
			thisBounds.SetLeft(bottom - top);

			// If group width and/or height is not defined recalculate it.
			// Otherwise maintain a resized ratio.
			if (originalSize.Width == 0 && originalSize.Height == 0)
				this.Layout.Size = new Size(thisBounds.GetBottom(), thisBounds.GetLeft());
			else if (originalSize.Width == 0)
				this.Layout.Size = new Size(originalSize.Height / thisBounds.GetLeft() * thisBounds.GetBottom(), originalSize.Height);
			else if (originalSize.Height == 0)
				this.Layout.Size = new Size(originalSize.Width, originalSize.Width / thisBounds.GetBottom() * thisBounds.GetLeft());
			else
				this.Layout.Size = new Size(originalSize.Width * thisBounds.GetBottom() / oldBoundingWidth, originalSize.Height * thisBounds.GetLeft() / oldBoundingHeight);

			// Only run this call if recursive = false, because ArrangeChildren is called from the inside out.
			// From the children to the parent.
			if (!recursive)
			{
				// A non-recursive call walks upward, so each enclosing group re-fits after this
				// one changes size. A recursive call has already arranged the children first and
				// does not climb.
				var parent = this.Parent as Group;
				parent?.ArrangeChildren(recursive);
			}
		}

		/// <summary>
		/// Removes the specified drawing from the group.
		/// </summary>
		/// <param name="drawing">The drawing to remove.</param>
		/// <exception cref="ArgumentException">
		/// Group layout must be floating.
		/// </exception>
		public new void Remove(DrawingElement drawing)
		{
			// The layout check comes first, so a non-floating group throws even when the drawing
			// is null.
			if (!this.Layout.IsFloating)
				throw new ArgumentException(ResourceStrings.GetString(-1865334481));

			if (drawing == null)
				return;

			if (this.GetDrawingCollection().Remove(drawing))
			{
				// The removed drawing moves into the group's own parent collection, if the group
				// has one.
				this.ParentCollection?.Add(drawing);

				var stretchedLayout = this.Layout as FloatingLayout;
				if (stretchedLayout != null)
					((FloatingLayout) drawing.Layout).SetOffset(stretchedLayout.HorizontalPosition.Value, stretchedLayout.VerticalPosition.Value);
			}
		}

		/// <summary>
		/// Angles are normalised first, and then [45,135) and [225,315) count as quarter turns. For
		/// example, 100 qualifies and 135 does not.
		/// </summary>
		private static bool IsRotatedBy90Degrees(double angle)
		{
			var normalized = PolygonGeometry2.NormalizeAngle(angle);
			return normalized >= 45 && normalized < 135 ||
				   normalized >= 225 && normalized < 315;
		}

		internal override Element DuplicateElement(DocumentModel document)
		{
			// Only inline properties are copied here; fill, tag and preserved data are not set by
			// this method.
			var clone = new Group(document);
			clone.SetInlineProperties(this.GetInlineProperties()?.CloneInternal());
			return clone;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override IEnumerable<ElementType> GetChildElementTypes(ElementCollection content)
		{
			yield return ElementType.Picture;
			yield return ElementType.Shape;
			yield return ElementType.Group;
			yield return ElementType.TextBox;
			yield return ElementType.PreservedDrawingElement;
		}

		internal static bool IsTopLeftFloating(DrawingElement drawing)
		{
			var layout = drawing.Layout as FloatingLayout;
			return layout != null &&
				   layout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner &&
				   layout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner;
		}

		internal bool IsSameAnchorFloating(DrawingElement drawing)
		{
			var layout = this.Layout as FloatingLayout;
			if (layout == null)
				return false;

			var differentLayout = drawing.Layout as FloatingLayout;
			return differentLayout != null &&
				   differentLayout.HorizontalPosition.RelativeTo == layout.HorizontalPosition.RelativeTo &&
				   differentLayout.VerticalPosition.RelativeTo == layout.VerticalPosition.RelativeTo;
		}

		/// <summary>
		/// For each outer edge, this takes the padding of the child that defines that edge. With no
		/// children, it returns zero padding.
		/// </summary>
		internal override Padding GetPadding()
		{
			double x1;
			double y1;
			double x2;
			double y2;

			var left = double.MaxValue;
			var right = double.MinValue;

			var top = double.MaxValue;
			var bottom = double.MinValue;

			double pLeft = 0;
			double pTop = 0;
			double pRight = 0;
			double pBottom = 0;

			foreach (DrawingElement drawing in this.GetDrawingCollection())
			{
				var padding = drawing.GetPadding();

				var paddingLeft = padding.Left;
				var paddingTop = padding.Top;
				var paddingRight = padding.Right;
				var paddingBottom = padding.Bottom;

				var layoutOptions = (FloatingLayout) drawing.Layout;

				x1 = layoutOptions.HorizontalPosition.Value;
				y1 = layoutOptions.VerticalPosition.Value;
				x2 = x1 + layoutOptions.Size.Width;
				y2 = y1 + layoutOptions.Size.Height;

				x1 -= paddingLeft;
				y1 -= paddingTop;
				x2 += paddingRight;
				y2 += paddingBottom;

				if (layoutOptions.Transform.Rotation != 0)
				{
					var rect = new Bounds(x1, y1, x2 - x1, y2 - y1);
					var matrix = PolygonGeometry2.CreateRotationMatrix(layoutOptions.Transform.Rotation, rect.GetX() + rect.GetWidth() / 2, rect.GetY() + rect.GetHeight() / 2);
					MatrixExtensions.TransformBounds(in matrix, ref rect);

					var cLeft = rect.GetLeft();
					var cTop = rect.GetTop();
					var cRight = rect.GetRight();
					var cBottom = rect.GetBottom();

					// For a rotated child, the padding grows by how far the rotated box reaches
					// past the padded one. For example, x1 = 0 with a rotated left edge of -10
					// adds 10.
					paddingLeft -= cLeft - x1;
					paddingTop -= cTop - y1;
					paddingRight += cRight - x2;
					paddingBottom += cBottom - y2;

					x1 = cLeft;
					y1 = cTop;
					x2 = cRight;
					y2 = cBottom;
				}

				// Strict comparisons mean that on a tie the earlier child keeps its padding.
				if (left > x1)
				{
					pLeft = paddingLeft;
					left = x1;
				}

				if (top > y1)
				{
					pTop = paddingTop;
					top = y1;
				}

				if (right < x2)
				{
					pRight = paddingRight;
					right = x2;
				}

				if (bottom < y2)
				{
					pBottom = paddingBottom;
					bottom = y2;
				}
			}

			return new Padding(pLeft, pTop, pRight, pBottom);
		}

		#endregion

		#region IContentElement implementation

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				yield return this.GetDrawingCollection();
			}
		}

		#endregion

		#region IFillStyle implementation

		/// <summary>
		/// Groups have no theme fill colour.
		/// </summary>
		Color IFillStyle.GetDefaultColor()
		{
			return Color.Empty;
		}

		Brush IFillStyle.GetBrush()
		{
			return this.Fill;
		}

		void IFillStyle.SetBrush(Brush value)
		{
			this.SetFill(value);
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PreservedInline PreservedInlineData
		{
			get
			{
				return this.preservedInline;
			}

			set
			{
				this.preservedInline = value;
			}
		}

		/// <summary>
		/// The type of this element.
		/// </summary>
		public override ElementType ElementType => ElementType.Group;

		/// <summary>
		/// Gets the brush of the group.
		/// </summary>
		public Brush Fill
		{
			get
			{
				// A default brush is created on first read, so Fill never returns null.
				// SetFill(null) stores an Empty brush, which is a different kind from Default.
				if (this.fill == null)
					this.SetFill(new Brush(BrushKind.Default));

				return this.fill;
			}
		}

		internal void SetFill(Brush value)
		{
			var newValue = value ?? new Brush(BrushKind.Empty);
			this.fill = newValue;
			this.fill.SetParent(this);
		}

		/// <summary>
		/// Gets a collection of all child drawings.
		/// </summary>
		public IEnumerable<DrawingElement> Drawings => this.GetDrawingCollection();

		[Obsolete("The internal implementation of Group layout was changed and this property has no longer any effect.", false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsCustomSize
		{
			get
			{
				return this.customSize;
			}

			set
			{
				this.customSize = value;
			}
		}

		#endregion

		#region Fields

		private Brush fill;
		private object tag;
		private DrawingElementCollection drawingCollection;
		private PreservedInline preservedInline;
		private bool customSize;

		#endregion
	}
}
