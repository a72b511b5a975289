using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface IContentWriter
{
    ContentOperator GetOperator();
    PdfOperatorCategory GetGlyphSource();
    int GetOffset();
    OperatorResult ReadEntry(OperandList operands);
    void WriteEntry(OperandList operands, OperandWriter writer);
}
