/*
 * A single-byte formula token with one shared instance: WriteTo writes 22 plus the value returned
 * by cngk, GetSize reports that one byte, and GetName returns a fixed string-table label.
 */
using External.NPOI.SS.Formula.PTG;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class ExpressionToken : PtgBase
{
    private ExpressionToken()
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static Ptg Instance = new ExpressionToken();

    public override void WriteTo(BiffWriter writer)
    {
        writer.WriteByte((byte)(22 + this.cngk()));
    }

    [SpecialName]
    public override int GetSize()
    {
        return 1;
    }

    public override string GetName()
    {
        return StringTable.GetLabel(-535622646);
    }
}
