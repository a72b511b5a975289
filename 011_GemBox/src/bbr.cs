/*
 * Holds four separate types. ImageFileHeader is a fixed-layout record whose fields are serialized
 * in declaration order and also dumped as text lines. PathBuilder keeps an x/y cursor and a vertex
 * list that derived builders fill through abstract Add methods. ExportOptions is a plain bag of
 * settable values. AxialShading reads and edits the Coords, Extend, extend-mode and Function
 * entries of a PDF shading dictionary and turns them into an AxialRegion brush that maps each
 * point to a parameter along the start-to-end axis.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

[Size(Size = 108)]
sealed class ImageFileHeader : WmfRecordBase2
{
	RecordHeader header;
	uint width;
	uint height;
	uint depth;
	uint flags;
	ImageKind kind;
	Trailer trailer;
	float scale;
	float offset;
	float threshold;

	public ImageFileHeader()
	{
		// Header and trailer start as fresh instances, so ToBinaryWriter and AppendDetails can use
		// them without null checks.
		SetHeader(new RecordHeader());
		SetTrailer(new Trailer());
	}

	public RecordHeader GetHeader()
	{
		return header;
	}

	public void SetHeader(RecordHeader value)
	{
		header = value;
	}

	public uint GetWidth()
	{
		return width;
	}

	public void SetWidth(uint value)
	{
		width = value;
	}

	public uint GetHeight()
	{
		return height;
	}

	public void SetHeight(uint value)
	{
		height = value;
	}

	public uint GetDepth()
	{
		return depth;
	}

	public void SetDepth(uint value)
	{
		depth = value;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public void SetFlags(uint value)
	{
		flags = value;
	}

	public ImageKind GetKind()
	{
		return kind;
	}

	public void SetKind(ImageKind value)
	{
		kind = value;
	}

	public Trailer GetTrailer()
	{
		return trailer;
	}

	public void SetTrailer(Trailer value)
	{
		trailer = value;
	}

	public float GetScale()
	{
		return scale;
	}

	public void SetScale(float value)
	{
		scale = value;
	}

	public float GetOffset()
	{
		return offset;
	}

	public void SetOffset(float value)
	{
		offset = value;
	}

	public float GetThreshold()
	{
		return threshold;
	}

	public void SetThreshold(float value)
	{
		threshold = value;
	}

	public override void ToBinaryWriter(BinaryWriter writer)
	{
		// Write order is header, then width, height, depth, flags and kind as a uint, then
		// trailer, then scale, offset and threshold; the five uints and three floats take 32 bytes
		// besides the header and trailer.
		BinaryWriterExtensions.WriteSerializable(writer, GetHeader());

		writer.Write(GetWidth());
		writer.Write(GetHeight());
		writer.Write(GetDepth());
		writer.Write(GetFlags());
		writer.Write((uint)GetKind());
		BinaryWriterExtensions.WriteSerializable(writer, GetTrailer());
		writer.Write(GetScale());
		writer.Write(GetOffset());
		writer.Write(GetThreshold());
	}

	public override void AppendDetails(StringBuilder sb)
	{
		base.AppendDetails(sb);

		GetHeader().AppendDetails(sb);

		// Lines follow the same field order as ToBinaryWriter, each under its own label.
		sb.AppendLine("ColourMapOffset=" + GetWidth());
		sb.AppendLine("ColourMapLength=" + GetHeight());
		sb.AppendLine("CheckSum=" + GetDepth());
		sb.AppendLine("StripOffsetArrayOffset=" + GetFlags());
		sb.AppendLine("StripByteArrayOffset=" + GetKind());
		GetTrailer().AppendDetails(sb);
		sb.AppendLine("HorizontalResolution=" + GetScale());
		sb.AppendLine("VerticalResolution=" + GetOffset());
		sb.AppendLine("Gamma=" + GetThreshold());
	}
}

internal abstract class PathBuilder
{
	/// <summary>
	/// This is the live list returned by GetPoints; Reset clears it in place rather than replacing
	/// it.
	/// </summary>
	readonly IList<Vector2> vertices = new List<Vector2>();

	double x;
	double y;
	Vector2 current;

	protected PathBuilder() { }

	public double GetX()
	{
		return x;
	}

	public void SetX(double value)
	{
		x = value;
	}

	public double GetY()
	{
		return y;
	}

	public void SetY(double value)
	{
		y = value;
	}

	public Vector2 GetCurrent()
	{
		return current;
	}

	private void SetCurrent(Vector2 value)
	{
		current = value;
	}

	public IList<Vector2> GetPoints()
	{
		return vertices;
	}

	public abstract void Apply(PathSink sink);

	public abstract void AddHorizontal(double value);

	public abstract void AddVertical(double value);

	public abstract void AddCurve(double value);

	public abstract void AddArc(double value);

	public void CommitCurrent()
	{
		// Copies the cursor into current; SetCurrent is private, so only this method and Reset
		// change current.
		SetCurrent(Matrix3x2Factory.ToVector(GetX(), GetY()));
	}

	public void AddCurrentPoint()
	{
		// Appends the cursor position itself, not current, so the two differ if the cursor moved
		// after the last commit.
		GetPoints().Add(Matrix3x2Factory.ToVector(GetX(), GetY()));
	}

	public void Reset()
	{
		// Empties the vertex list and sets current and both cursor coordinates to zero.
		GetPoints().Clear();
		SetCurrent(default(Vector2));
		SetY(0);
		SetX(0);
	}
}

/// <summary>
/// Only stores values and checks none of them; limit stays null until it is set.
/// </summary>
sealed class ExportOptions : OptionsBase
{
	object tag;
	byte[] buffer;
	bool enabled;
	int count;
	double left;
	double right;
	bool visible;
	bool locked;
	int rows;
	int columns;
	int depth;
	int? limit;

	public ExportOptions() { }

	[SpecialName]
	public object GetTag()
	{
		return this.tag;
	}

	public void SetTag(object value)
	{
		this.tag = value;
	}

	[SpecialName]
	public byte[] GetBuffer()
	{
		return this.buffer;
	}

	public void SetBuffer(byte[] value)
	{
		this.buffer = value;
	}

	[SpecialName]
	public bool GetEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	[SpecialName]
	public int GetCount()
	{
		return this.count;
	}

	public void SetCount(int value)
	{
		this.count = value;
	}

	[SpecialName]
	public double GetLeft()
	{
		return this.left;
	}

	public void SetLeft(double value)
	{
		this.left = value;
	}

	[SpecialName]
	public double GetRight()
	{
		return this.right;
	}

	public void SetRight(double value)
	{
		this.right = value;
	}

	[SpecialName]
	public bool GetVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	[SpecialName]
	public bool GetLocked()
	{
		return this.locked;
	}

	public void SetLocked(bool value)
	{
		this.locked = value;
	}

	[SpecialName]
	public int GetRows()
	{
		return this.rows;
	}

	public void SetRows(int value)
	{
		this.rows = value;
	}

	[SpecialName]
	public int GetColumns()
	{
		return this.columns;
	}

	public void SetColumns(int value)
	{
		this.columns = value;
	}

	[SpecialName]
	public int GetDepth()
	{
		return this.depth;
	}

	public void SetDepth(int value)
	{
		this.depth = value;
	}

	[SpecialName]
	public int? GetLimit()
	{
		return this.limit;
	}

	public void SetLimit(int? value)
	{
		this.limit = value;
	}
}

internal sealed partial class AxialShading : PdfAnnotation
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName CoordsInfo = new VersionedName(StringTable.GetString(-1061098158), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName ExtendModeInfo = new VersionedName(StringTable.GetString(-1061097817), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName FunctionInfo = new VersionedName(StringTable.GetString(-1061097804), PdfObjectType.Function, 194, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(ReferenceFlags?));
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly VersionedName ExtendInfo = new VersionedName(StringTable.GetString(-1061097845), PdfObjectType.Array, 194, PdfVersion.PDF_1_0, ReferenceFlags.Optional, default(ReferenceFlags?));

	static AxialShading()
	{
		// Registers a factory so that dictionaries read as this type are wrapped through the
		// private constructor.
		ObjectSource.Register(PdfObjectFactory.ForDictionary<AxialShading>(dictionary => new AxialShading(dictionary)));
	}

	private AxialShading(PdfDictionary dictionary) : base(dictionary) { }

	public AxialShading(Point4 start, Point4 end, ColorSpace colorSpace = null) : base(ShadingType.Axial, colorSpace)
	{
		// Coords is stored as a flat array of four numbers: start x, start y, end x, end y.
		SetCoords(new NumberSeries(4) { start.GetX(), start.GetY(), end.GetX(), end.GetY() });
	}

	public AxialShading(Point4 start, Point4 end, params ColorStop2[] stops) : this(start, end, (IList<ColorStop2>)stops) { }

	public AxialShading(Point4 start, Point4 end, ColorSpecification2 startColor, ColorSpecification2 endColor)
		: this(start, end, new ColorStop2[] { new ColorStop2(startColor, 0), new ColorStop2(endColor, 1) }) { }

	[SpecialName]
	public override ShadingType GetShadingType() => ShadingType.Axial;

	void SetCoords(NumberSeries coords) => Dictionary.Set(CoordsInfo, coords.Items.GetEditableVersion(false));

	public Point4 GetStart()
	{
		NumberSeries coords = GetCoords();
		return new Point4(coords[0], coords[1]);
	}

	public void SetStart(Point4 value)
	{
		NumberSeries coords = GetCoords();
		// If the coords array has a parent object, a new array is stored instead of editing that
		// one; otherwise the first two items are updated in place. SetEnd does the same for items
		// 2 and 3.
		if (coords.Source.HasParentObject())
		{
			SetCoords(new NumberSeries(4) { value.GetX(), value.GetY(), coords[2], coords[3] });
			return;
		}

		coords[0] = value.GetX();
		coords[1] = value.GetY();
	}

	public Point4 GetEnd()
	{
		NumberSeries coords = GetCoords();
		return new Point4(coords[2], coords[3]);
	}

	public void SetEnd(Point4 value)
	{
		NumberSeries coords = GetCoords();
		if (coords.Source.HasParentObject())
		{
			SetCoords(new NumberSeries(4) { coords[0], coords[1], value.GetX(), value.GetY() });
			return;
		}

		coords[2] = value.GetX();
		coords[3] = value.GetY();
	}

	public void SetExtendMode(BlendMode3 value)
	{
		PdfArray array;

		// Normal removes the entry by storing null; any other mode is stored as a one-element
		// array.
		if (value != BlendMode3.Normal)
		{
			PointList list = new PointList(1);
			list.Add(value);
			array = list.storage;
		}
		else
		{
			array = null;
		}

		Dictionary.Set(ExtendModeInfo, array);
	}

	public IList<Colorant> GetFunctions() => ReadFunctions(FunctionInfo);

	public void SetFunctions(IList<Colorant> value)
	{
		// A null list and an empty list both throw ArgumentNullException.
		if (value == null || value.Count == 0)
			throw new ArgumentNullException(StringTable.GetString(-1061097837));

		SetFunctions(FunctionInfo, value, 1);
	}

	void SetExtend(BoolPair value)
	{
		DataNode2 node;

		if (value == null)
		{
			node = null;
		}
		else
		{
			// A pair must hold exactly two flags; any other count throws ArgumentException.
			if (value.Count != 2)
				throw new ArgumentException(RangeFormatter.ExpectedCount(2), StringTable.GetString(-1061097754));

			// When both flags are false the entry is removed, which reads back the same way,
			// because the getters report false for a missing entry.
			node = !value[0] && !value[1] ? null : value.Items.GetEditableVersion(false);
		}

		Dictionary.Set(ExtendInfo, node);
	}

	/// <summary>
	/// A missing Extend entry reads as false.
	/// </summary>
	public bool GetExtendStart() => GetExtend()?[0] ?? false;

	/// <summary>
	/// Reads the current end flag, so setting the start keeps the other half of the pair.
	/// </summary>
	public void SetExtendStart(bool value) => SetExtend(new BoolPair() { value, GetExtendEnd() });

	public bool GetExtendEnd() => GetExtend()?[1] ?? false;

	public void SetExtendEnd(bool value) => SetExtend(new BoolPair() { GetExtendStart(), value });

	private protected override Brush5 BuildAppearance()
	{
		Point4 start = GetStart();
		Point4 end = GetEnd();

		// Equal endpoints would make lengthSquared zero inside AxialRegion, so None is returned
		// instead.
		if (start == end)
			return Brush5.None;

		return new AxialRegion(start, end, GetExtendMode(), Functions2.Combine(GetFunctions()), GetExtendStart(), GetExtendEnd());
	}

	private sealed class AxialRegion : AxialBase
	{
		readonly double scaleX;
		readonly double scaleY;
		readonly double offset;

		public AxialRegion(Point4 start, Point4 end, BlendMode3 extendMode, VectorOperation function, bool extendStart, bool extendEnd)
			: base(extendMode, function, extendStart, extendEnd)
		{
			// Precomputes the projection t = ((p − start) · d) / |d|² in the form scaleX·x +
			// scaleY·y + offset.
			double dx = end.GetX() - start.GetX();
			double dy = end.GetY() - start.GetY();
			double lengthSquared = dx * dx + dy * dy;

			scaleX = dx / lengthSquared;
			scaleY = dy / lengthSquared;
			// Example: start (2,0) and end (4,0) give dx 2, lengthSquared 4, scaleX 0.5, scaleY 0
			// and offset −1, so x = 3 maps to t = 0.5, the start to 0 and the end to 1.
			offset = -(dx * start.GetX() + dy * start.GetY()) / lengthSquared;
		}

		protected override bool TryGetOffset(double x, double y, out double t)
		{
			// Values below 0 or above 1 lie before the start or past the end; t is returned
			// without clamping and the method always succeeds.
			t = scaleX * x + scaleY * y + offset;
			return true;
		}
	}
}
