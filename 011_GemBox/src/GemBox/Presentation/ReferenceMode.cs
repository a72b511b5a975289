/*
 * Byte-sized mode with four members; Literal is zero, and None comes last with value 3.
 */
namespace GemBox.Presentation;

enum ReferenceMode : byte
{
	Literal,
	CacheIdx,
	Copy,
	None,
}
