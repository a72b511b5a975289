/*
 * Get and set pairs for typed values: a boolean, Int32, Int16 and several byte-sized ones.
 */
using System.Runtime.CompilerServices;

internal interface IPrimitiveWriter
{
    bool GetBoolean();

    void SetBoolean(
        bool value
    );

    int GetInt32();

    void SetInt32(
        int value
    );

    byte GetByte();

    void SetByte(
        byte value
    );

    short GetInt16();

    void SetInt16(
        short value
    );

    byte GetUInt8();

    void SetUInt8(
        byte value
    );

    /// <summary>
    /// Flags, Mode and Style are byte-typed like Byte and UInt8, so only their names tell the pairs
    /// apart.
    /// </summary>
    byte GetFlags();

    void SetFlags(
        byte value
    );

    byte GetMode();

    void SetMode(
        byte value
    );

    byte GetStyle();

    void SetStyle(
        byte value
    );
}
