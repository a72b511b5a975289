/*
 * Brush of kind Preserved that carries one settings object of any type without interpreting it.
 * CloneBrush copies the reference, so the original and the clone share that object.
 */
using System.Diagnostics;
using GemBox.Document.Drawing;

internal sealed class PreservedBrush : Brush
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object settings;

    public PreservedBrush() : base(BrushKind.Preserved)
    {
    }

    internal object GetBrushData()
    {
        return this.settings;
    }

    internal void SetBrushData(object settings)
    {
        this.settings = settings;
    }

    internal override Brush CloneBrush()
    {
        PreservedBrush result = new PreservedBrush();
        result.SetBrushData(this.GetBrushData());

        return result;
    }
}
