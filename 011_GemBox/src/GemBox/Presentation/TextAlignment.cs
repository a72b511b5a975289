/*
 * Four alignments; Left is zero and so the default value.
 */
namespace GemBox.Presentation;

enum TextAlignment
{
	Left,
	Right,
	Center,
	Justify,
}
