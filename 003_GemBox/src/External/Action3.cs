/*
 * Declares Action delegates taking zero, two or three contravariant arguments.
 */
#pragma warning disable
using System;

namespace External
{
	internal delegate void Action();

	internal delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);

	internal delegate void Action<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);
}
