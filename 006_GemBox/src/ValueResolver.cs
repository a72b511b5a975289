internal sealed partial class ValueResolver : OptionSetting
{
    internal ValueResolver(string source)
    {
        this.source = source;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public string GetLabel2()
    {
        return label2;
    }

    public void SetLabel2(string value)
    {
        label2 = value;
    }

    public string GetSource()
    {
        return source;
    }

    protected override string Resolve(bool flag, RequestInfo request, ResolveContext context, ref ResolveOptions options, ref string text, ref string format, ref int position)
    {
        position = GetIndex();
        return GetLabel2();
    }
}
