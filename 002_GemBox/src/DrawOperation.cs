/// <summary>
/// Immutable holder for one draw step: a target clip region, a decoration effect, an input brush
/// and a mask brush. The mask brush is optional and defaults to null, so code that reads MaskBrush
/// has to handle null when it was omitted. All four values are fixed at construction and exposed as
/// is.
/// </summary>
internal sealed class DrawOperation : ContentOperator
{
    private readonly DecorationEffect context;
    private readonly DrawOptions inputBrush;
    private readonly DrawOptions maskBrush;
    private readonly ClipRegion target;

    public DrawOperation(ClipRegion target, DecorationEffect context, DrawOptions inputBrush, DrawOptions maskBrush = null)
    {
        this.inputBrush = inputBrush;
        this.context = context;
        this.target = target;
        this.maskBrush = maskBrush;
    }

    public DecorationEffect GetContext()
    {
        return context;
    }

    public DrawOptions GetInputBrush()
    {
        return inputBrush;
    }

    public DrawOptions MaskBrush
    {
        get
        {
            return maskBrush;
        }
    }

    public ClipRegion GetTarget()
    {
        return target;
    }
}
