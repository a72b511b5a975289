/*
 * Draws a group: at load time each context element of the target becomes a child renderer, and at
 * draw time the children are drawn between Push and Pop with the group's transforms prepended.
 */
using System.Linq;
using System.Numerics;

namespace GemBox.Pdf;

internal sealed class GroupRenderer : TypedCommandBase<cyk> {
    public GroupRenderer(cyk t) : base(t, new erf()) { }

    protected override void LoadElements(fov p, cgu v, fkb d, bfz o, bool c) {
        vre = GetTarget().Elements.OfType<IContext>().Select(i => ContextBase.akio(i, p, v, d, o, c)).ToList();
    }

    protected override void Render(ast t, fov d, cgu f) {
        t.Push();

        var trs = akih();
        // Skipped for an identity transform, since prepending it would change nothing.
        if (!trs.IsIdentity) {
            t.PrependTransform(trs);
        }
        t.PrependTransform(btc.zdx(akib().wnz(), akib().wob()));

        foreach (ContextBase e in vre) {
            e.akip(t, d, f);
        }

        t.Pop();
    }
}
