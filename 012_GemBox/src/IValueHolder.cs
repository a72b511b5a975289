using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

internal interface IValueHolder<TValue> where TValue : ICopyable
{
	TValue GetValue();
	void SetValue(TValue value);
}
