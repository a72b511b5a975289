/*
 * Draws a group node: child entries are built once from the source into the list pbc, and Render
 * later passes each of them the canvas after sending matrices to the canvas.
 */
using System.Linq;
using System.Numerics;

// ReSharper disable ConvertPropertyToExpressionBody
// ReSharper disable RedundantUsingDirective

internal sealed class TransformedGroup : NodeBase<SourceNode>
{
    public TransformedGroup(SourceNode source) : base(source, new LayoutOptions()) {}

    /// <summary>
    /// Items that are not ChildSource are dropped; Render iterates the stored list, so this must
    /// run first.
    /// </summary>
    protected override void BuildChildren(BuildContext context, Viewport viewport, StyleSet styles, Clip clip, bool flag)
        => pbc = biam().__n63a43acbe07f88b26c72b36a().OfType<ChildSource>().Select(source => source.pbe__p(context, viewport, styles, clip, flag)).ToList();

    protected override void Render(Canvas canvas, BuildContext context, Viewport viewport)
    {
        canvas.__n83ffa6e747a776106d2d51df();

        var transform = xqn();

        // An identity matrix is skipped; the matrix on the next call is always sent.
        if (!transform.IsIdentity)
        {
            canvas.__nbbd68ee7b0a6fa6df726b0b1(transform);
        }

        canvas.__nbbd68ee7b0a6fa6df726b0b1(Matrices.bikl(xqi().bslp(), xqi().bslq()));

        // Children draw in build order.
        foreach (var child in pbc)
        {
            child.xpn(canvas, context, viewport);
        }

        canvas.__n5987fa0e5cb3f1e45a8305b0();
    }
}
