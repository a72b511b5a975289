using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal interface IVector4Range
{
	void SetMinimum(Vector4 value);
	Vector4 GetMinimum();
	void SetMaximum(Vector4 value);
	Vector4 GetMaximum();
}
