/*
 * Declares a writer that takes dimensions, glyph image data, brush, pen, values, paths,
 * translation, font orientation and raw bytes, and hands out streams for image data; Save and Push
 * return another IFrameWriter, so calls can continue on that one.
 */
using System.IO;

internal interface IFrameWriter
{
    void SetDimensions(int width, int height);
    void DrawGlyphs(ColorSpace colorSpace, PaletteEntry[] palette, byte[] data, bool inverted);
    void SelectBrush(int index);
    void SetPen(RenderingIntent intent);
    void SetValues(int[] values);
    IFrameWriter Save();
    IFrameWriter Push(int index);
    void Close();
    void AddPaths(ComponentScale[] scales);
    void Translate(double x, double y);
    void SetFont(Orientation orientation);
    void WriteBytes(byte[] bytes);
    Stream CreateStream(int width, int height, int bitsPerComponent, int components);
    Stream CreateStream(bool? compressed);
    Stream CreateStream();
    /// <summary>
    /// The parameters match the CCITT fax decode settings: columns, BlackIs1, EncodedByteAlign,
    /// rows, K, EndOfLine, EndOfBlock and DamagedRowsBeforeError.
    /// </summary>
    Stream CreateStream(int columns, bool blackIs1, bool encodedByteAlign, int rows, int k, bool endOfLine, bool endOfBlock, int damagedRowsBeforeError);
    void Finish();
}
