/// <summary>
/// Win32 LOGFONT clip precision values, where the last four are single bits that can be combined.
/// </summary>
internal enum ClipPrecision
{
	CLIP_DEFAULT_PRECIS,
	CLIP_CHARACTER_PRECIS,
	CLIP_STROKE_PRECIS,
	CLIP_LH_ANGLES = 16,
	CLIP_TT_ALWAYS = 32,
	CLIP_DFA_DISABLE = 64,
	CLIP_EMBEDDED = 128
}
