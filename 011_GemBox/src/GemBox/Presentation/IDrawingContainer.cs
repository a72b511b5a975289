/*
 * Declares what a container supplies: its GroupShape and its fr.
 */
namespace GemBox.Presentation
{
	internal interface IDrawingContainer
	{
		GroupShape GetGroupShape();

		fr GetShapeBag();
	}
}
