/*
 * Lists markup node types, from Document (0) to ProcessingInstruction (6).
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum NodeKind
{
	Document,
	Element,
	Text,
	Comment,
	DocumentType,
	CData,
	ProcessingInstruction
}
