/*
 * A renderable item that can be attached to a Document3.
 */
namespace GemBox.Presentation;

interface IContainerItem : IRenderable2
{
	void Attach(Document3 document);
}
