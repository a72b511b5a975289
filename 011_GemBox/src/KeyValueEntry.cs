internal sealed partial class KeyValueEntry : ReadableBase<KeyValueEntry>
{
    public KeyValueEntry()
    {
    }

    public KeyValueEntry(string key, string value)
    {
        // The key and value are set through gvt and gvv, in that order.
        gvt(key);
        gvv(value);
    }
}
