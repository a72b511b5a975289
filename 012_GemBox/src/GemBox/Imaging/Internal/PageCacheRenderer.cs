/*
 * Draws a command list into a freshly cleared pixel source. Construction copies an offset, a size
 * and a fade flag out of the shader source. OnBegin clears the buffer, optionally fades it, and
 * then runs the base setup. Draw replays commands through a DrawBatch bounded by the stored offset
 * and size.
 */
namespace GemBox.Imaging.Internal
{
    internal sealed partial class PageCacheRenderer<T> : QuantizerBase<T> where T : unmanaged, IElement<T>
    {
        private readonly bool _fadeOnBegin;

        public PageCacheRenderer(RenderContext context, ShaderSource source, BufferDescriptor<T> descriptor, Placement placement) : base(context, descriptor, placement)
        {
            _sourceOffset = source.mcs().agfn();
            _sourceSize = source.mcs().agfo();
            _fadeOnBegin = source.mct();
        }

        protected override void OnBegin()
        {
            using (IRenderScope<T> clearCommand = new BufferClearCommand<T>(Context, PixelSource, GetContext()))
                clearCommand.__n62a0d594c6e23e0b1139dc59();

            if (_fadeOnBegin)
            {
                // The fade runs only when the source's flag was set at construction, and it always
                // comes after the clear.
                DebugDraw.afbx(new FadeParameters(1f), Context, PixelSource, GetContext());
            }

            base.OnBegin();
        }

        protected override void Draw(CommandList<T> commands)
        {
            using (var drawBatch = new DrawBatch<T>(Context, in _sourceOffset, in _sourceSize, true, PixelSource, GetContext()))
                drawBatch.adig(commands);
        }
    }
}
