/*
 * Byte stream with length, clearing, a settable position, single-byte reads and bulk writes from a
 * byte array.
 */
using System;

internal interface IByteStream : dgd, jdf
{
    #region Methods

    Int32 GetLength();
    void Clear();
    Int32 GetPosition();
    void SetPosition(Int32 p0);
    Byte ReadByte();
    void WriteBytes(Byte[] p0, Int32 p1, Int32 p2);

    #endregion
}
