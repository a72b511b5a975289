using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IRenderSource
{
	object Source();
	SourceNode Format();
	Stream GetStream();
	double X();
	double Y();
	double Scale();
}
