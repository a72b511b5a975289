/*
 * Abbreviated PDF stream filter names numbered 1 to 8, with no member at 7 and zero unnamed.
 */
#nullable disable

enum StreamFilter : int
{
	AHx = 1,
	A85 = 2,
	LZW = 3,
	Fl = 4,
	RL = 5,
	CCF = 6,
	DCT = 8,
}
