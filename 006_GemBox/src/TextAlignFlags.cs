/// <summary>
/// Win32 GDI text-alignment bits; zero-valued members are defaults, and TA_CENTER (6) includes
/// TA_RIGHT's bit 2.
/// </summary>
internal enum TextAlignFlags
{
	TA_NOUPDATECP = 0,
	TA_LEFT = 0,
	TA_TOP = 0,
	TA_UPDATECP = 1,
	TA_RIGHT = 2,
	TA_CENTER = 6,
	TA_BOTTOM = 8,
	TA_BASELINE = 24,
	TA_RTLREADING = 256,
	VTA_TOP = 0,
	VTA_RIGHT = 0,
	VTA_BOTTOM = 2,
	VTA_CENTER = 6,
	VTA_LEFT = 8,
	VTA_BASELINE = 24
}
