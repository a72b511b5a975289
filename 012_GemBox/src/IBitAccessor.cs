using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IBitAccessor
{
	int Capacity();
	void SetCapacity(int capacity);
	void Reset();
	void Flush();
}
