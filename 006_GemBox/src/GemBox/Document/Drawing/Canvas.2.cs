/*
 * Implements a canvas shape that holds its own collection of drawing elements and keeps their
 * floating positions relative to the canvas. Add first detaches a drawing from any earlier parent
 * collection and stores it in the canvas collection. It then rebases the drawing's layout: a
 * drawing anchored the same way as the canvas is shifted by the negated canvas offset, and any
 * other drawing not anchored at the top-left corner is pinned to 0,0 from the top-left corner.
 * Remove undoes this by handing the drawing back to the canvas's own parent collection and
 * shifting it by the positive canvas offset. Drawings, GetDrawingCollection and the
 * IContentElement content all expose the same collection instance.
 */
namespace GemBox.Document.Drawing;

#region Canvas

/// <summary>
/// Represents a drawing canvas.
/// </summary>
public sealed class Canvas : Shape, IContentElement
{
    /// <summary>
    /// Created once in every constructor, with this canvas as owner; every add, remove, enumeration
    /// and content path goes through this one instance.
    /// </summary>
    private readonly DrawingCollection drawings;

    #region Constructors

    /// <summary>
    /// Used by CreateCopy and takes no layout, so the copy's remaining state is applied afterwards
    /// through bzfc and byqi.
    /// </summary>
    internal Canvas(DocumentModel document) : base(document)
    {
        this.drawings = new DrawingCollection(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Canvas"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="layout">The layout.</param>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNotNullException"><paramref name="layout"/>.<see cref="Layout.ParentCollection"/> is not <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> and <paramref name="layout"/> don't belong to the same document.</exception>
    public Canvas(DocumentModel document, Layout layout) : base(document, ShapeType.Rectangle, layout)
    {
        // The canvas itself is built as a ShapeType.Rectangle shape with the given layout.
        this.drawings = new DrawingCollection(this);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Canvas"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="layout">The layout.</param>
    /// <param name="items">The items.</param>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNotNullException"><paramref name="layout"/>.<see cref="Layout.ParentCollection"/> is not <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> and <paramref name="layout"/> don't belong to the same document.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentEmptyException"><paramref name="items"/> is empty.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> contains a <c>null</c> item.</exception>
    /// <exception cref="ArgumentNotNullException">An item of <paramref name="items"/> has the <see cref="Element.ParentCollection"/> property set to a not <c>null</c> value.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> and an item of <paramref name="items"/> don't belong to the same document.</exception>
    public Canvas(DocumentModel document, Layout layout, System.Collections.Generic.IEnumerable<DrawingElement> items) : this(document, layout)
    {
        // The sequence is checked for null before iteration. Each item then goes through Add, so
        // null checks and reparenting apply one item at a time, and if an item throws, the earlier
        // items stay added.
        Guard.NotNull(items, nameof(items));

        foreach (DrawingElement drawing in items)
            this.Add(drawing);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Canvas"/> class.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <param name="layout">The layout.</param>
    /// <param name="items">The items.</param>
    /// <exception cref="ArgumentNullException"><paramref name="document"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="layout"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentNotNullException"><paramref name="layout"/>.<see cref="Layout.ParentCollection"/> is not <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> and <paramref name="layout"/> don't belong to the same document.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentEmptyException"><paramref name="items"/> is empty.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="items"/> contains a <c>null</c> item.</exception>
    /// <exception cref="ArgumentNotNullException">An item of <paramref name="items"/> has the <see cref="Element.ParentCollection"/> property set to a not <c>null</c> value.</exception>
    /// <exception cref="ArgumentException"><paramref name="document"/> and an item of <paramref name="items"/> don't belong to the same document.</exception>
    public Canvas(DocumentModel document, Layout layout, params DrawingElement[] items) : this(document, layout, (System.Collections.Generic.IEnumerable<DrawingElement>)items)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the stored instance rather than a copy, so callers change the canvas contents
    /// directly.
    /// </summary>
    internal DrawingCollection GetDrawingCollection() => this.drawings;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the element type of the canvas.
    /// </summary>
    public override ElementType ElementType => ElementType.Canvas;

    /// <summary>
    /// Lists the child element types a canvas accepts. The parent argument is not used, so the
    /// answer is the same wherever the canvas sits.
    /// </summary>
    internal override System.Collections.Generic.IEnumerable<ElementType> GetElementTypes(ElementCollection parent)
    {
        yield return ElementType.Picture;
        yield return ElementType.Shape;
        yield return ElementType.Group;
        yield return ElementType.TextBox;
        yield return ElementType.PreservedDrawingElement;
    }

    /// <summary>
    /// Gets the drawings.
    /// </summary>
    /// <value>
    /// The drawings.
    /// </value>
    public System.Collections.Generic.IEnumerable<DrawingElement> Drawings => this.GetDrawingCollection();

    /// <summary>
    /// True only for a floating layout anchored to the top-left corner on both axes; inline or
    /// differently anchored layouts give false, and Add then rebases them.
    /// </summary>
    internal static bool IsAtTopLeft(DrawingElement drawing)
    {
        return drawing.Layout is FloatingLayout floatingLayout &&
               floatingLayout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner &&
               floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner;
    }

    /// <summary>
    /// Compares anchors per axis, not offset values, so any offsets match as long as both anchors
    /// agree. A canvas without a floating layout never matches.
    /// </summary>
    internal bool IsSameAnchor(DrawingElement drawing)
    {
        if (this.Layout is not FloatingLayout floatingLayout)
            return false;

        return drawing.Layout is FloatingLayout drawingFloatingLayout &&
               drawingFloatingLayout.HorizontalPosition.RelativeTo == floatingLayout.HorizontalPosition.RelativeTo &&
               drawingFloatingLayout.VerticalPosition.RelativeTo == floatingLayout.VerticalPosition.RelativeTo;
    }

    /// <summary>
    /// Adds a drawing to the current canvas.
    /// </summary>
    /// <param name="drawing">The drawing.</param>
    /// <exception cref="ArgumentNullException"><paramref name="drawing"/> is <c>null</c>.</exception>
    /// <exception cref="ArgumentException"><paramref name="drawing"/> and the current canvas don't belong to the same document.</exception>
    public void Add(DrawingElement drawing)
    {
        Guard.NotNull(drawing, nameof(drawing));

        // Detaching first keeps the drawing from belonging to two collections at once; a drawing
        // already in this canvas is removed and added again.
        drawing.ParentCollection?.Remove(drawing);
        this.GetDrawingCollection().Add(drawing);

        // Drawings anchored to the top-left corner on both axes keep their layout unchanged.
        if (!IsAtTopLeft(drawing))
        {
            if (this.IsSameAnchor(drawing))
            {
                // These casts hold because IsSameAnchor returns true only when both layouts are
                // FloatingLayout. byut receives the canvas offsets negated; for a canvas at 100
                // and 50 it is passed -100 and -50.
                FloatingLayout canvasLayout = (FloatingLayout)this.Layout!;
                ((FloatingLayout)drawing.Layout!).byut(-canvasLayout.HorizontalPosition.Value, -canvasLayout.VerticalPosition.Value);
            }
            else
            {
                // A drawing with a different anchor or a non-floating layout is reset to 0,0
                // points from the top-left corner, and only its size is kept.
                drawing.Layout = new FloatingLayout(new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner),
                                                    new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner),
                                                    drawing.Layout!.Size);
            }
        }
    }

    /// <summary>
    /// Removes a drawing from the current canvas.
    /// </summary>
    /// <param name="drawing">The drawing.</param>
    public void Remove(DrawingElement drawing)
    {
        // A null drawing, or one not held by this canvas, is ignored without an error; only a
        // successful removal leads to reparenting.
        if (drawing != null && this.GetDrawingCollection().Remove(drawing))
        {
            // The drawing moves into the collection that holds the canvas; if the canvas has no
            // parent, the drawing stays detached.
            this.ParentCollection?.Add(drawing);

            // Mirrors Add by passing the positive canvas offsets to byut. A same-anchor drawing
            // added to and removed from a canvas at 100 and 50 is given -100 and -50, then 100 and
            // 50.
            if (this.Layout is FloatingLayout floatingLayout)
                ((FloatingLayout)drawing.Layout!).byut(floatingLayout.HorizontalPosition.Value, floatingLayout.VerticalPosition.Value);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a copy of the current <see cref="Canvas"/>.
    /// </summary>
    /// <param name="cloneDescendants"><c>True</c> to clone descendants; <c>false</c> to clone only the instance itself.</param>
    /// <returns>A copy of the current <see cref="Canvas"/>.</returns>
    public Canvas Clone(bool cloneDescendants) => (Canvas)base.Clone(cloneDescendants);

    internal override Element CreateCopy(DocumentModel document)
    {
        // Creates an empty canvas in the target document; CreateCopy itself adds no drawings.
        Canvas clone = new(document);
        // Each value is passed on only when present; a null result from bzfd or byqp is passed as
        // null.
        clone.bzfc(this.bzfd()?.__n8325ef09ea8aa1829c1aafc0());
        clone.byqi(this.byqp()?.aowa());
        return clone;
    }

    /// <summary>
    /// The cast to Shape makes the visitor handle the canvas through its Shape overload, the same
    /// as any other shape.
    /// </summary>
    internal override void Accept(ElementVisitor visitor) => visitor.__n4f51b87dd30c2c93a04ebbd2((Shape)this);

    System.Collections.Generic.IEnumerable<ElementCollection> IContentElement.Content
    {
        get
        {
            // The canvas exposes exactly one content collection, which holds its drawings.
            yield return this.GetDrawingCollection();
        }
    }

    #endregion
}

#endregion
