/*
 * Holds two strings and stores them as consecutive zero-terminated texts. The first uses the
 * encoding from reader.bhmv() and a single zero byte; the second is UTF-16 with a two-byte zero.
 * WriteTo produces the layout ReadFrom expects.
 */
using System.Buffers;
using System.Text;
internal sealed class NamePair : SerializableBase<NamePair>
{
    private string primaryText;
    private string secondaryText;

    public NamePair() { }

    public NamePair(string primary, string secondary)
    {
        SetPrimaryText(primary);
        SetSecondaryText(secondary);
    }

    public string GetPrimaryText() => primaryText;

    public void SetPrimaryText(string value) => primaryText = value;

    public string GetSecondaryText() => secondaryText;

    public void SetSecondaryText(string value) => secondaryText = value;

    public override NamePair Copy()
    {
        return new NamePair
        {
            primaryText = GetPrimaryText(),
            secondaryText = GetSecondaryText()
        };
    }

    public override void ReadFrom(ByteReader reader)
    {
        // Each text, terminator included, must fit in the rented buffer of at least 4096 bytes; a
        // longer one throws IndexOutOfRangeException.
        var buffer = ArrayPool<byte>.Shared.Rent(4096);

        try
        {
            int index = 0;

            while (ReadNext() != 0) ;

            // index - 1 drops the terminating zero byte.
            SetPrimaryText(reader.bhmv().GetString(buffer, 0, index - 1));

            index = 0;

            while (ReadNext() != 0 | ReadNext() != 0) ;

            SetSecondaryText(Encoding.Unicode.GetString(buffer, 0, index - 2));

            byte ReadNext() => buffer[index++] = reader.ReadByte();
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(buffer);
        }
    }

    public override void WriteTo(RecordWriter2 writer)
    {
        writer.bdaa(GetPrimaryText());
        writer.Write((byte)0);

        writer.bdaa(GetSecondaryText(), Encoding.Unicode);
        writer.Write((ushort)0);
    }
}
