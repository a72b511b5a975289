/*
 * Internal contracts that separate drawing, image encoding, chart formatting, cell access and data
 * validation code from the classes that implement them. The interfaces only declare members, so
 * any rule of call order or stream ownership is set by the implementations. Several members take
 * struct arguments with the in modifier, passing them by read-only reference instead of copying
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GemBox.Spreadsheet.Charts;

/// <summary>
/// Receives path geometry as Vector2 points in move, line, quadratic and cubic steps; CreateMask
/// and DrawDecoration use the Geometry bit set, in which Underline, Strikeout and Overline can be
/// combined.
/// </summary>
internal interface IPathSink
{
	void Reset();
	void MoveTo(Vector2 point);
	void QuadTo(Vector2 control, Vector2 end);
	void CubicTo(Vector2 control1, Vector2 control2, Vector2 end);
	void LineTo(Vector2 point);
	void ClosePath();
	void BeginLayer();
	bool Intersects(in PathSegment2 segment, in PathOptions options);
	void EndLayer();
	void ApplyClip(in PathSegment2 segment);
	Geometry CreateMask();
	void DrawDecoration(Geometry decoration, Vector2 start, Vector2 end, float thickness);
}

/// <summary>
/// CreateChild and CreateLayer return the same interface, so encoders can nest; OpenStream takes a
/// nullable bool, which leaves null as a third choice beside true and false.
/// </summary>
internal interface PixelEncoder
{
	void SetSize(int width, int height);
	void DrawImage(ColorSpaceKind colorSpace, Brush3[] palette, byte[] data, bool interpolate);
	void SetBitDepth(int bitDepth);
	void SetBrush(RenderingIntent intent);
	void SetMask(int[] mask);
	PixelEncoder CreateChild();
	PixelEncoder CreateLayer(int index);
	void Flush();
	void DrawGlyphs(Corner2[] glyphs);
	void Translate(double x, double y);
	void SetClipPath(RotateFlipType rotateFlip);
	void DrawBytes(byte[] data);
	Stream OpenReadStream(int x, int y, int width, int height);
	Stream OpenStream(bool? compressed);
	Stream OpenWriteStream();
	Stream OpenEncodedStream(int predictor, bool flag1, bool flag2, int colors, int bitsPerComponent, bool flag3, bool flag4, int columns);
	void Commit();
}

internal interface PictureData
{
	byte[] Data { get; }
	string SuggestFileExtension();
	string MimeType { get; }
	PictureFormat PictureType { get; }
}

/// <summary>
/// T must implement the NPOI ICell interface; the Count() declared here is chosen over the LINQ
/// Count extension when called through this interface, and ToGrid returns a jagged array of rows,
/// each row with its own array.
/// </summary>
internal interface ICellCollection<T> : IEnumerable<T>, IEnumerable where T : External.NPOI.SS.UserModel.ICell
{
	int Count();
	int ColumnCount();
	int RowCount();
	string Describe();
	T First();
	T At(int row, int column);
	T[] ToArray();
	T[][] ToGrid();
}

internal interface IChartNode
{
	bool IsShowValue();
	void SetShowValue(bool value);
	string Text { get; set; }
	bool IsShowCategory();
	void SetShowCategory(bool value);
	IShapeFormat2 Font { get; }
	ITextFormatHolder Fill { get; }
	DataLabelPosition GetPosition();
	void SetPosition(DataLabelPosition position);
	bool IsShowSeriesName();
	void SetShowSeriesName(bool value);
	bool IsShowLegendKey();
	void SetShowLegendKey(bool value);
	bool IsShowPercentage();
	void SetShowPercentage(bool value);
	bool IsShowBubbleSize();
	void SetShowBubbleSize(bool value);
	bool IsShowLeaderLines();
	void SetShowLeaderLines(bool value);
	string GetSeparator();
	void SetSeparator(string separator);
	string GetNumberFormat();
	void SetNumberFormat(string numberFormat);
	ICollection<string> Categories { get; set; }
	bool IsAutoText();
	void SetAutoText(bool value);
	ChartElementLayout GetLayout();
	void SetLayout(ChartElementLayout layout);
}

internal interface IChartElement : ITreeNode
{
	string GetText();
	bool IsAutoDisplayTitleVisible { get; }
	ITextFormatHolder GetFont();
}

/// <summary>
/// Joins two generic interfaces over the same LineFormatData type and adds access to fill formats.
/// </summary>
internal interface IFormatOwner : IDataSeries<GemBox.DrawingML.LineFormatData>, FormatTarget<GemBox.DrawingML.LineFormatData>
{
	IFillFormats GetFillFormats();
}

internal interface PixelFrame
{
	int GetFirstIndex();
	int GetLastIndex();
	bool IsHidden();
	Brush3? GetCustomHeight();
	bool IsCustomHeight();
	bool IsCollapsed();
}

internal interface IPointSeriesFactory
{
	IPairFactory<Tx, Ty> CreatePairSeries<Tx, Ty>();
	IPairMapper<Tx, Ty> CreateScatterSeries<Tx, Ty>();
}

internal interface IFieldWriter
{
	void WriteField(in bg field);
}

internal interface Node
{
	QuadPoints GetQuadPoints();
	string ToString();
}

internal interface Series : ImageSource
{
	object GetSource2();
	ClipPath Crop { get; }
	GemBox.Drawing.Imaging.BitmapEffects GetEffects();
	int? GetFrameIndex();
}

/// <summary>
/// Each Create...Constraint method returns a lia, which CreateValidation then pairs with a
/// RuleRecordList of regions to build the validation result.
/// </summary>
internal interface IConstraintFactory
{
	lia CreateFormulaListConstraint(string listFormula);
	lia CreateExplicitListConstraint(string[] listOfValues);
	lia CreateNumericConstraint(int validationType, int operatorType, string formula1, string formula2);
	lia CreateTextLengthConstraint(int operatorType, string formula1, string formula2);
	lia CreateDecimalConstraint(int operatorType, string formula1, string formula2);
	lia CreateintConstraint(int operatorType, string formula1, string formula2);
	lia CreateDateConstraint(int operatorType, string formula1, string formula2, string dateFormat);
	lia CreateTimeConstraint(int operatorType, string formula1, string formula2);
	lia CreateCustomConstraint(string formula);
	cma CreateValidation(lia constraint, RuleRecordList regions);
}

internal interface IPostWriter
{
	void Visit(BinaryWriter2 writer);
}

internal interface IExcelChartList : IDrawingItems, IEnumerable
{
	int IndexOf(ExcelChart chart);
	void Insert(int index, ExcelChart chart);
}

/// <summary>
/// Works on a Span&lt;Vector4&gt;, the same span shape that Vector4Action takes, so values can be
/// written into the caller's buffer without allocating.
/// </summary>
internal interface IVector4Writer
{
	void WriteVectors(Span<Vector4> values, IdentityTransform transform);
}
