/*
 * Writes sheet data; the overload that takes a culture returns a TextRun2.
 */
using System.Globalization;

internal interface ItemWriter : ItemSource2
{
    TextRun2 Write(SheetDataBase data, CultureInfo culture);
    void Write(SheetDataBase data);
}
