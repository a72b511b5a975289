/*
 * Classifies text tokens; two separate numbering blocks are used.
 */
using System;

#pragma warning disable CA1027  // Mark enums with FlagsAttribute
internal enum TokenKind
{
	Alpha,
	Whitespace,
	Atom,
	Word,
	HeaderName,
	HeaderParameter,
	EncodedWordParameter,
	DigestToken,
	ImapAtom,
	Boundary,
	/// <summary>
	/// DotAtom starts a second block at 100, above the first block's values 0 to 9, and later
	/// members count up to 106.
	/// </summary>
	DotAtom = 100,
	SpacedDotAtom,
	Phrase,
	InternationalPhrase,
	UnquotedHeaderParameter,
	InternationalDotAtom,
	InternationalSpacedDotAtom
}
