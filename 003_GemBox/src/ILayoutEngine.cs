using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface ILayoutEngine : IPixelSource, IIntegerBuffer
{
    LayoutResult Layout(int start, int count, int flags, ColorSpace colorSpace, LayoutResult result);
    LayoutResult Relayout(int start, int count, int flags, ColorSpace colorSpace, LayoutResult result);
}
