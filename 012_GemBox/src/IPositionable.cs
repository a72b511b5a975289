/// <summary>
/// Sequential binary reader: buffer offset, fixed-size integers and floats, encoded integers,
/// offsets, skipping.
/// </summary>
internal interface IPositionable
{
    int BufferOffset();

    byte ReadByte();

    byte ReadNextByte();

    short ReadInt16();

    int ReadInt32();

    int ReadEncodedInt32();

    long ReadOffset();

    long ReadInt64();

    float ReadSingle();

    double ReadDouble();

    int Skip(
        int count
    );
}
