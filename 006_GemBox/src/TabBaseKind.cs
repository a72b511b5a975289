/*
 * Says whether tab positions are measured from the margin or from the indent.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum TabBaseKind
{
	Margin,
	Indent
}
