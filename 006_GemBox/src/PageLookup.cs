internal sealed partial class PageLookup : ChoiceNode {

    /// <summary>
    /// GetName returns the name given here.
    /// </summary>
    internal PageLookup(string name) {
        this.name = name;
    }

    public int GetIndex() {
        return index;
    }

    public void SetIndex(int value) {
        index = value;
    }

    public string GetLabel() {
        return label;
    }

    public void SetLabel2(string value) {
        label = value;
    }

    public string GetName() {
        return name;
    }

    /// <summary>
    /// Uses none of the incoming arguments: it overwrites pageNumber with the value from GetIndex
    /// and returns the string from GetLabel, whose value SetLabel2 sets.
    /// </summary>
    protected override string ResolveEntry(bool update, RequestContext context, ResponseInfo response, ref LookupResult result, ref string format, ref string text, ref int pageNumber) {
        pageNumber = GetIndex();
        return GetLabel();
    }
}
