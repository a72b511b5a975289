/*
 * Builds a QuantizerBase renderer that also keeps particle settings, while the context, descriptor
 * and placement go to the base constructor.
 */
namespace GemBox.Imaging.Internal
{
    internal sealed class DeferredRenderer<T> : QuantizerBase<T> where T : unmanaged, IElement<T>
    {
        private readonly ParticleSettings _settings;

        public DeferredRenderer(RenderContext context, ParticleSettings settings, BufferDescriptor<T> descriptor, Placement placement) : base(context, descriptor, placement)
        {
            // Settings are passed to Guard before being stored in the read-only field.
            Guard.hnr<ParticleSettings>(settings, StringResources.GetString(1104309705));
            _settings = settings;
        }
    }
}
