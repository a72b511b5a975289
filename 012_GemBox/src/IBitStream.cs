/*
 * Declares disposable byte reading and writing over a Stream at a settable position, with buffer
 * size and offset.
 */
using System;
using System.IO;

internal interface IBitStream : IDisposable
{
    Stream GetStream();
    long GetPosition();
    void SetPosition(long position);
    int GetBufferSize();
    int GetBufferOffset();
    byte ReadByte();
    void WriteByte(byte value);
}
