internal abstract partial class StringTable : dqs
{
    protected StringTable()
    {
    }

    static StringTable()
    {
        // Index 0 holds the empty string; indexes 1 to 4 come from resources.
        namesTable = new string[]
        {
            string.Empty, Resources.apvr(-77541468), Resources.apvr(-77541424), Resources.apvr(-77541412), Resources.apvr(-77541427)
        };
    }
}
