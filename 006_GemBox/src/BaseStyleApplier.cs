/*
 * Stores a StyleContext and, in ApplyStyle, passes the style from lvz()?.ifp() (possibly null) to
 * lbn when lbm() is null, or otherwise assigns it to lbm().BaseStyle.
 */
using System.Diagnostics.CodeAnalysis;
using GemBox.Document;

internal sealed class BaseStyleApplier : StyleApplierBase<BaseStyleApplier>
{
    public BaseStyleApplier(StyleContext context)
    {
        // A null argument gets a new StyleContext, so the constructor never leaves the context
        // null.
        this.SetContext(context ?? new StyleContext());
    }

    public StyleContext GetContext()
    {
        return this.aacw;
    }

    public void SetContext(StyleContext context)
    {
        this.aacw = context;
    }

    public override Style GetBaseStyle(DocumentModel document)
    {
        return null;
    }

    public override void ResetContext()
    {
        GetContext().org();
    }

    protected override void ApplyStyle(DocumentModel document, RenderContext renderContext)
    {
        Style baseStyle = this.lvz()?.ifp();
        if (this.GetContext().lbm() == null)
            this.GetContext().lbn(baseStyle);
        else
            this.GetContext().lbm().BaseStyle = baseStyle;
    }
}
