/// <exclude/>
internal static class RenderExtensions
{
    /// <summary>
    /// Wraps the settings, filter and context in a RenderClosure and hands it with the canvas to
    /// DocumentExtensions.afwc; nothing is drawn here directly.
    /// </summary>
    public static void RenderWith(this ImageFilter filter, ExecutionSettings settings, Canvas3 canvas, Context context)
    {
        DocumentExtensions.afwc(canvas, new RenderClosure(settings, filter, context));
    }

    private sealed class RenderClosure : CanvasOperationBase
    {
        /// <summary>
        /// _paragraphLayout holds the settings, _page the filter and _areaAndIndex the context.
        /// </summary>
        public RenderClosure(ExecutionSettings settings, ImageFilter filter, Context context)
        {
            _paragraphLayout = settings;
            _page = filter;
            _areaAndIndex = context;
        }

        private readonly ExecutionSettings _paragraphLayout;
        private readonly ImageFilter _page;
        private readonly Context _areaAndIndex;
    }
}
