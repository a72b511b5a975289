/*
 * Marks a merge: none, continuing a merge, or restarting one.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum MergeState
{
	None,
	Continue,
	Restart
}
