/*
 * A List of ExportFlags whose ItemCount returns the list's Count.
 */
using global::System.Collections.Generic;

internal sealed class ResultList : List<ExportFlags>
{
    public ResultList()
    {
    }

    public int ItemCount()
    {
        return this.Count;
    }
}
