/*
 * Holds a parent mode and a list of level states; the list is created once and returned live, so
 * callers add and remove entries directly.
 */
using System.Collections.Generic;

internal sealed class EntryHolder
{
    private PredictorMode parent;

    private readonly List<LevelState> entries = new List<LevelState>();


    public EntryHolder()
    {
    }


    public PredictorMode GetParent()
    {
        return this.parent;
    }


    public void SetParent(PredictorMode value)
    {
        this.parent = value;
    }


    public List<LevelState> GetEntries()
    {
        return this.entries;
    }
}
