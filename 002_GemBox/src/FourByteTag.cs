using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using floatP = System.Single;

internal sealed class FourByteTag
{

    static FourByteTag()
    {
        Size = 4;
    }

    public FourByteTag(byte firstByte, byte secondByte, byte thirdByte, byte fourthByte)
    {
        this.FirstByte = firstByte;
        this.SecondByte = secondByte;
        this.thirdByte = thirdByte;
        this.fourthByte = fourthByte;
    }

    /// <summary>
    /// Writes exactly Size bytes, in constructor argument order.
    /// </summary>
    public void WriteTo(Stream stream)
    {
        stream.WriteByte(this.FirstByte);
        stream.WriteByte(this.SecondByte);
        stream.WriteByte(this.thirdByte);
        stream.WriteByte(this.fourthByte);
    }

    public override string ToString()
    {
        // Only the first two bytes appear in the text. The third and fourth bytes are written by
        // WriteTo but not shown here.
        return ResourceStrings.ResolveString(1898394459) + this.FirstByte.ToString() + ResourceStrings.ResolveString(1898442050) + this.SecondByte.ToString();
    }

    public static readonly int Size;

    public byte FirstByte;

    public byte SecondByte;

    private byte thirdByte;

    private byte fourthByte;
}
