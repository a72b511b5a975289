/*
 * Holds border bit flags, where each composite ORs single bits: Outside is 1|2|4|8 = 15, and All
 * (207) leaves out both diagonals.
 */
using System;

namespace GemBox.Spreadsheet
{
	[Flags]
	public enum MultipleBorders
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		DiagonalUp = 16,
		DiagonalDown = 32,
		InsideHorizontal = 64,
		InsideVertical = 128,
		Horizontal = 3,
		Vertical = 12,
		Diagonal = 48,
		Outside = 15,
		Inside = 192,
		All = 207,
	}
}
