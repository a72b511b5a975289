/*
 * Records whether a value's origin is absent, explicit or implicit.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum OriginKind
{
	None,
	Explicit,
	Implicit
}
