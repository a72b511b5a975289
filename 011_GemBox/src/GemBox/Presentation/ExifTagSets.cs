/*
 * Bit values for tag sets that combine by OR; All is 0x7, the union of all three.
 */
namespace GemBox.Presentation;

enum ExifTagSets
{
	None = 0,
	IfdTags = 0x1,
	ExifTags = 0x2,
	GpsTags = 0x4,
	All = 0x7,
}
