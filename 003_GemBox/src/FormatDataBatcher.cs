/*
 * Collects pending shape and text format items in two queues and keeps one dictionary per format
 * kind, each keyed by the value itself. The two __nede5429c1f93efeabf71be9c overloads hand the new
 * item, its queue, the value 500, the matching cache and this batcher to FormatBatchWriter.sts.
 * The batcher is therefore both the listener that receives items and a handler passed along with
 * them.
 */
using System.Collections.Generic;
using GemBox.DrawingML;
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Drawing;

internal sealed class FormatDataBatcher :
	IFormatListener<ShapeFormatData>,
	IFormatHandler<ShapeFormatData>,
	IFormatHandler<FormatKey>,
	IFormatHandler<SolidFillFormatData>,
	IFormatHandler<PatternFillFormatData>,
	IFormatHandler<GradientFillFormatData>,
	IFormatHandler<PictureFillFormatData>,
	IFormatHandler<LineFormatData>,
	IFormatListener<TextFormatData>,
	IFormatHandler<TextFormatData>,
	IFormatHandler<TextParagraphFormatData>,
	IFormatHandler<TextBoxFormatData>
{
	readonly Queue<PendingItem<ShapeFormatData>> shapeQueue = new();
	readonly Queue<PendingItem<TextFormatData>> textQueue = new();

	/// <summary>
	/// Each cache maps a value to itself, so an equal value can be used as the key to get back the
	/// stored instance.
	/// </summary>
	readonly Dictionary<ShapeFormatData, ShapeFormatData> shapeCache;
	readonly Dictionary<FormatKey, FormatKey> keyCache;
	readonly Dictionary<LineFormatData, LineFormatData> lineCache;
	readonly Dictionary<FormatKeyPair<FormatValue>, FormatKeyPair<FormatValue>> valuePairCache;
	readonly Dictionary<TextFormatData, TextFormatData> textCache;
	readonly Dictionary<TextParagraphFormatData, TextParagraphFormatData> paragraphCache;
	readonly Dictionary<TextBoxFormatData, TextBoxFormatData> textBoxCache;

	public FormatDataBatcher()
	{
		shapeCache = new();
		keyCache = new();
		lineCache = new();
		valuePairCache = new();
		textCache = new();
		paragraphCache = new();
		textBoxCache = new();
	}

	public void __nede5429c1f93efeabf71be9c(PendingItem<ShapeFormatData> a) =>
		FormatBatchWriter.sts(shapeQueue, a, 500, shapeCache, this);
	
	/// <summary>
	/// Takes the same path as the shape overload, but with the text queue and the text cache.
	/// </summary>
	public void __nede5429c1f93efeabf71be9c(PendingItem<TextFormatData> a) =>
		FormatBatchWriter.sts(textQueue, a, 500, textCache, this);
}
