/*
 * An immutable wrapper for one integer index; Clone copies the index into a new instance.
 */
using System.Diagnostics;

internal sealed class IndexedValue2 : aro
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    public IndexedValue2(int index) => this.index = index;

    public int Index() => index;

    public override Element2 Clone() => new IndexedValue2(Index());
}
