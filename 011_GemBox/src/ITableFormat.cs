/// <summary>
/// A table format handle and format source over TableFormatData that also gives access to the cell
/// formats.
/// </summary>
internal interface ITableFormat : FillFormatHandle<GemBox.Presentation.TableFormatData>, IFormatSource<GemBox.Presentation.TableFormatData>
{
    IFillFormatCollection GetCellFormats();
}
