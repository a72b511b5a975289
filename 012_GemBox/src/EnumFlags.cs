using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

static class EnumFlags
{
	public static bool HasAllFlags(this AllocationOptions value, AllocationOptions flags)
	{
		// An empty flags value always gives true.
		return (value & flags) == flags;
	}
}
