/*
 * Line format handle over LineFormatData that also exposes its fill collection.
 */
using GemBox.DrawingML;

internal interface ILineFormat : FillFormatHandle<LineFormatData>, IFormatSource<LineFormatData>
{
    IFillFormatCollection GetFill();
}
