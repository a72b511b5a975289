/*
 * Declares internal interface contracts only; no implementation or required call order appears
 * among them. Some build on others: IRefreshable extends IByteCursor, ILookupTable and
 * IPositioningTable both extend IPixelGrid and IEquatableStructure, and IMarkupContentControl
 * extends IContentControl. IImageReader and IPositionedStream derive from IDisposable, so their
 * instances can be released with a using statement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GemBox.Document;
using GemBox.Document.CustomMarkups;

internal interface INullableIntHolder
{
	int? ReadNumber();
	void WriteNumber(int? value);
	RecordLink? ReadLinkedRecord();
}

internal interface IValidatable
{
	bool IsComplete();
}

internal interface IChainable
{
	/// <summary>
	/// Clone returns IChainable, so a caller needing the concrete type must cast the result.
	/// </summary>
	IChainable Clone();
}

internal interface IAttachmentContent
{
	string ContentType { get; }
	byte[] ToBytes();
	Stream Open();
	MemoryStream OpenMemory();
}

internal interface IRefreshable : IByteCursor
{
	/// <summary>
	/// Refresh is added on top of the members inherited from IByteCursor.
	/// </summary>
	void Refresh();
}

/// <summary>
/// The indexer is read-only, so all changes go by index through Replace, SetPrimary and
/// SetSecondary; Count is a method, not a property.
/// </summary>
internal interface IEntryCollection
{
	int Count();
	ItemNodeBase GetParent();
	TextRunStyle this[int index] { get; }
	void Replace(int index, TextEffect effect);
	void SetPrimary(int index, CaptureSet captures);
	void SetSecondary(int index, CaptureSet captures);
}

internal interface IResourcePair
{
	PdfFormField GetPrimaryResource();
	FdfDocument GetSecondaryResource();
}

internal interface ISettingsSource
{
	bool IsEnabled();
	string GetName();
	string GetDescription();
	int GetPriority();
	int GetOffset();
	bool IsVisible();
	double GetScale();
	double GetRatio();
}

internal interface IIntegerMath
{
	int GetMinimum();
	int GetMaximum();
	int GetStride();
	int GetSamples();
	int GetBits();
	int GetChannels();
	int Abs(int value);
	int Square(int value);
	int Halve(int value);
	int Double(int value);
	int Increment(int value);
	int Decrement(int value);
	int Lerp(int from, int to, int amount);
	int Blend(int first, int second, int weight);
	int Max(int first, int second);
	int Min(int first, int second);
	void Swap(int first, int second);
	void Reset();
	IntPoint Transform(IntPoint point);
	int Gcd(int first, int second);
	int Lcm(int first, int second);
	int Align(int value);
	int Log2(int value);
	IntPoint Normalize(IntPoint point);
	int GetLength();
	TreeNode MakeRange(int start, int end);
}

internal interface IActivatable
{
	bool IsActive();
	ActivationState GetState();
}

internal interface ISpanFiller<T> where T : unmanaged
{
	/// <summary>
	/// The unmanaged constraint limits T to types with no references, and range is passed as a
	/// read-only reference.
	/// </summary>
	void Invoke(in BlockRange range, Span<T> buffer);
}

internal interface IPageSetup
{
	int GetPageWidth();
	int GetPageHeight();
	bool HasBorder();
	ColorValue2? GetBackgroundColor();
	bool IsMirrored();
	bool IsGutterAtTop();
}

internal interface IImageReader : IDisposable
{
	ImageFrame2 Frames();
	IImageReader Next();
	/// <summary>
	/// The new() constraint lets an implementation construct TBitmapFrame itself before returning
	/// it through the out parameter.
	/// </summary>
	bool TryGetFrame<TBitmapFrame>(out TBitmapFrame frame) where TBitmapFrame : BufferedReaderBase, new();
}

internal interface ITryConverter<T>
{
	/// <summary>
	/// The result type U is chosen per call by the selector applied to T, and success is reported
	/// through the bool return.
	/// </summary>
	bool TryMap<U>(Func<T, U> selector, out U result);
}

internal interface IToggle
{
	bool IsEnabled();
}

internal interface IElementStore
{
	ColorSpace2 GetTemplate();
	ClippingKind GetRegistry();
	int GetVersion();
	Operand2 Lookup(OperandList operands);
	void Write(OperandList operands, ContentWriter2 writer);
}

internal interface IPositionedStream : IDisposable
{
	Stream OpenStream();
	long GetPosition();
	void SetPosition(long position);
	/// <summary>
	/// PeekByte returns an int while ReadByte returns a byte, so only PeekByte can report a value
	/// outside the byte range.
	/// </summary>
	int PeekByte();
	int ReadInt();
	byte ReadByte();
	void WriteByte(byte value);
}

internal interface IDocumentVisitor
{
	void Accept(ExecutionSettings settings);
}

internal interface IAsyncWriter
{
	/// <summary>
	/// Despite its name, WriteAsync returns a DecodedImage directly rather than a Task, so callers
	/// get the result without awaiting it.
	/// </summary>
	DecodedImage WriteAsync(ExecutionSettings settings, Stream stream, CancellationToken cancellationToken);
}

/// <summary>
/// Declares the same IsActive and GetState members as IActivatable but does not inherit from it, so
/// an IUintBacked does not convert to IActivatable.
/// </summary>
internal interface IUintBacked
{
	bool IsActive();
	ActivationState GetState();
	uint GetValue();
	void SetValue(uint value);
}

internal interface IDrawingSurface
{
	void SetSize(int width, int height);
	void DrawImage(ColorModel model, ColorValue2[] palette, byte[] data, bool interpolate);
	void SetStrokeWidth(int width);
	void SetBrush(RenderIntent intent);
	void SetDashPattern(int[] pattern);
	IDrawingSurface Save();
	IDrawingSurface BeginLayer(int layer);
	void Clear();
	void DrawGlyphs(ComponentKind[] glyphs);
	void MoveTo(double x, double y);
	void ApplyTransform(Orientation3 orientation);
	void DrawRaw(byte[] data);
	Stream OpenRegion(int x, int y, int width, int height);
	Stream OpenBuffer(bool? compress);
	Stream OpenOutput();
	Stream OpenEncoder(int width, bool flag1, bool flag2, int bitsPerComponent, int colors, bool flag3, bool flag4, int predictor);
	void Finish();
}

internal interface ITextSink
{
	void WriteCell(int row, int column, string text);
	void SetCell(int index, string text);
	void Flush();
}

internal interface IResourceOpener
{
	Stream OpenResource(string name, string type);
}

internal interface IReadOnlyFlag
{
	bool IsReady();
}

/// <summary>
/// Because INode2 enumerates INode2, a node can be walked with foreach; GetChildren returns a
/// HashSet, which keeps no order and no duplicates, unlike the indexed access.
/// </summary>
internal interface INode2 : IEnumerable<INode2>
{
	HashSet<INode2> GetChildren();
	bool IsLeaf();
	int Count();
	INode2 this[int index] { get; set; }
	void Validate();
	INode2 GetParent();
}

internal interface ILookupTable : IPixelGrid, IEquatableStructure
{
	/// <summary>
	/// Substitute and Alternate both take a glyph and a GridCell and return a GridCell.
	/// </summary>
	GridCell Substitute(int glyph, GridCell cell);
	GridCell Alternate(int glyph, GridCell cell);
}

internal interface IPositioningTable : IPixelGrid, IEquatableStructure
{
	ConvexHull Adjust(int glyph, ConvexHull hull);
	int GetAdjustment(int first, int second, int third);
	int GetKerning(int first, int second, int third);
	bool IsCovered(int first, int second);
}

internal interface IRasterSource
{
	Size2 GetOptions();
	DecodedImage RenderAsync(ByteReader reader, CancellationToken cancellationToken);
}

internal interface IMarkupContentControl : IContentControl
{
	object GetTag();
	void SetText(string text, CharacterFormat format, bool replace);
	bool Contains(string text);
	bool IsLocked();
}

internal interface IValueProvider
{
	object GetValue();
	/// <summary>
	/// Unlike GetValue, Resolve takes a flag that the caller passes to select evaluation.
	/// </summary>
	object Resolve(bool evaluate);
}
