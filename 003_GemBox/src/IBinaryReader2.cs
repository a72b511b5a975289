/// <summary>
/// Primitive reader contract; ReadUInt32 returns long, which can hold every unsigned 32-bit value.
/// </summary>
internal interface IBinaryReader2
{
    int ReadInt32();

    byte ReadByte();

    byte ReadUInt8();

    short ReadInt16();

    int ReadCount();

    int ReadOffset();

    long ReadInt64();

    long ReadUInt32();

    float ReadSingle();

    double ReadDouble();

    int ReadInt32At(
        int offset
    );
}
