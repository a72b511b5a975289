/*
 * Render state for a sheet header or footer; ContentRenderInfos caches the formatted content,
 * which the renderer fills on its first Render call.
 */
using External.Rendering.DocumentObjectModel;

namespace External.Rendering.SheetHeadersFooters
{
    internal sealed class SheetHeaderFooterRenderInfo : RenderInfo<SheetHeaderFooter, SheetHeaderFooterFormatInfo>
    {
        public RenderInfo[] ContentRenderInfos { get; set; }

        public SheetHeaderFooterRenderInfo(SheetHeaderFooter sheetHeaderFooter) : base(sheetHeaderFooter) { }
    }
}
