/*
 * Joins IRenderSurface and IGraphicsContext2, adding two same-signature methods that each take a
 * ContentNode and return one.
 */
namespace GemBox.Presentation;

interface IRenderTarget : IRenderSurface, IGraphicsContext2
{
	ContentNode DrawNode(int x, int y, int level, InterpolationMode mode, ContentNode node);

	ContentNode DrawNodeCached(int x, int y, int level, InterpolationMode mode, ContentNode node);
}
