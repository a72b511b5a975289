using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal ref struct SpanReader {
private readonly ReadOnlySpan<byte> data;
private int position;
public SpanReader(ReadOnlySpan<byte> data) {
this.data = data;
position = 0;
SetPosition(0);
}
public int GetLength() => data.Length;
public readonly int GetPosition() => position;
public void SetPosition(int value) { position = value; }
/// <summary>
/// The unsigned compare makes a negative position report no remaining data as well.
/// </summary>
public bool HasRemaining() => (uint)GetPosition() < (uint)data.Length;
public byte ReadByte() {
int index = GetPosition();
SetPosition(index + 1);
return data[index];
}
public int ReadInt16() {
byte low = data[GetPosition() + 1];
byte high = data[GetPosition()];
SetPosition(GetPosition() + 2);
// The first byte is the high byte. The short cast sign-extends, so bytes FF FE read as -2.
return (short)(high << 8 | low);
}
public float ReadFixedPoint() {
byte fractionLow = data[GetPosition() + 3];
byte fractionHigh = data[GetPosition() + 2];
byte integerLow = data[GetPosition() + 1];
byte integerHigh = data[GetPosition()];
SetPosition(GetPosition() + 4);
// This is signed 16.16 fixed point, big-endian. Bytes 00 01 80 00 give 1 + 32768/65536 = 1.5.
// Bytes FF FF 80 00 give -1 + 0.5 = -0.5.
float integer = (short)(integerHigh << 8 | integerLow);
float fraction = (ushort)(fractionHigh << 8 | fractionLow) / 65536f;
return integer + fraction;
}
}
