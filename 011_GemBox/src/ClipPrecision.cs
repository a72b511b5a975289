/*
 * Clip-precision values; 1 and 2 are small codes, while 16 through 128 are single bits.
 */
#nullable disable


enum ClipPrecision : int
{
	CLIP_DEFAULT_PRECIS = 0,
	CLIP_CHARACTER_PRECIS = 1,
	CLIP_STROKE_PRECIS = 2,
	CLIP_LH_ANGLES = 16,
	CLIP_TT_ALWAYS = 32,
	CLIP_DFA_DISABLE = 64,
	CLIP_EMBEDDED = 128,
}
