using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// This combines pixel access with an integer buffer. ToLinear and ToEncoded convert in opposite
/// directions, and ApplyInverse reverses ApplyTransform for the same arguments.
/// </summary>
internal interface IPixelMapper : IPixelSource, IIntegerBuffer
{
    int ToLinear(int value);

    int ToEncoded(int value);

    LayoutResult ApplyTransform(int x, int y, int count, ColorSpace colorSpace, LayoutResult result);

    LayoutResult ApplyInverse(int x, int y, int count, ColorSpace colorSpace, LayoutResult result);
}
