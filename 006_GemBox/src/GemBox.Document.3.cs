/*
 * Gathers several independent internal helpers for rendering, PDF content parsing, document export
 * and image processing. TiledDrawable repeats one tile across a clip area by translating a shared
 * renderer once per tile. It compares instances by pattern identity, color, transform identity and
 * rounded scale. DocumentConverter turns a report node into a DocumentModel and sends each node
 * attribute to a built-in or a custom document property. The remaining types are small holders and
 * factories: a font-setting operator handler, a fixed-tag chunk, a font table with an empty record
 * map, two 3x3 gradient kernels and a resample filter chosen from compression settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using GemBox.Document;

/// <summary>
/// Immutable tiled image source whose pixels come from a TileRenderer, so WithTransform returns a
/// new instance instead of changing transform.
/// </summary>
internal sealed class TiledDrawable : TransformedShape2, IEquatable<TiledDrawable> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TilingPattern pattern;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorValue4? color;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawKey drawKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TileRenderer tileRenderer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RenderContext renderContext;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingSurface surface;

	public TiledDrawable(TilingPattern pattern, ColorValue4? color, DrawKey drawKey, TileRenderer tileRenderer, RenderContext renderContext, DrawingSurface surface, Matrix3x2 matrix = default) : base(matrix) {
		this.pattern = pattern;
		this.color = color;
		this.drawKey = drawKey;
		this.tileRenderer = tileRenderer;
		this.renderContext = renderContext;
		this.surface = surface;
	}

	/// <summary>
	/// Transparency depends only on the tile renderer's content, not on color or transform.
	/// </summary>
	public override TransparencyFlags CreateDrawable() {
		return tileRenderer.GetTransparency();
	}

	public override TransformedShape2 WithTransform(Matrix3x2 matrix) {
		return new TiledDrawable(pattern, color, drawKey, tileRenderer, renderContext, surface, matrix);
	}

	/// <summary>
	/// The tile grid's origin is the brush origin, taken through drawKey.
	/// </summary>
	internal Vector2 GetOffset() {
		return drawKey.GetBrush().GetOrigin().ToVector2();
	}

	public override SizeD Size {
		get {
			return drawKey.GetBrush().GetSize().ToSizeD();
		}
	}

	/// <summary>
	/// Renders one tile, anchored at the brush rectangle's bottom-left and using the current
	/// transform. Draw2 does the repetition across the clip area.
	/// </summary>
	public override void Draw(DrawingContextBase context) {
		tileRenderer.Render(new ContentRenderer2(((DoubleRect)drawKey.GetBrush()).GetBottomLeft(), context, renderContext, surface, drawKey, transform), context);
	}

	public override void Draw2(ContentRenderer2 renderer, DrawingContextBase context, Bounds tileBounds, Bounds clipBounds, Alignment? alignment) {
		// The index range covers every tile that touches the clip area. Example: a tile at left 0,
		// right 10, width 10, with clip left -25 and right 35, gives floor(-2.5) = -3 and
		// ceil(2.5) = 3. That is seven columns spanning -30 to 40.
		int minIndexX = (int)Math.Floor((clipBounds.GetLeft() - tileBounds.GetLeft()) / tileBounds.GetWidth());
		int maxIndexX = (int)Math.Ceiling((clipBounds.GetRight() - tileBounds.GetRight()) / tileBounds.GetWidth());
		int minIndexY = (int)Math.Floor((clipBounds.GetTop() - tileBounds.GetTop()) / tileBounds.GetHeight());
		int maxIndexY = (int)Math.Ceiling((clipBounds.GetBottom() - tileBounds.GetBottom()) / tileBounds.GetHeight());
		double width = tileBounds.GetWidth();
		double height = tileBounds.GetHeight();
		for (int indexX = minIndexX; indexX <= maxIndexX; ++indexX) {
			for (int indexY = minIndexY; indexY <= maxIndexY; ++indexY) {
				// Each tile's translation is pushed and popped around its render. Without the pop,
				// translations would pile up across loop iterations.
				renderer.PushState();
				// Tile (0,0) already sits at tileBounds, so it needs no translation.
				if (indexX != 0 || indexY != 0) {
					Matrix3x2 translation = PolygonGeometry2.CreateTranslationMatrix(indexX * width, indexY * height);
					renderer.ApplyTransform(in translation);
				}
				tileRenderer.Render(renderer, context);
				renderer.PopState();
			}
		}
	}

	public override bool Equals(ImageSource2 other) {
		return other is TiledDrawable tiledDrawable && Equals(tiledDrawable);
	}

	/// <summary>
	/// pattern and the drawKey transform are compared by reference, so separately built but
	/// equal-looking objects are unequal. Scale is compared only through GetRoundedScale.
	/// </summary>
	public bool Equals(TiledDrawable other) {
		return other != null
			&& ReferenceEquals(pattern, other.pattern)
			&& color == other.color
			&& ReferenceEquals(drawKey.GetTransform(), other.drawKey.GetTransform())
			&& GetRoundedScale() == other.GetRoundedScale();
	}

	public override int GetHashCode() {
		// Combines the same four values that Equals compares, so equal instances give equal
		// hashes.
		return HashCombiner.Combine<TilingPattern, ColorValue4?, ContentId, double>(pattern, color, drawKey.GetTransform(), GetRoundedScale());
	}

	public override string ToString(string format, IFormatProvider formatProvider) {
		return string.Format(formatProvider, ResourceStrings.GetString(-1864742873), pattern, color, transform);
	}
}

/// <summary>
/// Handler for a font-setting text-state operator in a content stream. It takes a name operand and
/// a numeric operand.
/// </summary>
internal sealed class TextFieldCode : IElementStore {
	public TextFieldCode() {
	}

	public ColorSpace2 GetTemplate() {
		return ColorSpace2.Tf;
	}

	public ClippingKind GetRegistry() {
		return ClippingKind.TextState;
	}

	public int GetVersion() {
		return 252;
	}

	/// <summary>
	/// Casts rely on the operand order declared in Lookup: the name comes first, then the number.
	/// </summary>
	public void Execute(OperandList operands, ContentWriter2 writer) {
		writer.SetFont((Utf8Sequence)operands[0], ((NumericObject)operands[1]).GetValue());
	}

	public Operand2 Lookup(OperandList operands) {
		return OperandFactory.Create(this, operands, PdfObjectType.Name, PdfObjectType.Number);
	}
}

internal static class DocumentConverter {
	/// <summary>
	/// Builds the body from the node's children, then applies the name, the attribute properties
	/// and finally a non-empty hint as HyperlinkBase.
	/// </summary>
	public static DocumentModel ToDocumentModel(ReportNode node) {
		DocumentModel document = new DocumentExporter2().BuildDocument(node.GetChildren());
		document.SetName(node.GetName());
		CopyProperties(node.Attributes, document.DocumentProperties);
		if (!string.IsNullOrEmpty(node.GetHint())) {
			document.DocumentProperties.BuiltIn[BuiltInDocumentProperty.HyperlinkBase] = node.GetHint();
		}
		return document;
	}

	/// <summary>
	/// Each attribute yields both a possible built-in target and a custom name. SetProperty decides
	/// which one is used.
	/// </summary>
	private static void CopyProperties(IEnumerable<KeyValuePair<string, object>> attributes, DocumentProperties properties) {
		foreach (KeyValuePair<string, object> attribute in attributes) {
			SetProperty(properties, GetBuiltInProperty(attribute.Key), GetCustomName(attribute.Key), attribute.Value);
		}
	}

	/// <summary>
	/// Matching is exact, case-sensitive string equality against resource keys. Several properties
	/// accept either of two keys. A null or unmatched key returns null.
	/// </summary>
	private static BuiltInDocumentProperty? GetBuiltInProperty(string key) {
		if (key == null) {
			return null;
		}
		if (key == ResourceStrings.GetString(-1865338545)) {
			return BuiltInDocumentProperty.Title;
		}
		if (key == ResourceStrings.GetString(-1865338445)) {
			return BuiltInDocumentProperty.Author;
		}
		if (key == ResourceStrings.GetString(-1865338455)) {
			return BuiltInDocumentProperty.Subject;
		}
		if (key == ResourceStrings.GetString(-1865338369)) {
			return BuiltInDocumentProperty.Comments;
		}
		if (key == ResourceStrings.GetString(-1865338430) || key == ResourceStrings.GetString(-1865338823)) {
			return BuiltInDocumentProperty.DateContentCreated;
		}
		if (key == ResourceStrings.GetString(-1865338858) || key == ResourceStrings.GetString(-1865338469)) {
			return BuiltInDocumentProperty.DateLastSaved;
		}
		if (key == ResourceStrings.GetString(-1865338400)) {
			return BuiltInDocumentProperty.Category;
		}
		if (key == ResourceStrings.GetString(-1865338458)) {
			return BuiltInDocumentProperty.Status;
		}
		if (key == ResourceStrings.GetString(-1865338415)) {
			return BuiltInDocumentProperty.Keywords;
		}
		if (key == ResourceStrings.GetString(-1865338878)) {
			return BuiltInDocumentProperty.LastSavedBy;
		}
		if (key == ResourceStrings.GetString(-1865215674)) {
			return BuiltInDocumentProperty.Manager;
		}
		if (key == ResourceStrings.GetString(-1865215672)) {
			return BuiltInDocumentProperty.Company;
		}
		if (key == ResourceStrings.GetString(-1865338483)) {
			return BuiltInDocumentProperty.Application;
		}
		if (key == ResourceStrings.GetString(-1865338770) || key == ResourceStrings.GetString(-1865338768)) {
			return BuiltInDocumentProperty.DateLastPrinted;
		}
		if (key == ResourceStrings.GetString(-1865338792)) {
			return BuiltInDocumentProperty.RevisionNumber;
		}
		return null;
	}

	/// <summary>
	/// Exactly one resource key is refused as a custom name. Every other key, including keys that
	/// also map to a built-in property, stays available as a custom fallback.
	/// </summary>
	private static string GetCustomName(string key) {
		if (key == ResourceStrings.GetString(-1865338701)) {
			return null;
		}
		return key;
	}

	/// <summary>
	/// Null values are dropped. A built-in target takes only a non-empty string or a DateTime. Any
	/// other value falls through to the custom path. Example: a key mapped to Title with the int 5
	/// gives text null and is not a DateTime. It is therefore stored as a custom property under the
	/// key.
	/// </summary>
	private static void SetProperty(DocumentProperties properties, BuiltInDocumentProperty? builtInProperty, string customName, object value) {
		if (value == null) {
			return;
		}
		if (builtInProperty.HasValue) {
			string text = value as string;
			// A DateTime value makes text null, so it is converted to UTC and formatted with the
			// invariant culture to give a stable string.
			if (string.IsNullOrEmpty(text) && value is DateTime dateTime) {
				text = dateTime.ToUniversalTime().ToString(ResourceStrings.GetString(-1865338715), CultureInfo.InvariantCulture);
			}
			if (!string.IsNullOrEmpty(text)) {
				properties.BuiltIn[builtInProperty.Value] = text;
				return;
			}
		}
		// Only Boolean, Int32, Double, DateTime and String values become custom properties.
		// Others, such as Int64 or decimal, are silently skipped.
		if (customName != null) {
			switch (Type.GetTypeCode(value.GetType())) {
				case TypeCode.Boolean:
				case TypeCode.Int32:
				case TypeCode.Double:
				case TypeCode.DateTime:
				case TypeCode.String:
					properties.Custom[customName] = value;
					break;
			}
		}
	}
}

/// <summary>
/// Chunk with a fixed tag given at construction. It always asks for padding and reports a maximum
/// version of 0.
/// </summary>
internal sealed class UintConstant : VersionedChunk {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly uint tagValue;

	internal UintConstant(uint tagValue) {
		this.tagValue = tagValue;
	}

	public override uint TagValue() {
		return tagValue;
	}

	protected override bool RequiresPadding() {
		return true;
	}

	protected override uint MaxVersion() {
		return 0;
	}
}

/// <summary>
/// The records map starts empty and is exposed as a field, so callers fill it after Create.
/// </summary>
internal sealed class FontTable : CacheBase {
	internal readonly FontDescriptor4 descriptor;
	internal readonly IDictionary<ulong, BinaryRecord3> records;

	private FontTable(ResourceSource source, FontDescriptor4 descriptor, IDictionary<ulong, BinaryRecord3> records) : base(source) {
		this.descriptor = descriptor;
		this.records = records;
	}

	/// <summary>
	/// The descriptor is built from the reader together with the given identifier, character set,
	/// pitch-and-family and translation mode.
	/// </summary>
	internal static FontTable Create(ResourceSource source, uint identifier, ushort characterSet, ushort pitchAndFamily, uint translationMode, RecordReader reader) {
		return new FontTable(source, FontDescriptor4.Create(identifier, characterSet, pitchAndFamily, translationMode, reader), new Dictionary<ulong, BinaryRecord3>());
	}
}

internal static class SobelKernels {
	/// <summary>
	/// The X kernel weights rows 3, 10, 3, with the left column negative and the right column
	/// positive. It responds to horizontal change and sums to zero, so flat regions give 0.
	/// </summary>
	public static Matrix2<float> SobelX() {
		return (Matrix2<float>)new float[,] { { -3f, 0f, 3f }, { -10f, 0f, 10f }, { -3f, 0f, 3f } };
	}

	/// <summary>
	/// The Y kernel is the vertical counterpart: the top row is positive, the bottom row negative,
	/// and it also sums to zero.
	/// </summary>
	public static Matrix2<float> SobelY() {
		return (Matrix2<float>)new float[,] { { 3f, 10f, 3f }, { 0f, 0f, 0f }, { -3f, -10f, -3f } };
	}
}

internal abstract class ResampleFilter : ImageFilter {
	private readonly int size;
	private readonly bool enabled;
	private readonly int window;

	protected ResampleFilter(int size, bool enabled, int window) {
		this.size = size;
		this.enabled = enabled;
		this.window = window;
	}

	public int GetSize() {
		return size;
	}

	public bool IsEnabled() {
		return enabled;
	}

	public int GetWindow() {
		return window;
	}

	/// <summary>
	/// Global is used for InterpolationMode.Global and for any mode not listed. Only the two
	/// adaptive filters also receive the alignment setting.
	/// </summary>
	public static ResampleFilter Create(CompressionSettings settings) {
		ResampleFilter filter;
		switch (settings.GetTable()) {
			case InterpolationMode.Global:
				filter = new GlobalFilter(settings.GetBufferSize(), settings.GetUseChecksum(), settings.GetMaxLength());
				break;
			case InterpolationMode.AdaptiveTileInterpolation:
				filter = new TileInterpolationFilter(settings.GetBufferSize(), settings.GetUseChecksum(), settings.GetMaxLength(), settings.GetAlignment());
				break;
			case InterpolationMode.AdaptiveSlidingWindow:
				filter = new SlidingWindowFilter(settings.GetBufferSize(), settings.GetUseChecksum(), settings.GetMaxLength(), settings.GetAlignment());
				break;
			default:
				filter = new GlobalFilter(settings.GetBufferSize(), settings.GetUseChecksum(), settings.GetMaxLength());
				break;
		}
		return filter;
	}
}
