/*
 * Says whether all or any members of a set must be on or off; Unknown is zero and has a null field
 * name.
 */
using System;

#pragma warning disable 649, CA1027  // Mark enums with FlagsAttribute
internal enum ConditionalMode
{
	[FieldName(null, false)]
	Unknown,
	AllOn,
	AnyOn,
	AnyOff,
	AllOff
}
