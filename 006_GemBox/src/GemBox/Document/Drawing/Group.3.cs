using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace GemBox.Document.Drawing
{
    /// <summary>
    /// Represents the drawing group.
    /// </summary>
    public partial class Group : DrawingElement, IContentElement, IBackground
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Group" /> class with the document.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        internal Group(DocumentModel document) : base(document)
        {
            // Every constructor creates the content collection with this group as its owner.
            content = new DrawingElementCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Group" /> class with the document and layout.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        /// <param name="layout">The layout of the drawing element.</param>
        /// <exception cref="ArgumentNullException"><paramref name="layout"/> is a null reference.</exception>
        /// <remarks><see cref="InlineLayout" />, <see cref="FloatingLayout" /> and <see cref="ClippedLayout" /> are supported.</remarks>
        public Group(DocumentModel document, Layout layout) : base(document, layout)
        {
            content = new DrawingElementCollection(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group" /> class with the document, layout and items in the drawing group.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        /// <param name="layout">The layout of the drawing element.</param>
        /// <param name="items">The items in the drawing group.</param>
        /// <exception cref="ArgumentNullException"><paramref name="layout"/> is a null reference.</exception>
        /// <remarks><see cref="InlineLayout" />, <see cref="FloatingLayout" /> and <see cref="ClippedLayout" /> are supported.</remarks>
        public Group(DocumentModel document, Layout layout, IEnumerable<DrawingElement> items) : this(document, layout)
        {
            // Items go through Add, so each is detached from its previous collection and
            // re-anchored; items must not be null.
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Group" /> class with the document, layout and items in the drawing group.
        /// </summary>
        /// <param name="document">The <see cref="DocumentModel"/> instance.</param>
        /// <param name="layout">The layout of the drawing element.</param>
        /// <param name="items">The items in the drawing group.</param>
        /// <exception cref="ArgumentNullException"><paramref name="layout"/> is a null reference.</exception>
        /// <remarks><see cref="InlineLayout" />, <see cref="FloatingLayout" /> and <see cref="ClippedLayout" /> are supported.</remarks>
        public Group(DocumentModel document, Layout layout, params DrawingElement[] items) : this(document, layout, (IEnumerable<DrawingElement>)items)
        { }

        internal object BackgroundInternal => background;
        internal void SetBackgroundInternal(object value) { background = value; }

        internal DrawingElementCollection ContentCollection => content;

        /// <summary>
        /// Gets the element type of current instance.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Group; }
        }

        /// <summary>
        /// Gets the fill brush.
        /// </summary>
        public Brush Fill
        {
            // Reading before any fill is set creates a Default-color brush, while setting null
            // stores an Empty-color brush.
            get
            {
                if (fill == null)
                {
                    SetFillInternal(new Brush(ColorInfo.Default));
                }

                return fill;
            }
        }

        internal void SetFillInternal(Brush value)
        {
            var brush = value ?? new Brush(ColorInfo.Empty);
            fill = brush;
            fill.SetOwner(this);
        }

        /// <summary>
        /// Gets the drawing elements in the <see cref="Group"/>.
        /// </summary>
        public IEnumerable<DrawingElement> Drawings
        {
            get
            {
                return (IEnumerable<DrawingElement>)ContentCollection;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether to manually calculate a shape size.
        /// </summary>
        public bool IsCustomSize
        {
            // When false, content size queries recompute this group's size from its items and
            // overwrite Layout.Size.
            get { return isCustomSize; }
            set { isCustomSize = value; }
        }

        /// <summary>
        /// Adds a drawing element to the <see cref="Group"/>.
        /// </summary>
        /// <param name="drawing">The drawing element.</param>
        public void Add(DrawingElement drawing)
        {
            // The drawing is detached from its old collection first, so it is never in two
            // collections.
            drawing.ParentCollection?.Remove(drawing);
            ContentCollection.Add(drawing);

            // Drawings already floating against TopLeftCorner on both axes keep their position;
            // any other drawing is moved to 0,0 relative to the group, keeping its size but losing
            // its previous position.
            if (IsLayoutFloatingAndZeroRelativeTo(drawing))
                return;

            drawing.Layout = new FloatingLayout(new HorizontalPosition(0, LengthUnit.Point, HorizontalPositionAnchor.TopLeftCorner), new VerticalPosition(0, LengthUnit.Point, VerticalPositionAnchor.TopLeftCorner), drawing.Layout.Size);
        }

        /// <summary>
        /// Removes a drawing element from the <see cref="Group"/>.
        /// </summary>
        /// <param name="drawing">The drawing element.</param>
        /// <exception cref="ArgumentException">Group layout is not floating.</exception>
        public void Remove(DrawingElement drawing)
        {
            // The check comes before any change, so a non-floating group throws with its content
            // untouched.
            if (!Layout.IsFloating)
                throw new ArgumentException(nameof(Layout) + '.' + nameof(Layout.IsFloating) + " is false.");

            ContentCollection.Remove(drawing);
            // The drawing moves to the group's own parent collection; a group without a parent
            // only detaches it.
            ParentCollection?.Add(drawing);

            var groupLayout = (FloatingLayout)Layout;
            // The drawing's layout is cast to FloatingLayout. The group offset is added to the
            // drawing's offset; for example, a group at 100pt holding a drawing at 20pt puts the
            // drawing at 120pt on the group's anchor.
            var drawingLayout = (FloatingLayout)drawing.Layout;
            drawing.Layout = new FloatingLayout(new HorizontalPosition(groupLayout.HorizontalPosition.RelativeTo, groupLayout.HorizontalPosition.Value + drawingLayout.HorizontalPosition.Value, groupLayout.HorizontalPosition.PositionType),
                                                new VerticalPosition(groupLayout.VerticalPosition.RelativeTo, groupLayout.VerticalPosition.Value + drawingLayout.VerticalPosition.Value, groupLayout.VerticalPosition.PositionType),
                                                drawingLayout.Size);
        }

        /// <summary>
        /// Creates a new <see cref="Group"/> instance that is a copy of the current instance.
        /// </summary>
        /// <param name="cloneDescendants">Specifies whether to clone the group items.</param>
        public new Group Clone(bool cloneDescendants)
        {
            return (Group)base.Clone(cloneDescendants);
        }

        /// <summary>
        /// Fits drawing group to its content.
        /// </summary>
        internal void FitToContent()
        {
            // Replaces the stored size with the extent computed from the items.
            Layout.Size = GetContentSize();
        }

        /// <summary>
        /// Gets drawing group out contour.
        /// </summary>
        internal Size GetContentSize()
        {
            // An empty group has a 0 by 0 extent.
            if (content.Count == 0)
                return new Size(0, 0);

            // The width is the largest horizontal offset plus width among the items; for example,
            // an item at 40pt that is 30pt wide gives 70pt. The height is found the same way
            // vertically.
            var leftmostItem = GetXMostItem((item, rightmost) => (item.Layout.GetFloatingLayout().GetHorizontalPosition().Value + GetItemSize(item).Width).CompareTo(rightmost.Layout.GetFloatingLayout().GetHorizontalPosition().Value + GetItemSize(rightmost).Width));
            var topmostItem = GetXMostItem((item, lowest) => (item.Layout.GetFloatingLayout().GetVerticalPosition().Value + GetItemSize(item).Height).CompareTo(lowest.Layout.GetFloatingLayout().GetVerticalPosition().Value + GetItemSize(lowest).Height));

            var leftmostItemGroup = leftmostItem as Group;
            // Nested groups without a custom size contribute their recomputed content size, so the
            // calculation recurses through them.
            var leftmostItemContentSize = leftmostItemGroup != null && !leftmostItemGroup.IsCustomSize ? leftmostItemGroup.GetContentSize() : leftmostItem.Layout.Size;
            var topmostItemGroup = topmostItem as Group;
            var topmostItemContentSize = topmostItemGroup != null && !topmostItemGroup.IsCustomSize ? topmostItemGroup.GetContentSize() : topmostItem.Layout.Size;

            return new Size(((FloatingLayout)leftmostItem.Layout).HorizontalPosition.Value + leftmostItemContentSize.Width,
                            ((FloatingLayout)topmostItem.Layout).VerticalPosition.Value + topmostItemContentSize.Height);
        }

        private static Size GetItemSize(DrawingElement item)
        {
            var itemGroup = item as Group;
            return itemGroup != null && !itemGroup.IsCustomSize ? itemGroup.GetContentSize() : item.Layout.Size;
        }

        private DrawingElement GetXMostItem(Comparison<DrawingElement> comparer)
        {
            // The starting candidate is the first item anchored to TopLeftCorner on both axes;
            // with no such item, null is returned.
            var xMostItem = ((IEnumerable<DrawingElement>)ContentCollection).FirstOrDefault(i =>
                                                             {
                                                                 var floatingLayout = i.Layout.GetFloatingLayout();
                                                                 return floatingLayout.GetHorizontalPosition().RelativeTo == HorizontalPositionAnchor.TopLeftCorner && floatingLayout.GetVerticalPosition().RelativeTo == VerticalPositionAnchor.TopLeftCorner;
                                                             });

            if (xMostItem == null)
                return null;

            // The scan starts at the second item. A positive comparer result replaces the
            // candidate, so on ties the earlier item wins.
            for (int i = 1; i < ContentCollection.Count; i++)
            {
                var item = ContentCollection[i];
                var itemGroup = item as Group;
                // Nested groups that are not custom-sized are fitted during the scan, so a size
                // query also changes their Layout.Size. This happens before preserved elements are
                // skipped.
                if (itemGroup != null && !itemGroup.IsCustomSize)
                    itemGroup.FitToContent();
                if (item is PreservedDrawingElement)
                    continue;
                if (comparer(item, xMostItem) > 0)
                    xMostItem = item;
            }

            return xMostItem;
        }

        internal Padding GetContentPadding()
        {
            var rightmostItem = GetXMostItem((item, leftmost) => item.Layout.GetFloatingLayout().GetHorizontalPosition().Value + item.Layout.Size.Width - (leftmost.Layout.GetFloatingLayout().GetHorizontalPosition().Value + leftmost.Layout.Size.Width));
            var lowestItem = GetXMostItem((item, topmost) => item.Layout.GetFloatingLayout().GetVerticalPosition().Value + item.Layout.Size.Height - (topmost.Layout.GetFloatingLayout().GetVerticalPosition().Value + topmost.Layout.Size.Height));
            var leftmostItem = GetXMostItem((item, rightmost) => rightmost.Layout.GetFloatingLayout().GetHorizontalPosition().Value - item.Layout.GetFloatingLayout().GetHorizontalPosition().Value);
            var topmostItem = GetXMostItem((item, lowest) => lowest.Layout.GetFloatingLayout().GetVerticalPosition().Value - item.Layout.GetFloatingLayout().GetVerticalPosition().Value);

            // Each side gets half the outline width of the item found for it. For example, a 2pt
            // outline gives 1pt. Items that are not shapes contribute 0.
            return new Padding(GetItemOutlineWidth(rightmostItem) / 2, GetItemOutlineWidth(lowestItem) / 2, GetItemOutlineWidth(leftmostItem) / 2, GetItemOutlineWidth(topmostItem) / 2);
        }

        private double GetItemOutlineWidth(DrawingElement drawingElement)
        {
            var shape = drawingElement as Shape;
            if (shape == null)
                return 0;
            return shape.Outline.Width;
        }

        internal override Element CloneCore(DocumentModel cloneTo)
        {
            // Only an empty group with a suffixed revision is created here; the document cloner
            // copies the content and the other state.
            return new Group(cloneTo) { Revision = Revision?.AddCloneSuffix() };
        }

        internal override void CloneInternal(Core.DocumentCloner documentCloner)
        {
            documentCloner.CloneInternal(this);
        }

        internal override IEnumerable<ElementType> GetAllowedElements(ElementCollection elementCollection)
        {
            return GetAllowedElements();
        }

        /// <summary>
        /// Only these element types may be placed in a group's content collection.
        /// </summary>
        private static IEnumerable<ElementType> GetAllowedElements()
        {
            yield return ElementType.Picture;
            yield return ElementType.Shape;
            yield return ElementType.Group;
            yield return ElementType.TextBox;
            yield return ElementType.PreservedDrawingElement;
        }

        /// <summary>
        /// True only for a FloatingLayout anchored to TopLeftCorner on both axes; inline and
        /// clipped layouts give false.
        /// </summary>
        internal static bool IsLayoutFloatingAndZeroRelativeTo(DrawingElement drawing)
        {
            var floatingLayout = drawing.Layout as FloatingLayout;
            if (floatingLayout != null)
            {
                if (floatingLayout.HorizontalPosition.RelativeTo == HorizontalPositionAnchor.TopLeftCorner && floatingLayout.VerticalPosition.RelativeTo == VerticalPositionAnchor.TopLeftCorner)
                    return true;
            }

            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { yield return ContentCollection; }
        }

        /// <summary>
        /// A group's background defaults to an empty color, while a shape's default depends on its
        /// type.
        /// </summary>
        Color IBackground.GetBackgroundFillDefaultColor() { return Color.Empty; }
        void IBackground.SetBackgroundFillInternal(Brush value) { SetFillInternal(value); }
    }
}
