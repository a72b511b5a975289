using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface IFactory2
{
    WorksheetItem Create(ChartContext context, Book book);
}
