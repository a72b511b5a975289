/*
 * Groups pages of equal size into one section. The first page sets the section bounds and its
 * children's bounds become the content area. Later pages join only if their width and height
 * match, and the content area grows to include their children. Blocks flattens the block visuals
 * of every page in order.
 */
using System.Collections.Generic;

using External.Fixed.Structure;

namespace External.Fixed.StructureRecognition
{
    internal sealed class SectionVisual : BlockContainerVisual<PageVisual>
    {
        public SectionVisual()
        {
        }

        public override VisualType VisualType => VisualType.Section;

        public Rectangle Margins
        {
            get
            {
                // Each side is the distance between the outer bounds and the content bounds on
                // that side.
                return new Rectangle(
                            ContentBounds.Left - Bounds.Left,
                            ContentBounds.Top - Bounds.Top,
                            Bounds.Right - ContentBounds.Right,
                            Bounds.Bottom - ContentBounds.Bottom);
            }
        }

        public bool TryAdd(PageVisual pageVisual)
        {
            // An empty section adopts the page's size instead of comparing against it.
            if (Children.Count <= 0)
            {
                Bounds = pageVisual.Bounds;
                ContentBounds = pageVisual.ChildrenBounds;
                Children.Add(pageVisual);

                return true;
            }

            // Width and height are compared with DoubleComparer's tolerance. A page of another
            // size is not added and the method returns false.
            if (DoubleComparer.Equals(pageVisual.Bounds.Width, Bounds.Width))
            {
                if (DoubleComparer.Equals(pageVisual.Bounds.Height, Bounds.Height))
                {
                    ContentBounds = ContentBounds.Union(pageVisual.ChildrenBounds);
                    Children.Add(pageVisual);

                    return true;
                }
            }

            return false;
        }

        public override void Normalize()
        {
            // Bounds are moved to the origin and rounded to whole units. Each content edge is
            // rounded on its own.
            Bounds = new Rectangle(.0, .0, System.Math.Round(Bounds.Width), System.Math.Round(Bounds.Height));
            ContentBounds = new Rectangle(System.Math.Round(ContentBounds.Left), System.Math.Round(ContentBounds.Top),
                System.Math.Round(ContentBounds.Right), System.Math.Round(ContentBounds.Bottom));
        }

        protected override IEnumerable<IBlockVisual> Blocks
        {
            get
            {
                // Only page children that implement IBlockVisual are yielded; other visuals are
                // skipped.
                foreach (PageVisual page in Children)
                    foreach (Visual visual in page.Children)
                        if (visual is IBlockVisual block)
                            yield return block;
            }
        }
    }
}
