using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

internal interface IElementConverter
{
    IAnchoredObject ConvertBorder(BorderSide2 side);
    ConvertedStroke ConvertStroke(BorderSide2 side);
}
