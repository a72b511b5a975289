using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal interface IImageSettings
{
	bool IsGrayscale();
	double? GetMarginLeft();
	double? GetMarginTop();
	double DpiX { get; }
	double DpiY { get; }
	int GetQuality();
	bool Dither { get; }
	bool IsProgressive();
}
