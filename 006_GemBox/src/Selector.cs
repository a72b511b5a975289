using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GemBox.Xml;

internal interface Selector
{
	PackedVersion GetParent();
	bool TryGetChild(ConfigNode exception, out Selector redactingData);
}
