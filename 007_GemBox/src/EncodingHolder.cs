/*
 * Holds one mutable Encoding reference, which is null until SetEncoding is called.
 */
using System.Text;

internal sealed class EncodingHolder
{
    private Encoding encoding;

    public Encoding GetEncoding()
    {
        return encoding;
    }

    public void SetEncoding(Encoding value)
    {
        encoding = value;
    }
}
