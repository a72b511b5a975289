/*
 * Byte-backed sample widths from a single bit up to a short; Bit is zero.
 */
namespace GemBox.Presentation;

enum SampleSize : byte
{
	Bit,
	Byte,
	Short,
}
