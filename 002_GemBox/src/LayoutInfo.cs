/*
 * Plain mutable record of an index, a length, a validity flag and a scale.
 */
using System;

internal sealed class LayoutInfo
{
	
	internal Int32 Index;
	internal Int32 Length;
	internal Boolean IsValid;
	internal Single Scale;
}
