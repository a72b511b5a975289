/*
 * Hatch export modes with descriptions; kDrawing is described as Vector rather than by its name.
 */
namespace Contracts.Data
{
    public enum TeighaExportHatchesType
    {
        [System.ComponentModel.Description("Bitmap")]
        kBitmap,
        [System.ComponentModel.Description("Vector")]
        kDrawing,
        [System.ComponentModel.Description("Pdf Paths")]
        kPdfPaths
    }
}
