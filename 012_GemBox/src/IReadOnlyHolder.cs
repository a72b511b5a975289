using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Threading;

/// <summary>
/// The class constraint is what lets TValue be covariant.
/// </summary>
internal interface IReadOnlyHolder<out TValue> : IImageFormatInfo where TValue : class
{
	TValue Value();
}
