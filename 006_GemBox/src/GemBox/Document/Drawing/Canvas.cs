/*
 * A canvas is a shape that keeps its own collection of drawing elements and stores their positions
 * relative to itself. Add takes a drawing out of its old parent, stores it, and turns its floating
 * position into canvas-local coordinates. Remove gives the drawing back to the canvas's parent
 * collection and shifts it back by the canvas offset. The collection made in each constructor
 * supplies the enumerable drawings and the content view.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Document.Drawing
{
	public sealed class Canvas : 
		Shape, 
		IContentElement
	{
		private readonly DrawingElementCollection drawingCollection;

		internal Canvas(DocumentModel document) : 
		base(document)
		{
			this.drawingCollection = new DrawingElementCollection(this);
		}

		public Canvas(DocumentModel document, Layout layout) : 
		base(document, ShapeType.Rectangle, layout)
		{
			this.drawingCollection = new DrawingElementCollection(this);
		}

		public Canvas(DocumentModel document, Layout layout, IEnumerable<DrawingElement> items) : 
		this(document, layout)
		{
			// Each item goes through Add, so it is detached from its old parent and repositioned
			// one at a time.
			ArgumentValidator.CheckNotNull(items, ResourceStrings.GetString(-1865332260));
			foreach (DrawingElement drawing in items)
			{
				Add(drawing);
			}
		}

		/// <summary>
		/// Forwards the params array to the enumerable overload, so a null array fails the same
		/// null check.
		/// </summary>
		public Canvas(DocumentModel document, Layout layout, params DrawingElement[] items) : 
		this(document, layout, (IEnumerable<DrawingElement>)items)
		{
		}

		internal DrawingElementCollection GetDrawingCollection()
		{
			return this.drawingCollection;
		}

		public override ElementType ElementType
		{
			get
			{
				return ElementType.Canvas;
			}
		}

		internal override IEnumerable<ElementType> GetAllowedElementTypes(ElementCollection collection)
		{
			yield return ElementType.Picture;
			yield return ElementType.Shape;
			yield return ElementType.Group;
			yield return ElementType.TextBox;
			yield return ElementType.PreservedDrawingElement;
			yield break;
		}

		public IEnumerable<DrawingElement> Drawings
		{
			get
			{
				return this.GetDrawingCollection();
			}
		}

		/// <summary>
		/// Returns true only for a floating layout anchored to the top-left corner on both axes;
		/// any other layout returns false.
		/// </summary>
		internal static bool IsTopLeftAnchored(DrawingElement drawing)
		{
			FloatingLayout floatingLayout = drawing.Layout as FloatingLayout;
			if (floatingLayout != null)
			{
				if (floatingLayout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner)
				{
					return floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false unless both the canvas and the drawing have floating layouts with the same
		/// anchor on each axis.
		/// </summary>
		internal bool HasMatchingAnchor(DrawingElement drawing)
		{
			FloatingLayout floatingLayout = this.Layout as FloatingLayout;
			if (floatingLayout == null)
			{
				return false;
			}
			FloatingLayout floatingLayout2 = drawing.Layout as FloatingLayout;
			if (floatingLayout2 != null)
			{
				if (floatingLayout2.HorizontalPosition.RelativeTo == floatingLayout.HorizontalPosition.RelativeTo)
				{
					return floatingLayout2.VerticalPosition.RelativeTo == floatingLayout.VerticalPosition.RelativeTo;
				}
			}
			return false;
		}

		public void Add(DrawingElement drawing)
		{
			ArgumentValidator.CheckNotNull(drawing, ResourceStrings.GetString(-1865333923));
			ElementCollection parentCollection = drawing.ParentCollection;
			if (parentCollection != null)
			{
				// The drawing leaves its previous collection first, so it belongs to one parent at
				// a time.
				parentCollection.Remove(drawing);
			}
			this.GetDrawingCollection().Add(drawing);
			// A drawing anchored to the top-left corner is taken as already canvas-local and keeps
			// its position.
			if (Canvas.IsTopLeftAnchored(drawing))
			{
				return;
			}
			// With matching anchors the canvas position is subtracted: a canvas at (100, 50) and a
			// drawing at (120, 70) leave the drawing at (20, 20).
			if (this.HasMatchingAnchor(drawing))
			{
				FloatingLayout floatingLayout = this.Layout as FloatingLayout;
				((FloatingLayout)drawing.Layout).Offset(-floatingLayout.HorizontalPosition.Value, -floatingLayout.VerticalPosition.Value);
				return;
			}
			// Any other layout is replaced by a top-left anchor at zero points, keeping the
			// drawing's size.
			drawing.Layout = new FloatingLayout(new HorizontalPosition(0.0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner), new VerticalPosition(0.0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner), drawing.Layout.Size);
		}

		public void Remove(DrawingElement drawing)
		{
			// A null drawing, or one not held by this canvas, is ignored.
			if (drawing == null || !this.GetDrawingCollection().Remove(drawing))
			{
				return;
			}
			ElementCollection parentCollection = base.ParentCollection;
			if (parentCollection != null)
			{
				parentCollection.Add(drawing);
			}
			// Adds the canvas offset back, which undoes the shift made by Add for matching
			// anchors.
			FloatingLayout floatingLayout = this.Layout as FloatingLayout;
			if (floatingLayout != null)
			{
				((FloatingLayout)drawing.Layout).Offset(floatingLayout.HorizontalPosition.Value, floatingLayout.VerticalPosition.Value);
			}
		}

		public new Canvas Clone(bool cloneDescendants)
		{
			return (Canvas)base.Clone(cloneDescendants);
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			Canvas canvas = new Canvas(document);
			// The new canvas gets cloned fill and outline formats, or none where this canvas has
			// none.
			canvas.SetFillFormat(this.GetFillFormat()?.Clone());
			canvas.SetOutlineFormat(this.GetOutlineFormat()?.Clone());
			return canvas;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.VisitShape(this);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		IEnumerable<ElementCollection> IContentElement.Content
		{
			get
			{
				// The drawing collection is the only child content this canvas exposes.
				yield return this.GetDrawingCollection();
				yield break;
			}
		}
	}
}
