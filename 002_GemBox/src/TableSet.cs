/// <summary>
/// Holds two jagged arrays and reports a size of TableConstants.arkv, whatever the arrays contain.
/// </summary>
internal sealed class TableSet : LengthProvider {
    public int[][] glyphIndexTables;

    public float[][] advanceWidths;

    [System.Runtime.CompilerServices.SpecialName]
    public override int ComputeSize() {
        return TableConstants.arkv;
    }
}
