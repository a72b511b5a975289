/*
 * Uint-backed and starting at 1, so WINDING is 2 and zero names no member.
 */
namespace GemBox.Presentation;

enum FillRule : uint
{
	ALTERNATE = 1,
	WINDING,
}
