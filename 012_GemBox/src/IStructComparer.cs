using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

/// <summary>
/// Both arguments are passed by read-only reference, so a struct is not copied on every comparison.
/// </summary>
internal interface IStructComparer<TLeft, TRight> where TLeft : struct where TRight : struct
{
	int Compare(in TLeft left, in TRight right);
}
