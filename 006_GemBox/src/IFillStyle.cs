using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Xml;

internal interface IFillStyle
{
	GemBox.Document.Drawing.Brush GetBrush();
	void SetBrush(GemBox.Document.Drawing.Brush value);
	GemBox.Document.Color GetColor();
}
