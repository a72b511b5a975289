/*
 * Eight image formats; Bmp is zero and hence the default value.
 */
namespace GemBox.Presentation;

enum ImageFormat
{
	Bmp,
	Gif,
	Jpeg,
	Png,
	Tiff,
	Wmp,
	Svg,
	Emf,
}
