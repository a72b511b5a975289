using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IPropertyBag
{
	bool IsEnabled();
	object Context();
	void Refresh();
}
