/*
 * A ResampleFilter that also keeps a loop count and passes it, together with the base class values
 * and the image inputs, to a new hmd processor for each call.
 */
namespace GemBox.Document
{
    internal sealed class SlidingWindowFilter : ResampleFilter
    {
        private readonly int loopCount;

        public SlidingWindowFilter(int width, bool isStatic, int frameCount, int loopCount): base(width, isStatic, frameCount) => this.loopCount = loopCount;

        /// <summary>
        /// This returns the loopCount given to the constructor.
        /// </summary>
        public int GetCompressionLevel() => loopCount;

        public override FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings global, Image<TPixel> png, Context globalColorTable) => new hmd<TPixel>(global, GetSize(), IsEnabled(), GetWindow(), GetCompressionLevel(), png, globalColorTable);
    }
}
