/*
 * Two-valued choice; Preserve is zero and so the default value.
 */
namespace GemBox.Presentation;

enum ClearBehavior
{
	Preserve,
	Clear,
}
