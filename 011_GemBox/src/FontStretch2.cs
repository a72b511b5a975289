/*
 * Nine stretch widths from 1 to 9, Normal at 5 in the middle; zero is unnamed.
 */
#nullable disable

enum FontStretch2 : int
{
	UltraCondensed = 1,
	ExtraCondensed = 2,
	Condensed = 3,
	SemiCondensed = 4,
	Normal = 5,
	SemiExpanded = 6,
	Expanded = 7,
	ExtraExpanded = 8,
	UltraExpanded = 9,
}
