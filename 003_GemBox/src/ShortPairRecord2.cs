/// <summary>
/// Record with two 2-byte fields kept as header and salt. The default constructor zero-fills both,
/// the reading constructor fills them from input in order, and Write emits them in that same order.
/// </summary>
sealed class ShortPairRecord2 : BinaryRecordBase, IPostWriter
{
    public ShortPairRecord2()
    {
        SetHeader(new byte[2]);
        SetSalt(new byte[2]);
    }

    public ShortPairRecord2(IBinaryReader input)
    {
        byte[] first = new byte[2];
        input.ReadFully(first);
        SetHeader(first);

        byte[] second = new byte[2];
        input.ReadFully(second);
        SetSalt(second);
    }

    public void Write(BinaryWriter2 output)
    {
        output.Write(GetHeader());
        output.Write(GetSalt());
    }
}
