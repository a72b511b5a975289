/*
 * Enumerates whether CAD publishing writes one multi-sheet file, single-sheet files or one file
 * per drawing.
 */
using System.ComponentModel;

namespace Contracts.Data
{
    /// <summary>
    /// No explicit numbers are set, so the values are 0, 1 and 2 in declaration order.
    /// </summary>
    public enum CADPublishOutputType
    {
        [Description("One Multi-sheet file")]
        MultiSheetFile,
        [Description("Single-sheet-files")]
        SingleSheetFiles,
        [Description("One file per drawing")]
        OneFilePerDrawing

    }
}
