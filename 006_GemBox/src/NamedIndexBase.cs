using System.Linq;

internal abstract class NamedIndexBase
{
    protected int position;

    protected System.Collections.Generic.Dictionary<string, int> indexes = new();

    public abstract void SetPosition(int value);

    protected NamedIndexBase()
    {
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for names that have not been registered.
    /// </summary>
    public int GetIndex(string name) => indexes[name];
}
