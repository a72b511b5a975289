/*
 * Border access for a cell format: the whole CellBorders2 value, single borders chosen by
 * IndividualBorder, and several borders at once chosen by MultipleBorders.
 */
using System;

internal interface IBorderProvider : IAnnotationHolder
{
    #region Methods

    CellBorders2 GetValue();
    void SetValue(CellBorders2 p0);
    System.Nullable<CellBorder2> GetIndividualBorder(GemBox.Spreadsheet.IndividualBorder p0);
    System.Nullable<CellBorder2> GetIndividualBorderValue(GemBox.Spreadsheet.IndividualBorder p0);
    void SetIndividualBorder(
        GemBox.Spreadsheet.IndividualBorder p0,
        System.Nullable<CellBorder2> p1);

    /// <summary>
    /// Takes one nullable border for the whole MultipleBorders selection, unlike
    /// SetIndividualBorder, which targets a single IndividualBorder.
    /// </summary>
    void SetMultipleBorders(
        GemBox.Spreadsheet.MultipleBorders p0,
        System.Nullable<CellBorder2> p1);

    #endregion
}
