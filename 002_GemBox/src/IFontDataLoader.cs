using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal interface IFontDataLoader
{
	/// <summary>
	/// Loads the raw font bytes for the given name.
	/// </summary>
	byte[] LoadFontData(string name);
}
