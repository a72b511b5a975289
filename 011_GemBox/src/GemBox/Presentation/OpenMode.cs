/*
 * Two open modes; ReadOnly is zero, so it is the default.
 */
namespace GemBox.Presentation;

enum OpenMode
{
	ReadOnly,
	Update,
}
