/*
 * Two signature padding schemes, PKCS #1 at 0 as the default and PSS at 1.
 */
#nullable disable

enum SignaturePadding : int
{
	Pkcs1 = 0,
	Pss = 1,
}
