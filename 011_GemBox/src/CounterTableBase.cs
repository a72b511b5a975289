/// <summary>
/// Base for tables that map names to integer indexes through NameIndex. GetIndex throws
/// KeyNotFoundException for a name that is not present, and subclasses supply ApplyValue.
/// </summary>
internal abstract class CounterTableBase {
    protected int Value;
    public abstract void ApplyValue(int value);
    protected System.Collections.Generic.Dictionary<string, int> NameIndex = new System.Collections.Generic.Dictionary<string, int>();
    protected CounterTableBase() {
    }

    public int GetIndex(string name) => this.NameIndex[name];
}
