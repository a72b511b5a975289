/*
 * Holds a raw byte payload whose length is kept apart from the array: reading takes the preset
 * length, while writing emits only the bytes, so the length must be stored elsewhere.
 */
#nullable disable
using System.IO;

internal sealed partial class ByteBlock : SerializableBase<ByteBlock>
{
    public ByteBlock()
      : this(0U)
    {
    }

    public ByteBlock(uint a) => this.SetLength(a);

    public uint GetLength() => this.afru;

    public void SetLength(uint a) => this.afru = a;

    public byte[] GetData() => this.afrv;

    public void SetData(byte[] a) => this.afrv = a;

    public static ByteBlock Empty()
    {
        ByteBlock bdcBuckets = new ByteBlock(0U);
        bdcBuckets.SetData(ArrayHelpers<byte>.ycy);
        return bdcBuckets;
    }

    /// <summary>
    /// SetLength must run before this call, and ReadBytes returns fewer bytes if the stream ends
    /// early.
    /// </summary>
    public override void Deserialize(BinaryReader a)
    {
      this.SetData(a.ReadBytes((int) this.GetLength()));
    }

    /// <summary>
    /// No length prefix is written.
    /// </summary>
    public override void Serialize(BinaryWriter a) => a.Write(this.GetData());
}
