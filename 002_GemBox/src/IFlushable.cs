using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal interface IFlushable
{
	void Flush();
}
