/*
 * Lists path segment verbs, stored as single bytes.
 */
using System;
using System.Runtime.CompilerServices;

using static System.Runtime.CompilerServices.MethodImplOptions;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum PathVerb : byte
{
	Start,
	Line,
	/// <summary>
	/// Bezier is pinned to 3, so the value 2 has no member.
	/// </summary>
	Bezier = 3
}
