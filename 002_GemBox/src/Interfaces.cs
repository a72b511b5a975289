/*
 * Declares internal contracts that let the PDF, imaging, font and drawing code depend on behaviour
 * rather than on concrete classes. Several of these interfaces extend others. An implementer of
 * IFontTable2, IImageCompositor, ITextFormatCollection, IBitStreamReader or IByteStream must
 * therefore also supply every member of the interfaces each one lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GemBox.DrawingML;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal interface IPdfObjectSource
{
	int GetObjectNumber();
	/// <summary>
	/// Returns a nullable value, so callers must handle a source that reports no offset.
	/// </summary>
	long? GetOffset();
	PdfArray GetArray();
	IndirectObjectTable GetReference();
	void Release();
}

internal interface IGraphicsContext
{
	void SetSize(int width, int height);
	void WritePixels(ColorSpaceKind2 colorSpace, Brush4[] brushes, byte[] data, bool flag);
	void SetMode(int mode);
	void SetColorKey(ColorKeyValue colorKey);
	void SetDashArray(int[] dashArray);
	/// <summary>
	/// Clone3 and Slice return the same interface, so calls can chain on the derived context.
	/// </summary>
	IGraphicsContext Clone3();
	IGraphicsContext Slice(int index);
	void Reset2();
	void SetColors(ColorConstants[] colors);
	void Translate(double x, double y);
	void SetTransform(ImageTransform transform);
	void WriteBytes(byte[] data);
	Stream OpenRegionStream(int x, int y, int width, int height);
	Stream OpenStream(bool? flag);
	Stream OpenDefaultStream();
	Stream OpenImageStream(int p0, bool p1, bool p2, int p3, int p4, bool p5, bool p6, int p7);
	void Flush();
}

internal interface IFontTable2 : ICodeMap, IDrawingMetrics, IFormatContainer
{
	KernelBase[] GetGlyphRanges(int start, int count);
	KernelBase[] GetGlyphIndices(int start, int count);
	int GetKerning(int first, int second);
	int GetAdvanceWidth(int first, int second);
}

internal interface IImageCompositor : IFontTable, IGlyphMap2
{
	PixelFormat4 Compose(int p0, int p1, int p2, QuadTreeNode node, PixelFormat4 value);
	PixelFormat4 Blend(int p0, int p1, int p2, QuadTreeNode node, PixelFormat4 value);
}

internal interface IItemListProvider
{
	IReadOnlyList<IPageItem> GetItems();
}

internal interface IBinarySerializable
{
	void Read(BinaryReader reader);
	void Write(BinaryWriter writer);
	string GetName();
	void Draw(DrawingContext2 context);
}

internal interface IStyleHolder
{
	FunctionEvaluator GetStroke();
	void SetStroke(FunctionEvaluator value);
	FunctionCache GetFill();
	void SetFill(FunctionCache value);
}

internal interface ITextFormatCollection : IItemCollection<TextFormatData>, IEditable<TextFormatData>
{
	IFillFormatProvider GetTextStyle();
	ILineFormatSource GetTextRun();
	IFillFormatProvider GetDefaultTextStyle();
}

internal interface IBitStreamReader : IFormatContainer, IDrawingMetrics
{
	IBitStream Decode(int index, IBitStream stream);
	int ReadValue(int p0, int p1, int p2);
	int ReadCount(int p0, int p1, int p2);
	bool HasMore(int p0, int p1);
}

internal interface IByteStream : IValueReader, IBinaryWriter
{
	int GetPosition();
	void Rewind();
	int GetLength();
	void SetPosition(int position);
	byte ReadByte2();
	void Write(byte[] buffer, int offset, int count);
}

internal interface IContentVisitor
{
	void Visit(ImageCache cache);
}

internal interface IPdfAConformance
{
	int GetMajorVersion();
	int GetMinorVersion();
	bool IsConformant();
	/// <summary>
	/// Returns a nullable Brush4, so callers must check HasValue before reading the value.
	/// </summary>
	Brush4? GetConformanceLevel();
	bool HasXmp();
	bool HasEmbeddedFiles();
}
