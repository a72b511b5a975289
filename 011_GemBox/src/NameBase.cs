using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using System.Xml;
using GemBox.Presentation.Vba;

internal sealed class NameBase : NameBaseType
{
	public NameBase(string h) : base(h)
	{
	}
}
