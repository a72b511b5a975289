/*
 * The five PDF page boundary boxes, with MediaBox first as the zero value.
 */
namespace GemBox.Presentation;

enum PageBoundary
{
	MediaBox,
	CropBox,
	BleedBox,
	TrimBox,
	ArtBox,
}
