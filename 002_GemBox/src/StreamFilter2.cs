/// <summary>
/// Stream filter codes numbered from 1 to 8, where no member takes the value 7.
/// </summary>
internal enum StreamFilter2 : int {
	AHx = 1,
	A85 = 2,
	LZW = 3,
	Fl = 4,
	RL = 5,
	CCF = 6,
	DCT = 8,
}
