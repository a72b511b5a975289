using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Numerics;
using GemBox.Document.Drawing;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents a group that can be used for creating complex drawings. Group can contain drawing elements.
	/// </summary>
	public partial class Group : DrawingElement, IContentElement, IFillable
	{
		#region Constructors

		internal Group(DocumentModel document) : base(document)
		{
			this.drawings = new DrawingElementCollection(this);
		}

		/// <summary>
		/// Creates a new instance of <see cref="Group"/> class.
		/// </summary>
		/// <param name="document">Specifies the <see cref="DocumentModel"/>, which <see cref="Group"/> belongs to.</param>
		/// <param name="layout">Specifies the layout of the <see cref="Group"/>.</param>
		/// <remarks>It's recommended to set <seealso cref="Group.Layout"/> size and position since that's where this <see cref="Group"/> will be positioned.</remarks>
		/// <exception cref="ArgumentNullException"><c>document</c> or <c>layout</c> is <c>null</c>.</exception>
		public Group(DocumentModel document, Layout layout) : base(document, layout)
		{
			this.drawings = new DrawingElementCollection(this);
			// Child bounds start at the group's own size, so ArrangeChildren has a starting width
			// and height to scale from.
			LayoutBounds dimensions = new LayoutBounds();
			dimensions.SetWidth(layout.Size.Width);
			dimensions.SetHeight(layout.Size.Height);
			this.drawings.SetBounds(dimensions);
		}

		/// <summary>
		/// Creates a new instance of <see cref="Group"/> class.
		/// </summary>
		/// <param name="document">Specifies the <see cref="DocumentModel"/>, which <see cref="Group"/> belongs to.</param>
		/// <param name="layout">Specifies the layout of the <see cref="Group"/>.</param>
		/// <param name="items">Specifies the <see cref="DrawingElement"/>s that this <see cref="Group"/> contains.</param>
		/// <remarks>It's recommended to set <seealso cref="Group.Layout"/>> size and position since that's where this <see cref="Group"/> will be positioned.</remarks>
		/// <exception cref="ArgumentNullException"><c>document</c>, <c>layout</c> or <c>items</c> is <c>null</c>.</exception>
		public Group(DocumentModel document, Layout layout, IEnumerable<DrawingElement> items) : this(document, layout)
		{
			Guard.AssertNotNull(items, nameof(items));

			// Each item goes through Add, so it is detached from any previous parent and
			// repositioned relative to this group.
			foreach (DrawingElement element in items)
				Add(element);
		}

		/// <summary>
		/// Creates a new instance of <see cref="Group"/> class.
		/// </summary>
		/// <param name="document">Specifies the <see cref="DocumentModel"/>, which <see cref="Group"/> belongs to.</param>
		/// <param name="layout">Specifies the layout of the <see cref="Group"/>.</param>
		/// <param name="items">Specifies the <see cref="DrawingElement"/>s that this <see cref="Group"/> contains.</param>
		/// <remarks>It's recommended to set <seealso cref="Group.Layout"/>> size and position since that's where this <see cref="Group"/> will be positioned.</remarks>
		/// <exception cref="ArgumentNullException"><c>document</c> or <c>layout</c> is <c>null</c>.</exception>
		public Group(DocumentModel document, Layout layout, params DrawingElement[] items) : this(document, layout, (IEnumerable<DrawingElement>) items)
		{
		}

		#endregion

		internal object GetUserData()
		{
			return this.userData;
		}

		internal void SetUserData(object value)
		{
			this.userData = value;
		}

		internal DrawingElementCollection GetDrawings()
		{
			return this.drawings;
		}
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PreservedInline PreservedInlineData
		{
			get { return this.preservedInline; }
			set { this.preservedInline = value; }
		}

		#region Public properties

		/// <summary>
		/// Gets the type of an element.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.Group; }
		}

		/// <summary>
		/// Gets the <see cref="Brush"/> that specifies how to fill this <see cref="Group"/>.
		/// </summary>
		public Brush Fill
		{
			get
			{
				// Reading Fill lazily creates a Default brush, while SetFill(null) stores an Empty
				// brush.
				if (this.fill == null)
					this.SetFill(new Brush(BrushDefaults.Default));

				return this.fill;
			}
		}

		internal void SetFill(Brush brush)
		{
			Brush fill = brush ?? new Brush(BrushDefaults.Empty);

			this.fill = fill;
			// The brush is owned by this group.
			this.fill.SetOwner(this);
		}

		/// <summary>
		/// Gets a list of <see cref="DrawingElement"/> objects that this <see cref="Group"/> contains.
		/// </summary>
		public IEnumerable<DrawingElement> Drawings
		{
			get { return this.drawings; }
		}

		/// <summary>
		/// Adds a new <see cref="DrawingElement"/> to this <see cref="Group"/>.
		/// </summary>
		/// <param name="drawing">The <see cref="DrawingElement"/> to be added.</param>
		///<exception cref="ArgumentNullException"><c>drawing</c> is <c>null</c>.</exception>
		public void Add(DrawingElement drawing)
		{
			Guard.AssertNotNull(drawing, nameof(drawing));

			// Detaching first keeps an element from sitting in two collections at once.
			drawing.ParentCollection?.Remove(drawing);

			this.drawings.Add(drawing);

			// Children already anchored to TopLeftCorner keep their coordinates as group-relative.
			if (IsTopLeftFloating(drawing))
				return;

			// IsSameAnchor is true only when both layouts are floating, so both casts hold.
			// Example: group at (100, 50) and child at (130, 80) become a child at (30, 30).
			if (IsSameAnchor(drawing))
			{
				FloatingLayout groupLayout = (FloatingLayout)this.Layout;
				((FloatingLayout)drawing.Layout).Offset(-groupLayout.HorizontalPosition.Value, -groupLayout.VerticalPosition.Value);
			}
			else
			{
				// With a different anchor the child's position is dropped and it is placed at the
				// group's top-left corner, keeping its size.
				drawing.Layout = new FloatingLayout(new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner),
					new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner),
					drawing.Layout.Size);
			}
		}

		/// <summary>
		/// Removes the specified <see cref="DrawingElement"/> from this <see cref="Group"/>.
		/// </summary>
		/// <param name="drawing">The <see cref="DrawingElement"/> to remove.</param>
		/// <exception cref="ArgumentException">This <see cref="Group"/> is not floating.</exception>
		public void Remove(DrawingElement drawing)
		{
			// An inline group throws even when drawing is null.
			if (!this.Layout.IsFloating)
				throw new ArgumentException(StringResources.GetString(-985393144));

			if (drawing == null)
				return;

			if (this.drawings.Remove(drawing))
			{
				// This moves the child to the group's parent collection and adds back the group's
				// offset, reversing what Add subtracted.
				this.ParentCollection?.Add(drawing);

				if (this.Layout is FloatingLayout floating)
					((FloatingLayout)drawing.Layout).Offset(floating.HorizontalPosition.Value, floating.VerticalPosition.Value);
			}
		}

		/// <summary>
		/// Creates a new <see cref="Group"/> instance that is a copy (clone) of this instance.
		/// </summary>
		/// <param name="cloneDescendants">A value indicating whether <see cref="Group"/> descendants should be cloned.</param>
		/// <returns>A newly created <see cref="Group"/> that is a copy of this instance.</returns>
		public new Group Clone(bool cloneDescendants)
		{
			return (Group) base.Clone(cloneDescendants);
		}

		/// <summary>
		/// True for normalized angles in [45, 135) or [225, 315). Example: 90 and 270 give true, 0
		/// and 180 give false.
		/// </summary>
		private static bool WidthHeightSwapped(double rotation)
		{
			double normalizedRotation = AngleMath.Normalize(rotation);
			return normalizedRotation >= 45 && (normalizedRotation < 135 || normalizedRotation >= 225 && normalizedRotation < 315);
		}

		internal void ArrangeChildren(bool includingGroupDescendants)
		{
			// An empty group collapses to zero size.
			if (this.drawings.Count == 0)
			{
				this.Layout.Size = new Size(0, 0);
			}
			else
			{
				Layout layout = this.Layout;

				LayoutBounds bounds = this.drawings.GetBounds();

				// The extremes are seeded so the first child sets all four extents.
				double xMin = double.MaxValue;
				double xMax = double.MinValue;
				double yMin = double.MaxValue;
				double yMax = double.MinValue;
				double eachXMin, eachXMax, eachYMin, eachYMax;
				double eachX, eachY, eachWidth, eachHeight;
				foreach (DrawingElement item in this.drawings)
				{
					if (includingGroupDescendants)
					{
						// When recursing, nested groups are refit first so their sizes are current
						// before they are measured.
						if (item is Group group)
							group.ArrangeChildren(includingGroupDescendants);
					}

					// Every child must have a FloatingLayout; the cast throws otherwise.
					FloatingLayout floatingLayout = (FloatingLayout)item.Layout;
					eachX = floatingLayout.HorizontalPosition.Value;
					eachY = floatingLayout.VerticalPosition.Value;
					eachWidth = floatingLayout.Size.Width;
					eachHeight = floatingLayout.Size.Height;
					// A quarter-turned child takes up its swapped box around the same center.
					// Example: 100x40 at (0, 0) becomes 40x100 at (30, -30).
					if (WidthHeightSwapped(floatingLayout.Transform.Rotation))
					{
						eachX += (eachWidth - eachHeight) / 2;
						eachY += (eachHeight - eachWidth) / 2;
						double temp = eachWidth;
						eachWidth = eachHeight;
						eachHeight = temp;
					}

					eachXMin = eachX;
					eachYMin = eachY;
					eachXMax = eachX + eachWidth;
					eachYMax = eachY + eachHeight;

					if (xMin > eachXMin)
						xMin = eachXMin;
					if (yMin > eachYMin)
						yMin = eachYMin;
					if (xMax < eachXMax)
						xMax = eachXMax;
					if (yMax < eachYMax)
						yMax = eachYMax;
				}

				// The extents are made relative to the bounds origin before the shift is computed.
				xMin -= bounds.GetX();
				yMin -= bounds.GetY();
				xMax -= bounds.GetX();
				yMax -= bounds.GetY();

				// Shift drawings inside group.
				double deltaX = bounds.GetX() - xMin;
				double deltaY = bounds.GetY() - yMin;
				// The shift is applied only when nonzero, and it re-anchors every child to
				// TopLeftCorner with an absolute position.
				if (deltaX != 0 || deltaY != 0)
				{
					foreach (DrawingElement drawing in this.drawings)
					{
						FloatingLayout floatingLayout = (FloatingLayout)drawing.Layout;
						floatingLayout.HorizontalPosition = new HorizontalPosition(HorizontalPositionAnchor.TopLeftCorner, floatingLayout.HorizontalPosition.Value - deltaX, HorizontalPositionType.Absolute);
						floatingLayout.VerticalPosition = new VerticalPosition(VerticalPositionAnchor.TopLeftCorner, floatingLayout.VerticalPosition.Value - deltaY, VerticalPositionType.Absolute);
					}
				}

				// Calculate new width and height of the group.
				double groupInitialWidth = bounds.GetWidth();
				// Captured before bounds are overwritten, because the scaling below needs the old
				// extent.
				double groupInitialHeight = bounds.GetHeight();

				bounds.SetX(xMin);
				bounds.SetY(yMin);
				bounds.SetWidth(xMax - xMin);
				bounds.SetHeight(yMax - yMin);

				// With both sizes zero, the group takes the child extent. With one size zero, that
				// side follows the extent's aspect ratio. Example: height 50 and extent 200x100
				// give width 100.
				if (layout.Size.Width == 0 && layout.Size.Height == 0)
				{
					layout.Size = new Size(bounds.GetWidth(), bounds.GetHeight());
				}
				else if (layout.Size.Width == 0)
				{
					layout.Size = new Size((layout.Size.Height / bounds.GetHeight()) * bounds.GetWidth(), layout.Size.Height);
				}
				else if (layout.Size.Height == 0)
				{
					layout.Size = new Size(layout.Size.Width, (layout.Size.Width / bounds.GetWidth()) * bounds.GetHeight());
				}
				else
				{
					// Otherwise each side scales by how much the child extent changed. Example:
					// width 300 with the extent going from 200 to 250 gives 375.
					layout.Size = new Size((layout.Size.Width * bounds.GetWidth()) / groupInitialWidth,
						(layout.Size.Height * bounds.GetHeight()) / groupInitialHeight);
				}

				// A non-recursive call propagates upward so ancestor groups refit to this group's
				// new size.
				if (!includingGroupDescendants)
				{
					if (this.Parent is Group group)
						group.ArrangeChildren(includingGroupDescendants);
				}
			}
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			Group group = new Group(document);
			// The copy gets no child bounds and no children here; only a present revision is
			// cloned.
			group.SetRevision(this.GetRevision()?.Clone());
			return group;
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.VisitGroup(this);
		}

		internal override IEnumerable<ElementType> GetElementTypes(ElementCollection notUsed)
		{
			// All possible elements within Group.
			yield return ElementType.Picture;
			yield return ElementType.Shape;
			yield return ElementType.Group;
			yield return ElementType.TextBox;
			yield return ElementType.PreservedDrawingElement;
		}

		/// <summary>
		/// True only when both axes are anchored to TopLeftCorner.
		/// </summary>
		internal static bool IsTopLeftFloating(DrawingElement drawingElement)
		{
			if (drawingElement.Layout is FloatingLayout floatingLayout)
			{
				if (floatingLayout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner
					&& floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner)
					return true;
			}
			return false;
		}

		internal bool IsSameAnchor(DrawingElement drawing)
		{
			// A non-floating group never shares an anchor.
			if (!(this.Layout is FloatingLayout floatingLayout))
				return false;

			if (drawing.Layout is FloatingLayout drawingFloatingLayout)
			{
				if (drawingFloatingLayout.HorizontalPosition.RelativeTo == floatingLayout.HorizontalPosition.RelativeTo
					&& drawingFloatingLayout.VerticalPosition.RelativeTo == floatingLayout.VerticalPosition.RelativeTo)
					return true;
			}
			return false;
		}

		/// <summary>
		/// For each side, the padding comes from the child whose padded edge lies farthest out, and
		/// ties keep the earlier child. An empty group gives zero padding.
		/// </summary>
		internal override Padding GetPadding()
		{
			double xMin = double.MaxValue;
			double xMax = double.MinValue;
			double yMin = double.MaxValue;
			double yMax = double.MinValue;
			double leftPadding = 0;
			double topPadding = 0;
			double rightPadding = 0;
			double bottomPadding = 0;

			foreach (DrawingElement drawingElement in this.drawings)
			{
				Padding padding = drawingElement.GetPadding();
				double relativePaddingLeft = padding.Left;
				double relativePaddingTop = padding.Top;
				double relativePaddingRight = padding.Right;
				double relativePaddingBottom = padding.Bottom;

				FloatingLayout drawingFloatingLayout = (FloatingLayout)drawingElement.Layout;
				double drawingWidth = drawingFloatingLayout.HorizontalPosition.Value;
				double drawingHeight = drawingFloatingLayout.VerticalPosition.Value;
				double drawingXMin = drawingWidth + drawingFloatingLayout.Size.Width;
				double drawingYMin = drawingHeight + drawingFloatingLayout.Size.Height;

				drawingWidth -= relativePaddingLeft;
				drawingHeight -= relativePaddingTop;
				drawingXMin += relativePaddingRight;
				drawingYMin += relativePaddingBottom;

				// A rotated child is turned about its center, and the extra reach of its
				// axis-aligned box is added to the padding. Example: 100x40 turned 90 degrees
				// gives 30 less on the left and right and 30 more on the top and bottom.
				if (drawingFloatingLayout.Transform.Rotation != 0)
				{
					BoundsRect rectangle = new BoundsRect(drawingWidth, drawingHeight, drawingXMin - drawingWidth, drawingYMin - drawingHeight);
					Matrix3x2 r = AngleMath.CreateRotation(drawingFloatingLayout.Transform.Rotation, rectangle.GetLeft() + (rectangle.GetWidth() / 2), rectangle.GetTop() + (rectangle.GetHeight() / 2));

					MatrixTransform.Apply(in r, ref rectangle);

					double rotatedLeft = rectangle.GetMinX();
					double rotatedTop = rectangle.GetMinY();
					double rotatedRight = rectangle.GetMaxX();
					double rotatedBottom = rectangle.GetMaxY();

					relativePaddingLeft -= rotatedLeft - drawingWidth;
					relativePaddingTop -= rotatedTop - drawingHeight;
					relativePaddingRight += rotatedRight - drawingXMin;
					relativePaddingBottom += rotatedBottom - drawingYMin;

					drawingWidth = rotatedLeft;
					drawingHeight = rotatedTop;
					drawingXMin = rotatedRight;
					drawingYMin = rotatedBottom;
				}

				if (xMin > drawingWidth)
				{
					leftPadding = relativePaddingLeft;
					xMin = drawingWidth;
				}

				if (yMin > drawingHeight)
				{
					topPadding = relativePaddingTop;
					yMin = drawingHeight;
				}

				if (xMax < drawingXMin)
				{
					rightPadding = relativePaddingRight;
					xMax = drawingXMin;
				}

				if (yMax < drawingYMin)
				{
					bottomPadding = relativePaddingBottom;
					yMax = drawingYMin;
				}
			}
			return new Padding(leftPadding, topPadding, rightPadding, bottomPadding);
		}

		#endregion

		#region IContentContainer Members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			// A group exposes exactly one content collection, its drawings.
			get	{ yield return this.drawings; }
		}

		#endregion

		#region IFillable Members

		Color IFillable.GetLineColor()
		{
			// A group has no line of its own, so its line color is always empty.
			return Color.Empty;
		}

		Brush IFillable.GetFill()
		{
			return this.Fill;
		}

		void IFillable.SetFill(Brush brush)
		{
			SetFill(brush);
		}

		#endregion

		// This property isn't used anymore and is kept only for backward compatibility. Group layout is no longer custom.
		/// <summary>
		/// This property is no longer used and will be removed in future versions.
		/// </summary>
		[Obsolete("The internal implementation of Group layout was changed and this property has no longer any effect.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public bool IsCustomSize
		{
			get { return this.isCustomSize; }
			set { this.isCustomSize = value; }
		}
	}
}
