internal sealed partial class LabelResolver : ResultProviderBase
{
    /// <summary>
    /// The given name is stored as the source; no shown member changes it afterward, so GetSource
    /// returns this value.
    /// </summary>
    internal LabelResolver(string n)
    {
        source = n;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetSource()
    {
        return source;
    }

    protected override string Resolve(bool notLastOnLine, eaj column, cb document, ref dla destinationFile, ref string bookmarkOrTarget,
        ref string bindingXPathOrCommand, ref int maximumNumberOfCharacters)
    {
        // Every argument except maximumNumberOfCharacters goes unused: the stored index is written
        // back through it, and the stored label becomes the result.
        maximumNumberOfCharacters = GetIndex();
        return GetLabel();
    }
}
