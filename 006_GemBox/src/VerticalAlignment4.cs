/*
 * Lists vertical alignments: Top, Center and Bottom.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum VerticalAlignment4
{
	Top,
	Center,
	Bottom
}
