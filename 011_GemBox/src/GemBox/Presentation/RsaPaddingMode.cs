/*
 * Two RSA padding schemes, Pkcs1 and Pss, with Pkcs1 as zero and the default.
 */
namespace GemBox.Presentation;

enum RsaPaddingMode
{
	Pkcs1,
	Pss,
}
