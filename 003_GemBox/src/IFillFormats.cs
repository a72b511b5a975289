using System;
using System.ComponentModel;
using System.IO;
using System.Numerics;
using GemBox.DrawingML;
using GemBox.Xml;

interface IFillFormats : IDataSeries<FillDescriptor>, FormatTarget<FillDescriptor>, IShapeSource
{
    IDataSeries<SolidFillFormatData> GetSolidFill();
    IDataSeries<PatternFillFormatData> GetPatternFill();
    IDataSeries<GradientFillFormatData> GetGradientFill();
    IDataSeries<PictureFillFormatData> GetPictureFill();
}
