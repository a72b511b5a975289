using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GemBox.Document.Drawing
{
	/// <summary>
	/// Represents a floating group drawing element.
	/// </summary>
	// ยง17.3.3.8 grpSp (Group)
	// http://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.wordprocessing.group.aspx
	public class Group : DrawingElement, IContentElement, IFillable
	{
		/// <summary>
		/// Null until Fill is first read or SetFill is called; the getter then stores a default
		/// brush, so reading Fill also marks it as set.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Brush fill;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object tag;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DrawingCollection drawings;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isCustomSize;

		internal Group(DocumentModel document)
			: base(document)
		{
			this.drawings = new DrawingCollection(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="layout">The layout of this drawing element.</param>
		public Group(DocumentModel document, Layout layout)
			: base(document, layout)
		{
			this.drawings = new DrawingCollection(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class, with items to be initially added.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="layout">The layout of this drawing element.</param>
		/// <param name="items">The drawing element items to be initially added.</param>
		public Group(DocumentModel document, Layout layout, IEnumerable<DrawingElement> items)
			: this(document, layout)
		{
			// Each item goes through Add, so it is detached from any earlier collection and gets a
			// top-left floating layout.
			foreach (var item in items)
				this.Add(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Group"/> class, with items to be initially added.
		/// </summary>
		/// <param name="document">The owner document.</param>
		/// <param name="layout">The layout of this drawing element.</param>
		/// <param name="items">The drawing element items to be initially added.</param>
		public Group(DocumentModel document, Layout layout, params DrawingElement[] items)
			: this(document, layout, (IEnumerable<DrawingElement>) items)
		{
		}

		internal object GetTag()
		{
			return this.tag;
		}

		internal void SetTag(object value)
		{
			this.tag = value;
		}

		internal DrawingCollection GetDrawings()
		{
			return this.drawings;
		}

		/// <summary>
		/// Gets the element type.
		/// </summary>
		public override ElementType ElementType
		{
			get { return ElementType.Group; }
		}

		/// <summary>
		/// Gets the fill style.
		/// </summary>
		// Equivalent to DrawingML's same named element and attributes.
		public Brush Fill
		{
			get
			{
				if (this.fill == null)
					this.SetFill(new Brush(BrushPresets.Default));

				return this.fill;
			}
		}

		internal void SetFill(Brush value)
		{
			// A null value means explicitly no fill and is stored as an empty brush, which differs
			// from the default brush the Fill getter creates.
			var newValue = value ?? new Brush(BrushPresets.Empty);

			this.fill = newValue;
			// The brush is owned by this group.
			this.fill.SetOwner(this);
		}

		/// <summary>
		/// Gets the contained drawing elements.
		/// </summary>
		public IEnumerable<DrawingElement> Drawings
		{
			get { return this.GetDrawings(); }
		}

		/// <summary>
		/// When true, size computations use the stored Layout.Size of this group instead of
		/// recomputing it from the children.
		/// </summary>
		public bool IsCustomSize
		{
			get { return this.isCustomSize; }
			set { this.isCustomSize = value; }
		}

		/// <summary>
		/// Adds a drawing element to this group.
		/// </summary>
		/// <param name="drawing">The drawing element to be added.</param>
		public void Add(DrawingElement drawing)
		{
			// Detach first so the drawing belongs to only one collection at a time.
			drawing.ParentCollection?.Remove(drawing);

			this.GetDrawings().Add(drawing);

			// A layout already anchored at the top-left corner is kept, because its offsets are
			// already relative to the group.
			if (IsTopLeftFloating(drawing))
				return;

			// Any other layout is replaced by one at the group origin (0, 0) that keeps the size.
			// The size computations cast every child layout to FloatingLayout.
			drawing.Layout =
				new FloatingLayout(
					new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner),
					new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner),
					drawing.Layout.Size
				);
		}

		/// <summary>
		/// Removes a drawing element from this group.
		/// </summary>
		/// <param name="drawing">The drawing element to be removed.</param>
		/// <exception cref="ArgumentException">The group element is not a floating drawing element.</exception>
		public void Remove(DrawingElement drawing)
		{
			// The check runs before any collection is touched, so a failed call leaves the drawing
			// inside the group.
			if (!this.Layout.IsFloating)
				throw new ArgumentException(Resources.YouCanAddItemsInsideOnlyFloatingGroup);

			this.GetDrawings().Remove(drawing);
			// The drawing moves to the collection that holds this group. If there is none, it ends
			// up detached, but its layout is still converted.
			this.ParentCollection?.Add(drawing);

			// Calculate offset layout for group's drawing element.
			var groupFloatingLayout = (FloatingLayout) this.Layout;
			var drawingFloatingLayout = (FloatingLayout) drawing.Layout;
			// Child offsets are relative to the group. Adding the group's offsets gives a position
			// in the group's anchor: a group at 100pt with a child at 20pt gives 120pt.
			drawing.Layout =
				new FloatingLayout(
					new HorizontalPosition(
						groupFloatingLayout.HorizontalPosition.RelativeTo,
						groupFloatingLayout.HorizontalPosition.Value + drawingFloatingLayout.HorizontalPosition.Value,
						groupFloatingLayout.HorizontalPosition.PositionType
					),
					new VerticalPosition(
						groupFloatingLayout.VerticalPosition.RelativeTo,
						groupFloatingLayout.VerticalPosition.Value + drawingFloatingLayout.VerticalPosition.Value,
						groupFloatingLayout.VerticalPosition.PositionType
					),
					drawingFloatingLayout.Size
				);
		}

		/// <summary>
		/// Creates a new <see cref="Group"/> that is a copy of the current instance.
		/// </summary>
		/// <param name="cloneDescendants">
		/// Specifies whether to clone this element's content which has <see cref="IContentElement"/> as ancestor, such as the content of its children and descendants.
		/// </param>
		/// <returns>A new <see cref="Group"/> that is a copy of this instance.</returns>
		public new Group Clone(bool cloneDescendants)
		{
			return (Group) base.Clone(cloneDescendants);
		}

		internal void UpdateSize()
		{
			// This overwrites the stored size, so nested groups are updated only when IsCustomSize
			// is false.
			this.Layout.Size = this.ComputeContentSize();
		}

		internal Size ComputeContentSize()
		{
			// An empty group is 0 x 0. This also avoids the null that FindDrawingWithComparer
			// returns when there are no drawings.
			if (this.GetDrawings().Count == 0)
				return new Size(0, 0);

			// ยง20.4.2.20 group-position: "Starting horizontal position in the children's coordinate space".
			var minHorizontalPositionDrawing =
				this.FindDrawingWithComparer((d1, d2) => (((FloatingLayout) d1.Layout).HorizontalPosition.Value + GetDrawingSize(d1).Width).CompareTo(((FloatingLayout) d2.Layout).HorizontalPosition.Value + GetDrawingSize(d2).Width));

			// ยง20.4.2.20 group-position: "Starting vertical position in the children's coordinate space".
			var minVerticalPositionDrawing =
				this.FindDrawingWithComparer((d1, d2) => (((FloatingLayout) d1.Layout).VerticalPosition.Value + GetDrawingSize(d1).Height).CompareTo(((FloatingLayout) d2.Layout).VerticalPosition.Value + GetDrawingSize(d2).Height));

			// For 'Group' drawing element calculate its size.
			var minHorizontalPositionGroupDrawing = minHorizontalPositionDrawing as Group;
			// A nested group without a custom size is measured from its own children; any other
			// drawing uses its stored size.
			var drawingSize = minHorizontalPositionGroupDrawing != null && !minHorizontalPositionGroupDrawing.IsCustomSize
				? minHorizontalPositionGroupDrawing.ComputeContentSize() : minHorizontalPositionDrawing.Layout.Size;

			var minVerticalPositionGroupDrawing = minVerticalPositionDrawing as Group;
			var drawingSizeOffset = minVerticalPositionGroupDrawing != null && !minVerticalPositionGroupDrawing.IsCustomSize
				? minVerticalPositionGroupDrawing.ComputeContentSize() : minVerticalPositionDrawing.Layout.Size;

			// Each extent is the offset plus the size of the chosen drawing. For example, x = 50pt
			// with a width of 100pt gives 150pt.
			return new Size(
				((FloatingLayout) minHorizontalPositionDrawing.Layout).HorizontalPosition.Value + drawingSize.Width,
				((FloatingLayout) minVerticalPositionDrawing.Layout).VerticalPosition.Value + drawingSizeOffset.Height
			);
		}

		private static Size GetDrawingSize(DrawingElement drawing)
		{
			var group = drawing as Group;
			return group != null && !group.IsCustomSize ? group.ComputeContentSize() : drawing.Layout.Size;
		}

		/// <summary>
		/// Returns the floating drawing that the comparer ranks highest. On a tie the earlier
		/// drawing stays. Returns null when no drawing is floating.
		/// </summary>
		private DrawingElement FindDrawingWithComparer(Comparison<DrawingElement> comparer)
		{
			var drawing = this.GetDrawings().FirstOrDefault(d => d.Layout.IsFloating);
			if (drawing == null)
				return null;

			// The scan also refreshes the size of nested groups as a side effect.
			for (int i = 1; i < this.GetDrawings().Count; i++)
			{
				var drawingItem = this.GetDrawings()[i];

				// For 'Group' drawing element calculate its size.
				var groupDrawingItem = drawingItem as Group;
				if (groupDrawingItem != null && !groupDrawingItem.IsCustomSize)
					groupDrawingItem.UpdateSize();

				// Preserved elements never become candidates, but this check comes after the
				// nested group refresh.
				if (drawingItem is PreservedDrawingElement)
					continue;

				// Only a strictly greater result replaces the current drawing, so the first of
				// equal drawings wins.
				if (comparer(drawingItem, drawing) > 0)
					drawing = drawingItem;
			}

			return drawing;
		}

		/// <summary>
		/// Computes the group element padding from the outline widths of the contained shapes.
		/// </summary>
		/// <returns>Group element padding.</returns>
		internal Padding ComputePadding()
		{
			// Outline widths are halved because half of a stroke lies outside the shape edge, so a
			// 2pt outline gives 1pt of padding. An empty group yields null drawings here, which
			// count as width 0.
			var horizontalMinDrawing = this.FindDrawingWithComparer((el1, el2) => this.GetShapeLikeElementOutlineWidth(el1).CompareTo(this.GetShapeLikeElementOutlineWidth(el2)));
			var verticalMinDrawing = this.FindDrawingWithComparer((el1, el2) => this.GetShapeLikeElementOutlineWidth(el1).CompareTo(this.GetShapeLikeElementOutlineWidth(el2)));
			var horizontalMaxDrawing = this.FindDrawingWithComparer((el1, el2) => (this.GetShapeLikeElementOutlineWidth(el2) * -1).CompareTo(this.GetShapeLikeElementOutlineWidth(el1) * -1));
			var verticalMaxDrawing = this.FindDrawingWithComparer((el1, el2) => (this.GetShapeLikeElementOutlineWidth(el2) * -1).CompareTo(this.GetShapeLikeElementOutlineWidth(el1) * -1));

			// left, top, right, bottom
			return new Padding(this.GetShapeLikeElementOutlineWidth(horizontalMinDrawing) / 2,
				this.GetShapeLikeElementOutlineWidth(verticalMinDrawing) / 2,
				this.GetShapeLikeElementOutlineWidth(horizontalMaxDrawing) / 2,
				this.GetShapeLikeElementOutlineWidth(verticalMaxDrawing) / 2);
		}

		/// <summary>
		/// Only Shape outlines count. Pictures, text boxes, groups, preserved elements and null all
		/// give 0. Reading Outline gives a shape that has none a default pen.
		/// </summary>
		private double GetShapeLikeElementOutlineWidth(DrawingElement drawingElement)
		{
			var shape = drawingElement as Shape;
			if (shape != null)
				return shape.Outline.Width;

			return 0;
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			// Creates an empty group for the target document that carries a copy of the revision;
			// no drawings are added here.
			return new Group(document)
			{
				Revision = this.Revision?.Clone()
			};
		}

		internal override void Accept(IElementVisitor visitor)
		{
			visitor.Visit(this);
		}

		internal override IEnumerable<ElementType> GetElementTypes(ElementCollection elementCollection)
		{
			// These are the element types allowed in a group's drawing collection.
			yield return ElementType.Picture;
			yield return ElementType.Shape;
			yield return ElementType.Group;
			yield return ElementType.TextBox;
			yield return ElementType.PreservedDrawingElement;
		}

		internal static bool IsTopLeftFloating(DrawingElement drawingElement)
		{
			var floatingLayout = drawingElement.Layout as FloatingLayout;
			// Both anchors must be TopLeftCorner. Inline layouts and other anchors return false.
			if (floatingLayout != null && floatingLayout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner &&
				floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner)
			{
				return true;
			}
			return false;
		}

		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				// A group exposes exactly one content collection: its drawings.
				yield return this.GetDrawings();
			}
		}

		Color IFillable.GetDefaultFillColor()
		{
			// A group has no default fill color of its own.
			return Color.Empty;
		}

		void IFillable.SetFillProperty(Brush value)
		{
			this.SetFill(value);
		}
	}
}
