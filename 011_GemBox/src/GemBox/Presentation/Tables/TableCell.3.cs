using GemBox.DrawingML;

namespace GemBox.Presentation.Tables
{
    public sealed partial class TableCell : TableElement,
        IElementFormat, IToggleableFormat<TableCellFormatData>, IFormat<TableCellFormatData>,
        IFillFormat, IToggleableFormat<FillFormatData>, IFormat<FillFormatData>,
        ISchemeColorResolver,
        IToggleableFormat<SolidFillFormatData>, IFormat<SolidFillFormatData>,
        IToggleableFormat<PatternFillFormatData>, IFormat<PatternFillFormatData>,
        IToggleableFormat<GradientFillFormatData>, IFormat<GradientFillFormatData>,
        IToggleableFormat<PictureFillFormatData>, IFormat<PictureFillFormatData>,
        ITextContainer, ITextFormatOwner, ITextBoxFormat,
        IToggleableFormat<TextBoxFormatData>, IFormat<TextBoxFormatData>,
        IToggleableFormat<ListLevelFormats<TextParagraphFormatData>>, IFormat<ListLevelFormats<TextParagraphFormatData>>
    {
    }
}
