/*
 * A pattern brush that draws by replaying a recorded canvas, either once inside the style key's
 * fallback rectangle or repeatedly as translated tiles covering an area. Its fields are read-only,
 * and WithTransform builds a copy that shares every dependency and differs only in its transform.
 * Size and offset come from the style key's fallback bounds. Equality compares the definition and
 * the scheme by reference, the colour by value, and the opacity; the hash code combines the same
 * four values.
 */
using System;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class TiledPattern : PatternBrush, IEquatable<TiledPattern>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PatternDefinition _definition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorValue2? _color;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TextStyleKey _styleKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RecordingCanvas _recording;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ResourceCache _resources;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DrawingSurfaceBase _surface;

	[SpecialName]
	public override RecordingMetadata Surface()
	{
		return _recording.GetMetadata();
	}

	public override PatternBrush WithTransform(Matrix3x2 transform)
	{
		return new TiledPattern(_definition, _color, _styleKey, _recording, _resources, _surface, transform);
	}

	public TiledPattern(PatternDefinition definition, ColorValue2? color, TextStyleKey styleKey, RecordingCanvas recording, ResourceCache resources, DrawingSurfaceBase surface, Matrix3x2 transform = default)
		: base(transform)
	{
		_definition = definition;
		_color = color;
		_styleKey = styleKey;
		_recording = recording;
		_resources = resources;
		_surface = surface;
	}

	internal Vector2 GetOffset()
	{
		return _styleKey.GetFallback().GetOrigin().ToVector2();
	}

	public override ImageSize Size
	{
		get
		{
			return _styleKey.GetFallback().GetSize().ToImageSize();
		}
	}

	public override void Draw(DrawingContext2 context)
	{
		_recording.Replay(new DrawingCanvas(((BoundingRect)_styleKey.GetFallback()).GetRect(), context, _resources, _surface, _styleKey, Transform), context);
	}

	public override void DrawTiled(DrawingCanvas canvas, DrawingContext2 context, ClipRegion tile, ClipRegion area, AxisFlags? flags)
	{
		// Tile indices run from floor((area.left − tile.left) / width) to ceil((area.right −
		// tile.right) / width), and rows work the same way. Example: a tile spanning 0–10 and an
		// area from −5 to 25 give columns −1 to 2, drawn at offsets −10, 0, 10 and 20, which
		// together cover −10 to 30.
		int firstColumn = (int)Math.Floor((area.GetLeft() - tile.GetLeft()) / tile.GetWidth());
		int lastColumn = (int)Math.Ceiling((area.GetRight() - tile.GetRight()) / tile.GetWidth());
		int firstRow = (int)Math.Floor((area.GetTop() - tile.GetTop()) / tile.GetHeight());
		int lastRow = (int)Math.Ceiling((area.GetBottom() - tile.GetBottom()) / tile.GetHeight());
		double tileWidth = tile.GetWidth();
		double tileHeight = tile.GetHeight();
		for (int i = firstColumn; i <= lastColumn; i++)
		{
			for (int j = firstRow; j <= lastRow; j++)
			{
				// Save and Restore around each tile stop the translations from adding up across
				// tiles; tile (0, 0) is drawn untranslated.
				canvas.Save();
				if (i != 0 || j != 0)
				{
					Matrix3x2 translation = PointFactory.CreateTranslation(i * tileWidth, j * tileHeight);
					canvas.ConcatTransform(in translation);
				}
				_recording.Replay(canvas, context);
				canvas.Restore();
			}
		}
	}

	public override bool Equals(DrawableElement other)
	{
		TiledPattern pattern = other as TiledPattern;
		if (pattern != null)
		{
			return Equals(pattern);
		}
		return false;
	}

	/// <summary>
	/// The transform is not compared, and the scheme and definition must be the same instances.
	/// </summary>
	public bool Equals(TiledPattern other)
	{
		if (other != null && ReferenceEquals(_definition, other._definition) && _color == other._color && ReferenceEquals(_styleKey.GetScheme(), other._styleKey.GetScheme()) && GetOpacity() == other.GetOpacity())
		{
			return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine<PatternDefinition, ColorValue2?, LineData, double>(_definition, _color, _styleKey.GetScheme(), GetOpacity());
	}

	public override string ToString(string format, IFormatProvider provider)
	{
		return string.Format(provider, StringTable.GetLabel(-535540748), new object[3] { _definition, _color, Transform });
	}
}
