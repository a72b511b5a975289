internal sealed partial class TextRecord : cto<TextRecord>, cva
{
    public TextRecord() : base(textKey, lengthKey)
    {
    }

    static TextRecord()
    {
        textKey = new clp<ushort>.clw(Resources.apvr(-77370453), 14);
        // The length key is built by clq from a string alone, unlike the numbered length keys
        // elsewhere.
        lengthKey = new clp<uint>.clq(Resources.apvr(-77576445));
    }
}
