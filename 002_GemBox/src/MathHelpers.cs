#nullable enable
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal static class MathHelpers
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Power(float @base, float power)
	{
#if NET6_0_OR_GREATER
		return MathF.Pow(@base, power);
#else
		return (float) Math.Pow(@base, power);
#endif
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static float Root(float @base, float root)
	{
#if NET6_0_OR_GREATER
		return MathF.Pow(@base, 1 / root);
#else
		return (float) Math.Pow(@base, 1 / root);
#endif
	}
}
