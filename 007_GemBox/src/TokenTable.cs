/*
 * Holds a fixed, ordered table of 33 six-character tokens.
 */
using System.Collections.Generic;

internal static class TokenTable
{
	/// <summary>
	/// The entries run from "KEY-01" to "KEY-33", each one "KEY-" followed by a two-digit,
	/// zero-padded number in ascending order. The table is exposed as IEnumerable&lt;char[]&gt; but
	/// backed by an array, so the enumeration order is stable. Each element is a separate char
	/// array shared by every reader of Tokens.
	/// </summary>
	public static readonly IEnumerable<char[]> Tokens = new char[][] {
		new char[] { 'K', 'E', 'Y', '-', '0', '1' },
		new char[] { 'K', 'E', 'Y', '-', '0', '2' },
		new char[] { 'K', 'E', 'Y', '-', '0', '3' },
		new char[] { 'K', 'E', 'Y', '-', '0', '4' },
		new char[] { 'K', 'E', 'Y', '-', '0', '5' },
		new char[] { 'K', 'E', 'Y', '-', '0', '6' },
		new char[] { 'K', 'E', 'Y', '-', '0', '7' },
		new char[] { 'K', 'E', 'Y', '-', '0', '8' },
		new char[] { 'K', 'E', 'Y', '-', '0', '9' },
		new char[] { 'K', 'E', 'Y', '-', '1', '0' },
		new char[] { 'K', 'E', 'Y', '-', '1', '1' },
		new char[] { 'K', 'E', 'Y', '-', '1', '2' },
		new char[] { 'K', 'E', 'Y', '-', '1', '3' },
		new char[] { 'K', 'E', 'Y', '-', '1', '4' },
		new char[] { 'K', 'E', 'Y', '-', '1', '5' },
		new char[] { 'K', 'E', 'Y', '-', '1', '6' },
		new char[] { 'K', 'E', 'Y', '-', '1', '7' },
		new char[] { 'K', 'E', 'Y', '-', '1', '8' },
		new char[] { 'K', 'E', 'Y', '-', '1', '9' },
		new char[] { 'K', 'E', 'Y', '-', '2', '0' },
		new char[] { 'K', 'E', 'Y', '-', '2', '1' },
		new char[] { 'K', 'E', 'Y', '-', '2', '2' },
		new char[] { 'K', 'E', 'Y', '-', '2', '3' },
		new char[] { 'K', 'E', 'Y', '-', '2', '4' },
		new char[] { 'K', 'E', 'Y', '-', '2', '5' },
		new char[] { 'K', 'E', 'Y', '-', '2', '6' },
		new char[] { 'K', 'E', 'Y', '-', '2', '7' },
		new char[] { 'K', 'E', 'Y', '-', '2', '8' },
		new char[] { 'K', 'E', 'Y', '-', '2', '9' },
		new char[] { 'K', 'E', 'Y', '-', '3', '0' },
		new char[] { 'K', 'E', 'Y', '-', '3', '1' },
		new char[] { 'K', 'E', 'Y', '-', '3', '2' },
		new char[] { 'K', 'E', 'Y', '-', '3', '3' },
	};
}
