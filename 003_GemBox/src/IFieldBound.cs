/*
 * Picture-options data series that is also a format target and reports whether its options are the
 * defaults.
 */
using System.Runtime.CompilerServices;

internal interface IFieldBound
    :
        IDataSeries<GemBox.Spreadsheet.Charts.PictureOptionsData>,
        FormatTarget<GemBox.Spreadsheet.Charts.PictureOptionsData>
{
    bool IsDefaultOptions();
}
