/*
 * Maps char spans to ints and into byte arrays, and turns a byte array with two int arguments back
 * into a string.
 */
#nullable disable

using System;

interface ITextEncoder
{
	int __n795f696359f6e19038bb2079(int p0);

	int __n54258cdea8825110e45a2ab0(ReadOnlySpan<char> p0);

	int __n22ce80dc09f9366f65a0adde(ReadOnlySpan<char> p0, byte[] p1, int p2);

	string __n5ef636f010df3bd481154367(byte[] p0, int p1, int p2);
}
