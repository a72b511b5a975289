internal sealed partial class PageLoader : ValidatedSetting
{
    internal PageLoader(string name)
    {
        wjm = name;
    }

    public int GetCount()
    {
        return wjk;
    }

    public void SetCount(int count)
    {
        wjk = count;
    }

    public string GetLabel2()
    {
        return wjl;
    }

    public void SetLabel2(string label)
    {
        wjl = label;
    }

    public string GetName()
    {
        return wjm;
    }

    protected override string ResolveWithCount(bool validate, Request request, Context context, ref Result result, ref string text, ref string format, ref int count)
    {
        count = GetCount();
        return GetLabel2();
    }
}
