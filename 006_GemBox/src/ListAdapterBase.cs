using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Xml;

internal interface ListAdapterBase
{
	PdfArray GetState();
	void SetState(PdfArray value);
}
