/*
 * Wraps a byte array taken from an archive table. The Archive overload returns null when the table
 * lookup fails; otherwise it reads the blob through the stream overload and then disposes the
 * stream.
 */
using System.Diagnostics.CodeAnalysis;

internal sealed class BinaryBlob: ProtectedBase
{
    private readonly byte[] data;

    public BinaryBlob(byte[] id)
    {
        this.data = id;
    }

    public byte[] GetData()
    {
        return this.data;
    }

    public static BinaryBlob? Open(Archive pf)
    {
        if (!pf.TryGetTable(StringTable.bvwc(-1060727881), out var stm,
            out var length))
        {
            return null;
        }

        using (stm)
        {
            return Open(stm, length.xah());
        }
    }

    public static BinaryBlob Open(BinaryStreamReader stm, uint length)
    {
        return new BinaryBlob(stm.bkqg((int)length));
    }
}
