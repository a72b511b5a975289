/*
 * Declares internal interfaces with no bodies, fields or shared state. Each one is a contract that
 * an implementing class must satisfy, and the file sets no call order between them. Several are
 * built from other contracts: a writer that is also IDisposable, a mutable pixel grid layered on a
 * read-only one, and a memory list that is a read-only list of Memory<T> segments. Apart from one
 * property, every member is a method, and many come as Get and Set pairs over a single value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;

internal interface IDocumentPackage
{
	bool IsFinalized();
	IDictionary<string, StyleDefinition> GetStyleDefinitions();
	IList<FontKey4> GetBlocks();
	IDictionary<string, bool> GetFeatureFlags();
	DocumentPartLoader GetStyleCatalog();
	void UnloadContent(string name);
	GemBox.Document.Content LoadContent(string name);
	/// <summary>
	/// Both results come back through out parameters, which C# requires every implementation to
	/// assign before returning normally, so one call yields both the stream and its content type
	/// string.
	/// </summary>
	void ExportEntry(string name, out MemoryStream stream, out string contentType);
	PropertyBag GetProperties(string name);
}

/// <summary>
/// Extends IChunkWriter&lt;T&gt; and IDisposable, so a writer can sit in a using block; Commit
/// receives a count and a flag marking the final call.
/// </summary>
internal interface ISequenceWriter<T> : IChunkWriter<T>, IDisposable
{
	void Commit(int count, bool isFinal);
}

internal interface IStreamDecoder : IDisposable
{
	/// <summary>
	/// Follows the Try pattern: the bool reports success, and the three out values describe the
	/// output as an array plus an offset and a count, so a caller reads resultCount elements
	/// starting at resultOffset rather than the whole array.
	/// </summary>
	bool TryDecodeBlock(FileAccessMode mode, ContentToken token, byte[] buffer, int offset, int count, DecodeContext2 context, bool isLast, out byte[] result, out int resultOffset, out int resultCount);
	bool Accepts(DecodeContext2 context);
}

internal interface IPixelGrid : IEquatableStructure
{
	int GetWidth();
	int GetHeight();
	bool IsInside(int x, int y);
	SubdivisionNode GetPixel(int x, int y);
}

/// <summary>
/// Inherits IEquatableStructure both directly and through IPixelGrid; C# treats the repeated base
/// as one, so implementers write its members once.
/// </summary>
internal interface IMutablePixelGrid : IPixelGrid, IEquatableStructure
{
	int GetLineLength(int line);
	int GetSpacing(int line, int column);
	GridCell ReplaceLeft(int line, GridCell cell);
	GridCell ReplaceRight(int line, GridCell cell);
}

/// <summary>
/// Most members are Get/Set pairs over one value. SetContentId, SetFillStyle, SetFont, SetLayer,
/// SetShadowStyle and SetReflection have no matching getter, and Effects is the only property,
/// declared with a getter alone.
/// </summary>
internal interface IShapeStyle : CacheItem, IPaintSource
{
	void SetContentId(ContentId id);
	void SetFillStyle(FillStyle2 style);
	bool GetVisible();
	void SetVisible(bool value);
	ColorValue4 GetStrokeBrush();
	void SetStrokeBrush(ColorValue4 value);
	double GetStrokeWidth();
	void SetStrokeWidth(double value);
	FillMode GetDashStyle();
	void SetDashStyle(FillMode value);
	void SetFont(FontKey font);
	bool GetShadowEnabled();
	void SetShadowEnabled(bool value);
	ColorValue4 GetShadowBrush();
	void SetShadowBrush(ColorValue4 value);
	double GetShadowOffsetX();
	void SetShadowOffsetX(double value);
	double GetShadowOffsetY();
	void SetShadowOffsetY(double value);
	LineCapStyle GetPatternFill();
	void SetPatternFill(LineCapStyle value);
	LineJoin GetJoinStyle();
	void SetJoinStyle(LineJoin value);
	double GetMiterLimit();
	void SetMiterLimit(double value);
	Weights GetBlendMode();
	void SetBlendMode(Weights value);
	bool GetAntialias();
	void SetAntialias(bool value);
	void SetLayer(EvaluationContext value);
	bool GetFlipHorizontal();
	void SetFlipHorizontal(bool value);
	bool GetFlipVertical();
	void SetFlipVertical(bool value);
	bool GetLocked();
	void SetLocked(bool value);
	EffectCollection Effects { get; }
	/// <summary>
	/// Returns a FontObject and hands back the factor through an out parameter; SetScaleFactor
	/// takes the same two values as parameters.
	/// </summary>
	FontObject GetScaleFactor(out double factor);
	void SetScaleFactor(FontObject font, double factor);
	double GetRotationAngle();
	void SetRotationAngle(double value);
	double GetOpacity();
	void SetOpacity(double value);
	double GetGlowRadius();
	void SetGlowRadius(double value);
	double GetSoftEdgeRadius();
	void SetSoftEdgeRadius(double value);
	double GetReflectionOffset();
	void SetReflectionOffset(double value);
	bool GetShowBorder();
	void SetShowBorder(bool value);
	bool GetSnapToGrid();
	void SetSnapToGrid(bool value);
	FillMode GetHeadDash();
	void SetHeadDash(FillMode value);
	void SetShadowStyle(GraphicsState value);
	RenderingIntentValue GetTextEffect();
	void SetTextEffect(RenderingIntentValue value);
	Operand GetFillColor();
	void SetFillColor(Operand value);
	Operand GetLineColor();
	void SetLineColor(Operand value);
	bool GetAutoSize();
	void SetAutoSize(bool value);
	Utf8Sequence GetGlow();
	void SetGlow(Utf8Sequence value);
	void SetReflection(BrushKey value);
	bool GetWordWrap();
	void SetWordWrap(bool value);
	bool GetHidden();
	void SetHidden(bool value);
	int GetZOrder();
	void SetZOrder(int value);
	Operand GetShadowColor();
	void SetShadowColor(Operand value);
	Operand GetGlowColor();
	void SetGlowColor(Operand value);
	Operand GetReflectionColor();
	void SetReflectionColor(Operand value);
	Operand GetSoftEdgeColor();
	void SetSoftEdgeColor(Operand value);
	Point2D? GetSoftEdgeMode();
	void SetSoftEdgeMode(Point2D? value);
	double GetBlurRadius();
	void SetBlurRadius(double value);
	double GetBlurOpacity();
	void SetBlurOpacity(double value);
}

internal interface IParagraphStyle
{
	ParagraphAlignment2 GetAlignment();
	Bounds GetTabs();
	void SetTabs(Bounds value);
}

internal interface ILineFormatSource : IDataSource<GemBox.DrawingML.LineFormatData>, IDataSink<GemBox.DrawingML.LineFormatData>
{
	LineFormat2 GetLineFormat();
}

/// <summary>
/// Each element is a Memory&lt;T&gt; segment rather than a single T, and T must be a value type.
/// GetTotalLength returns long, so it can report values above int.MaxValue, while Count from
/// IReadOnlyCollection is an int.
/// </summary>
internal interface IMemoryList<T> : IReadOnlyList<Memory<T>>, IEnumerable<Memory<T>>, System.Collections.IEnumerable, IReadOnlyCollection<Memory<T>> where T : struct
{
	int GetSegmentSize();
	long GetTotalLength();
	bool IsFixedSize();
	MemorySlice<T> GetView();
}

internal interface IStyleProperties
{
	object GetValueObject();
	FontScript GetParent();
	string GetLabel();
	void SetLabel(string value);
	string GetTitle();
	void SetTitle(string value);
	string GetSubject();
	void SetSubject(string value);
	string GetKeywords();
	void SetKeywords(string value);
	/// <summary>
	/// Both font members take delegates over FontsData: one returns a string, the other maps one
	/// FontsData to another.
	/// </summary>
	string ResolveFontName(Func<GemBox.Document.StyleImplementation.FontsData, string> selector);
	void TransformFont(Func<GemBox.Document.StyleImplementation.FontsData, GemBox.Document.StyleImplementation.FontsData> transform);
}

/// <summary>
/// T is covariant (out) because it appears only as the return type of Produce, so an
/// IProducer&lt;Derived&gt; can be assigned to an IProducer&lt;Base&gt;; variance works only for
/// reference type arguments, which the class constraint guarantees.
/// </summary>
internal interface IProducer<out T> : ICatalog where T : class
{
	T Produce();
}

internal interface ICellRenderer : IPixelSource, IIntegerMath
{
	LayoutMetrics2 Render(int x, int y, int width, TreeNode node, int row, int column, LayoutMetrics2 metrics);
}
