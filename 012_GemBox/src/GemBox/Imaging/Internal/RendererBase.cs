/*
 * Declares an empty generic base whose protected constructor lets only derived types create
 * instances.
 */
namespace GemBox.Imaging.Internal
{
    internal abstract class RendererBase<T> where T : unmanaged, IElement<T>
    {
        protected RendererBase()
        {
        }
    }
}
