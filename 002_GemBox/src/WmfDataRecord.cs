/*
 * A WMF record that keeps its payload as raw bytes.
 */
using System.IO;

internal sealed class WmfDataRecord : WmfRecord2
{
    private byte[] _data;

    public byte[] GetData()
    {
        return _data;
    }

    public void SetData(byte[] data)
    {
        _data = data;
    }

    public override void Read(BinaryReader reader)
    {
        // A byte length of 20 reads 14 bytes. A length of 6 or less reads nothing and leaves the
        // data unchanged, which is null if it was never set.
        int length = (int)GetByteLength() - 6;
        if (length > 0)
        {
            SetData(reader.ReadBytes(length));
        }
    }
}
