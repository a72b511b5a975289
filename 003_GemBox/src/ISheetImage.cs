using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface ISheetImage
{
    void Resize();
    void Resize(double widthFactor);
    void Resize(double widthFactor, double heightFactor);
    IClientAnchor GetPreferredSize();
    IClientAnchor GetPreferredSize(double widthFactor, double heightFactor);
    DataRecord GetImageDimension();
    PictureData PictureData { get; }
    IClientAnchor ClientAnchor { get; }
    RowSource Sheet { get; }
}
