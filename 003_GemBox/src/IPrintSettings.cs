/*
 * Getters only, with no setters, for print options such as fit-to width and height, paper size,
 * scaling, centering and header height.
 */
using System;

internal interface IPrintSettings
{
    #region Methods

    CompressionMode3? GetRowIndex();
    Int32 GetColumnIndex();
    DeflateLevel GetOrientation();
    Boolean IsScaled();
    Int32 GetFitToWidth();
    Int32 GetPaperSize();
    Int32 GetFitToHeight();
    ClearMode GetMargins();
    Boolean IsCentered();
    Int32 GetHeaderHeight();

    #endregion
}
