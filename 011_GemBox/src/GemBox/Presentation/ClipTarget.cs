/*
 * Selects Subject or Clip; Subject is zero and so the default.
 */
namespace GemBox.Presentation;

enum ClipTarget
{
	Subject,
	Clip,
}
