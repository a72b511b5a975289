/*
 * Groups several independent internal helpers. LinePair reads two value records from one
 * big-endian reader. PnmFormat recognises a two-byte file signature. StatefulBase is a parser base
 * whose scope structs save the current document, handle or stream position and restore them on
 * Dispose. RgbPixel is a four-byte record, and TriangleRef reads and writes mesh vertices and
 * builds a per-triangle shading shape. TypeActivator finds implementations by reflection,
 * DrawingOperation2 builds and runs drawing operations, and DateTimeText parses and formats
 * header-style date strings.
 */
#pragma warning disable			//  disable all warnings

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

#nullable enable

/// <summary>
/// Holds two value records that are both read from the same reader when the pair is built;
/// afterwards the pair only returns them.
/// </summary>
internal readonly struct LinePair
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ValueRecord firstLine;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ValueRecord secondLine;

	public LinePair(BigEndianReader reader, RecordOffset firstOffset, RecordOffset secondOffset)
	{
		// The first record is read before the second, so any reader state the first read changes
		// is already in place when the second is read.
		firstLine = new ValueRecord(reader, firstOffset);
		secondLine = new ValueRecord(reader, secondOffset);
	}

	public ValueRecord GetFirstLine()
	{
		return firstLine;
	}

	public ValueRecord GetSecondLine()
	{
		return secondLine;
	}
}

/// <summary>
/// Signature detector that reports the language catalog when the input starts with a matching
/// two-byte header, and reports nothing otherwise.
/// </summary>
internal sealed class PnmFormat : FormatDetector2
{
	public PnmFormat()
	{

	}


	/// <summary>
	/// Two is exactly the number of bytes IsPnmSignature inspects, so callers should supply at
	/// least that many.
	/// </summary>
	[SpecialName]
	public int GetSignatureLength()
	{
		return 2;
	}

	/// <summary>
	/// A null result means the data is not this format; a match always yields the shared catalog
	/// instance rather than a new one.
	/// </summary>
	public ICatalog? Detect(ReadOnlySpan<byte> data)
	{
		if (!IsPnmSignature(data))
			return null;

		return LanguageCatalog.GetInstance();
	}

	private bool IsPnmSignature(ReadOnlySpan<byte> data)
	{
		// The length check guards both indexes. Subtracting 49 and comparing as unsigned tests a
		// range in one step: a second byte of 49 to 54 passes, 55 gives 6 and fails, and 48 wraps
		// to a huge value and fails.
		return 1 < data.Length && data[0] == 80 && (uint)(data[1] - 48 - 1) < 6u;
	}
}

/// <summary>
/// Parser base that keeps a current document and handle for object lookups. BeginScope and
/// BeginPosition hand back structs that put the previous state back on Dispose, so they are meant
/// for using blocks.
/// </summary>
internal abstract class StatefulBase : ObjectParserBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDocument document;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DocumentHandle handle;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected DocumentHandle SecondState
	{
		get { return handle; }
	}

	internal StatefulBase(IStreamReader? reader, SourceBase source)
		: base(reader, source)
	{

	}

	/// <summary>
	/// The target is initialized with its operand before being registered, so anything reached
	/// through registration already sees initialized content.
	/// </summary>
	internal void ApplyTo(IndirectObject target, Operand? operand)
	{
		target.Initialize(operand);
		this.RegisterObject(target);
	}

	protected Operand? ResolveStyle(IndirectObject target, bool flag)
	{
		return ReadOperand(flag);
	}

	protected sealed override IndirectObject LookupState(ContentToken token)
	{
		return document[token];
	}

	/// <summary>
	/// The scope must be built before the fields are overwritten, because it captures the old
	/// document and handle; reversing the order would make Dispose restore the new values.
	/// </summary>
	protected StateScope BeginScope(PdfDocument newDocument, DocumentHandle newHandle)
	{
		StateScope scope = new StateScope(this);
		document = newDocument;
		handle = newHandle;

		return scope;
	}

	protected StateScope BeginScope(IndirectObject target)
	{
		return BeginScope(target.Document, target.Parent.Handle);
	}

	/// <summary>
	/// The position is captured by the scope before SetPosition moves it, so disposing returns the
	/// reader to where it was before this call.
	/// </summary>
	internal PositionScope BeginPosition(long position)
	{
		PositionScope scope = new PositionScope(this);
		SetPosition(position);

		return scope;
	}

	/// <summary>
	/// Snapshot of the owner's document and handle taken at construction; Dispose writes both back,
	/// which lets nested scopes unwind in reverse order.
	/// </summary>
	internal struct StateScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly StatefulBase owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDocument savedDocument;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly DocumentHandle savedHandle;

		internal StateScope(StatefulBase owner)
		{
			this.owner = owner;
			savedDocument = owner.document;
			savedHandle = owner.handle;
		}

		public void Dispose()
		{
			owner.document = savedDocument;
			owner.handle = savedHandle;
		}
	}

	/// <summary>
	/// Snapshot of the owner's stream position, restored by Dispose.
	/// </summary>
	internal struct PositionScope : IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly StatefulBase owner;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly long savedPosition;

		public PositionScope(StatefulBase owner)
		{
			this.owner = owner;
			savedPosition = owner.GetPosition();
		}

		public void Dispose()
		{
			owner.SetPosition(savedPosition);
		}
	}
}

internal sealed partial class StreamSource3 : StreamSourceBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected ContentData content;

	/// <summary>
	/// Factory that only forwards to the constructor with the same stream and mode.
	/// </summary>
	public static StreamSource3 Open(Stream stream, StreamSourceBase.SourceMode mode)
	{
		return new StreamSource3(stream, mode);
	}

	public ContentData GetContent()
	{
		return content;
	}
}

/// <summary>
/// Fixed four-byte pixel record of red, green and blue plus one padding byte that is never stored.
/// </summary>
[VariableSize(Size = 4)]
internal sealed class RgbPixel : BinaryRecord2
{
	private byte red;
	private byte green;
	private byte blue;

	public RgbPixel()
	{

	}


	public byte GetRed()
	{
		return red;
	}

	public void SetRed(byte value)
	{
		red = value; 
	}

	public byte GetGreen()
	{
		return green;
	}

	public void SetGreen(byte value)
	{
		green = value; 
	}

	public byte GetBlue()
	{
		return blue;
	}

	public void SetBlue(byte value)
	{
		blue = value; 
	}


	public byte GetPadding()
	{
		return (byte)0x00;
	}

	/// <summary>
	/// The fourth byte is consumed only to keep the record at four bytes, so a padding value in the
	/// input is lost on a read and write round trip.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetRed(reader.ReadByte());
		SetGreen(reader.ReadByte());
		SetBlue(reader.ReadByte());

		// ignore:
		reader.ReadByte();
	}

	/// <summary>
	/// Writes the same four-byte layout that Read expects, with the padding always written as zero.
	/// </summary>
	public override void Write(BinaryWriter writer)
	{
		writer.Write(GetRed());
		writer.Write(GetGreen());
		writer.Write(GetBlue());
		writer.Write(GetPadding());
	}

	/// <summary>
	/// Adds one labelled line per byte, padding included, after whatever the base record appends.
	/// </summary>
	public override void AppendTo(StringBuilder builder)
	{
		base.AppendTo(builder);

		builder.AppendLine(ResourceStrings.GetString(-1865299029) + GetRed());
		builder.AppendLine(ResourceStrings.GetString(-1865299014) + GetGreen());
		builder.AppendLine(ResourceStrings.GetString(-1865299017) + GetBlue());
		builder.AppendLine(ResourceStrings.GetString(-1865296696) + GetPadding());
	}
}

/// <summary>
/// Lightweight view of one triangle whose three vertices live in a shared vertex buffer at the
/// given indexes. Reads and writes go straight to that buffer, so copies of this struct all see and
/// change the same data.
/// </summary>
internal struct TriangleRef : IMeshTriangle
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly VertexBuffer buffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TriangleTag tag;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int indexA;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int indexB;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly int indexC;

	internal TriangleRef(VertexBuffer buffer, TriangleTag tag, int indexA, int indexB, int indexC)
	{
		this.buffer = buffer;
		this.tag = tag;
		this.indexA = indexA;
		this.indexB = indexB;
		this.indexC = indexC;
	}

	internal VertexBuffer GetBuffer()
	{
		return buffer;
	}

	public TriangleTag GetTag()
	{
		return tag;
	}

	/// <summary>
	/// The position is read at the vertex index and its extra value two slots later; the buffer
	/// mode decides whether that value is a colour or a shading parameter. Vertices B and C follow
	/// the same pattern.
	/// </summary>
	public MeshVertex GetVertexA()
	{
		MeshVertex vertex;

		if (!buffer.UsesParameter())
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexA), buffer.ReadColor(indexA + 2));
		}
		else
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexA), buffer.ReadParameter(indexA + 2));
		}

		return vertex;
	}

	/// <summary>
	/// The point is written before the kind check, so a vertex rejected for not matching the buffer
	/// mode still leaves its new position in the buffer. A parameter buffer requires a parameter
	/// vertex and a colour buffer forbids one.
	/// </summary>
	internal void SetVertexA(MeshVertex vertex)
	{
		buffer.WritePoint(indexA, vertex.GetPosition());

		if (buffer.UsesParameter())
		{
			if (!vertex.HasParameter())
			{
				throw new ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864702370));
			}

			buffer.WriteParameter(indexA + 2, vertex.GetParameter());
		}
		else
		{
			if (vertex.HasParameter())
			{
				throw new ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864702370));
			}

			buffer.WriteColor(indexA + 2, vertex.GetColor());
		}
	}

	public MeshVertex GetVertexB()
	{
		MeshVertex vertex;

		if (!buffer.UsesParameter())
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexB), buffer.ReadColor(indexB + 2));
		}
		else
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexB), buffer.ReadParameter(indexB + 2));
		}

		return vertex;
	}

	internal void SetVertexB(MeshVertex vertex)
	{
		buffer.WritePoint(indexB, vertex.GetPosition());

		if (buffer.UsesParameter())
		{
			if (!vertex.HasParameter())
			{
				throw new ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864702400));
			}

			buffer.WriteParameter(indexB + 2, vertex.GetParameter());
		}
		else
		{
			if (vertex.HasParameter())
			{
				throw new ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864702400));
			}

			buffer.WriteColor(indexB + 2, vertex.GetColor());
		}
	}

	public MeshVertex GetVertexC()
	{
		MeshVertex vertex;

		if (!buffer.UsesParameter())
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexC), buffer.ReadColor(indexC + 2));
		}
		else
		{
			vertex = new MeshVertex(buffer.ReadPoint(indexC), buffer.ReadParameter(indexC + 2));
		}

		return vertex;
	}

	internal void SetVertexC(MeshVertex vertex)
	{
		buffer.WritePoint(indexC, vertex.GetPosition());

		if (buffer.UsesParameter())
		{
			if (!vertex.HasParameter())
				throw new ArgumentException(ResourceStrings.GetString(-1864700217), ResourceStrings.GetString(-1864702286));

			buffer.WriteParameter(indexC + 2, vertex.GetParameter());
		}
		else
		{
			if (vertex.HasParameter())
				throw new ArgumentException(ResourceStrings.GetString(-1864700439), ResourceStrings.GetString(-1864702286));

			buffer.WriteColor(indexC + 2, vertex.GetColor());
		}
	}

	public override string ToString()
	{
		return string.Format(MeshVertex.Culture, ResourceStrings.GetString(-1864702300), GetTag(), GetVertexA().ToString(ResourceStrings.GetString(-1864702060), MeshVertex.Culture), GetVertexB().ToString(ResourceStrings.GetString(-1864702060), MeshVertex.Culture), GetVertexC().ToString(ResourceStrings.GetString(-1864702060), MeshVertex.Culture));
	}

	/// <summary>
	/// Builds the shape used to shade this triangle from the three vertex positions and their
	/// colours or parameters. A degenerate triangle yields null.
	/// </summary>
	BoundedShape IMeshTriangle.CreateShape(bool useFunction, ColorTransform transform, ColorSpace3 colorSpace, object state)
	{
		double determinant;
		Point2D point;
		double x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13;

		MeshVertex vertexA, vertexB, vertexC;
		
		vertexA = GetVertexA();
		vertexB = GetVertexB();
		vertexC = GetVertexC();

		point = vertexA.GetPosition();
		x1 = point.X();
		point = vertexA.GetPosition();
		y1 = point.Y();

		point = vertexB.GetPosition();
		x2 = point.X();
		point = vertexB.GetPosition();
		y2 = point.Y();

		point = vertexC.GetPosition();
		x3 = point.X();
		point = vertexC.GetPosition();
		y3 = point.Y();

		dx21 = x2 - x1;
		dx13 = x1 - x3;
		dy21 = y2 - y1;
		dy13 = y1 - y3;

		// Twice the signed area of the triangle. For A(0,0), B(1,0), C(0,1): dx21=1, dx13=0,
		// dy21=0, dy13=-1, so 0*0 - 1*(-1) = 1.
		determinant = dx13 * dy21 - dx21 * dy13;

		// Collinear points give zero, for example A(0,0), B(1,1), C(2,2): -2*1 - 1*(-2) = 0. There
		// is no area to interpolate over, so no shape is made.
		if (determinant == 0)
		{
			return null;
		}

		// The reciprocal is passed on, so the shape can multiply by it instead of dividing.
		determinant = 1 / determinant;

		// Without a function the vertex colours are converted through the colour space up front.
		// With a function the raw parameters and the transform are passed instead.
		if (!useFunction)
		{
			return new TripleChannelConverter(determinant, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13, colorSpace.ConvertColor(vertexA.GetColor().GetComponents()).GetValues(), colorSpace.ConvertColor(vertexB.GetColor().GetComponents()).GetValues(), colorSpace.ConvertColor(vertexC.GetColor().GetComponents()).GetValues());
		}
		else
		{
			return new FunctionShading(determinant, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13, vertexA.GetParameter(), vertexB.GetParameter(), vertexC.GetParameter(), transform);
		}
	}
}

internal static class TypeActivator
{
	/// <summary>
	/// Returns an instance of the only concrete type in this assembly that derives from or can be
	/// assigned to T. T itself counts when it is concrete. No match, more than one match, or a
	/// failing constructor all end in the catch and give default.
	/// </summary>
	internal static T? CreateSingleImplementation<T>()
	{
		T? instance;

		try
		{
			instance = (T)Activator.CreateInstance(ReflectionHelper.GetLoadableTypes(GetAssembly()).Single(type => (type.IsSubclassOf(typeof(T)) || typeof(T).IsAssignableFrom(type)) && !type.IsAbstract));
		}
		catch (Exception)
		{
			instance = default;
		}

		return instance;
	}

	private static Assembly GetAssembly()
	{
		return typeof(TypeActivator).Assembly;
	}

	private static IEnumerable<Type> FindImplementationTypes<T>(Assembly assembly)
	{
		return ReflectionHelper.GetLoadableTypes(assembly).Where(type =>
		{
			try
			{
				return (type.IsSubclassOf(typeof(T)) || typeof(T).IsAssignableFrom(type)) && !type.IsAbstract;
			}
			catch
			{
				return false;
			}
		});
	}

	/// <summary>
	/// Every constructor failure becomes default rather than an exception. With zero or one
	/// candidate, that single instance (possibly default) is returned. With several, exactly one
	/// must report IsComplete, otherwise Single throws InvalidOperationException.
	/// </summary>
	private static T? SelectValidInstance<T>(IEnumerable<Type> types)
		where T : IValidatable
	{
		List<T> instances = types.Select(type =>
		{
			try
			{
				return (T)Activator.CreateInstance(type);
			}
			catch
			{
				return default(T);
			}
		}).ToList();

		if (1 >= instances.Count)
		{
			return instances.SingleOrDefault();
		}
		else
		{
			return instances.Single(instance => instance.IsComplete());
		}
	}
}

/// <summary>
/// Base for drawing operations that are created from a node's CreateInfo. The static helpers fill
/// in the path or item and the line and fill styles, then call a preparation hook before drawing.
/// </summary>
internal abstract class DrawingOperation2
{
	internal bool Enabled;

	private bool flagged;

	private DrawContext2? lineStyle;

	private ExtentHolder fillStyle;

	

	public abstract LayoutOptions CreateDescriptor();
	protected abstract ContainerNode GetPath();
	protected abstract void SetPath(ContainerNode path);
	protected abstract DrawOptions2 GetItem();
	protected abstract void SetItem(DrawOptions2 item);
	protected abstract void ApplyCore(ScalarBase value, SizedElementBase element);

	public abstract void Draw(DrawingContextBase context);



	internal bool GetFlagged()
	{
		return flagged;
	}

	internal void SetFlagged(bool value)
	{
		flagged = value; 
	}

	protected DrawContext2? GetLineStyle()
	{
		return lineStyle;
	}

	private void SetLineStyle(DrawContext2? value)
	{
		lineStyle = value; 
	}

	protected ExtentHolder GetFillStyle()
	{
		return fillStyle;
	}

	private void SetFillStyle(ExtentHolder value)
	{
		fillStyle = value; 
	}

	public DrawOptions2 GetCurrentItem()
	{
		return GetItem();
	}

	private void SetStyles(DrawContext2? line, ExtentHolder fill)
	{
		SetLineStyle(line);
		SetFillStyle(fill);
	}

	protected virtual void Prepare(AnchorCollection? anchors)
	{

	}

	protected virtual void PrepareWith(AnchorCollection? first, AnchorCollection? second)
	{

	}

	

	public void Apply(ScalarBase value, SizedElementBase element)
	{
		ApplyCore(value, element);
	}

	

	/// <summary>
	/// Temporarily shifts each item's border-style point by the offsets, with the real part as x
	/// and the imaginary part as y, then draws it. An offset of (10, 5) on a point at (2, 3) draws
	/// it at (12, 8).
	/// </summary>
	public static void DrawTranslated(DrawingContextBase context, IEnumerable<DrawOptions2> items, double offsetX, double offsetY, DrawContext2? line, ExtentHolder fill, AnchorCollection? first, AnchorCollection? second)
	{
		ScalarBase position;

		double originalReal, originalImaginary; 

		foreach (DrawOptions2 item in items)
		{
			originalReal = item.GetLayout().GetBorderStyle().GetReal();
			originalImaginary = item.GetLayout().GetBorderStyle().GetImaginary();

			position = item.GetLayout().GetBorderStyle();
			position.SetReal(position.GetReal() + offsetX);
			position = item.GetLayout().GetBorderStyle();
			position.SetImaginary(position.GetImaginary() + offsetY);

			try
			{
				Draw(context, item, line, fill, first, second);
			}
			finally
			{
				// Restoring in finally puts the original coordinates back even when drawing
				// throws, so items are not left shifted.
				item.GetLayout().GetBorderStyle().SetReal(originalReal);
				item.GetLayout().GetBorderStyle().SetImaginary(originalImaginary);
			}
		}
	}

	/// <summary>
	/// The path and styles are set before Prepare runs, so overrides of Prepare can already read
	/// them.
	/// </summary>
	public static DrawingOperation2 CreateForPath(ContainerNode path, DrawContext2? line, ExtentHolder fill, AnchorCollection? anchors)
	{
		DrawingOperation2 operation = path.CreateInfo();

		operation.SetPath(path);
		operation.SetStyles(line, fill);
		operation.Prepare(anchors);

		return operation;
	}

	/// <summary>
	/// Same set-up order as CreateForPath, but for a single item, and with the two-anchor
	/// preparation hook.
	/// </summary>
	private static DrawingOperation2 CreateForItem(DrawOptions2 item, DrawContext2? line, ExtentHolder fill, AnchorCollection? first, AnchorCollection? second)
	{
		DrawingOperation2 operation = item.GetNode().CreateInfo();

		operation.SetItem(item);
		operation.SetStyles(line, fill);
		operation.PrepareWith(first, second);

		return operation;
	}

	public static void Draw(DrawingContextBase context, DrawOptions2 item, DrawContext2? line, ExtentHolder fill, AnchorCollection? first, AnchorCollection? second)
	{
		CreateForItem(item, line, fill, first, second).Draw(context);
	}
}

/// <summary>
/// Parses and formats header-style date-times: an optional day name, then day, month abbreviation,
/// year, time and zone. Parsing works on a reader and falls back to DateTime.Parse for text it
/// cannot handle.
/// </summary>
internal static class DateTimeText
{
	/// <summary>
	/// The day name is optional, but when present it must be followed by separator code 44. Its
	/// text is discarded and not checked against the date.
	/// </summary>
	private static void SkipDayOfWeek(DisposableResource reader)
	{
		if (HeaderCodec2.IsAlpha(reader.GetEndIndex()))
		{
			// The maximum capacity of 3 makes a longer alphabetic token throw when appended, which
			// turns it into a parse failure.
			StringBuilder dayName = new StringBuilder(3, 3);

			HeaderCodec2.ReadHeaderToken(reader, dayName, TokenKind.Alpha, true, true, false);
			HeaderCodec2.SkipCfws(reader, true);

			if (44 != reader.GetEndIndex())
			{
				throw new FormatException(ResourceStrings.GetString(-1865057127));
			}

			reader.CanRelease();
			HeaderCodec2.SkipCfws(reader, true);
		}
	}

	private static void ReadDate(DisposableResource reader, out int day, out int month, out int year)
	{
		HeaderCodec2.ReadInt(reader, true, out day);
		HeaderCodec2.SkipCfws(reader, true);

		StringBuilder monthName = new StringBuilder();
		HeaderCodec2.ReadHeaderToken(reader, monthName, TokenKind.Alpha, true, true, false);
		HeaderCodec2.SkipCfws(reader, true);

		// The month must match an invariant abbreviated month name exactly. A zero-based index of
		// 0 becomes month 1, and an unknown name gives -1 and throws.
		month = Array.IndexOf(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames, monthName.ToString());

		if (0 > month)
		{
			throw new FormatException(ResourceStrings.GetString(-1865057068));
		}

		month = month + 1;

		HeaderCodec2.ReadInt(reader, true, out year);
		HeaderCodec2.SkipCfws(reader, true);

		// Short years are widened: 49 gains 2000 to become 2049, 50 gains 1900 to become 1950, and
		// values of 1000 or more are kept as they are.
		if (50 > year)
		{
			year = year + 2000;
		}
		else if (1000 > year)
		{
			year = year + 1900;
		}
	}

	/// <summary>
	/// Hour and minute are required and separated by code 58. Seconds are read only if another 58
	/// follows, otherwise they are 0.
	/// </summary>
	private static void ReadTime(DisposableResource reader, out int hour, out int minute, out int second)
	{
		HeaderCodec2.ReadInt(reader, true, out hour);
		HeaderCodec2.SkipCfws(reader, true);

		if (58 != reader.GetEndIndex())
		{
			throw new FormatException(ResourceStrings.GetString(-1865057079));
		}

		reader.CanRelease();
		HeaderCodec2.SkipCfws(reader, true);

		HeaderCodec2.ReadInt(reader, true, out minute);
		HeaderCodec2.SkipCfws(reader, true);

		if (58 == reader.GetEndIndex())
		{
			reader.CanRelease();
			HeaderCodec2.SkipCfws(reader, true);

			HeaderCodec2.ReadInt(reader, true, out second);
			HeaderCodec2.SkipCfws(reader, true);
		}
		else
		{
			second = 0;
		}
	}

	/// <summary>
	/// Returns the zone offset in minutes east of UTC. It accepts a signed four-digit number, a
	/// single letter, or a name of up to three letters; any other input throws FormatException.
	/// </summary>
	private static int ReadZoneOffset(DisposableResource reader)
	{
		StringBuilder token;
		string zone;
		char letter;
		int offset = 0;
		int hours;

		if (43 == reader.GetEndIndex() || 45 == reader.GetEndIndex())
		{
			// The sign character is left in place for ReadInt, so it becomes part of the number.
			HeaderCodec2.ReadInt(reader, false, out offset);

			// Splits hhmm into hours and minutes: 530 gives 5*60 + 30 = 330, and -530 gives -5*60
			// + (-30) = -330, because division truncates toward zero.
			hours = offset / 100;
			offset = hours * 60 + (offset - (hours * 100));
		}
		else if (HeaderCodec2.IsAlpha(reader.GetEndIndex()))
		{
			token = new StringBuilder();
			HeaderCodec2.ReadHeaderToken(reader, token, TokenKind.Alpha, false, true, false);

			if (1 == token.Length)
			{
				letter = char.ToUpperInvariant(token[0]);

				if (letter < 'A' || 'J' == letter || 'Z' < letter)
				{
					throw new FormatException(ResourceStrings.GetString(-1865059563));
				}

				if ('J' > letter)
				{
					offset = -(letter - 'A' + 1);
				}
				else if ('N' > letter)
				{
					offset = -(letter - 'A');
				}
				else if ('Z' > letter)
				{
					offset = (letter - 'N' + 1);
				}
			}
			else if (3 >= token.Length)
			{
				// Names of two or three letters that match none of the looked-up strings are
				// accepted with an offset of 0 rather than rejected.
				zone = token.ToString().ToUpperInvariant();

				if (zone == ResourceStrings.GetString(-1865059467))
				{
					offset = -4;
				}
				else if (zone == ResourceStrings.GetString(-1865059461) || zone == ResourceStrings.GetString(-1865059487))
				{
					offset = -5;
				}
				else if (zone == ResourceStrings.GetString(-1865059491) || zone == ResourceStrings.GetString(-1865059497))
				{
					offset = -6;
				}
				else if (zone == ResourceStrings.GetString(-1865059517) || zone == ResourceStrings.GetString(-1865059511))
				{
					offset = -7;
				}
				else if (zone == ResourceStrings.GetString(-1865059393))
				{
					offset = -8;
				}
			}
			else
			{
				throw new FormatException(ResourceStrings.GetString(-1865059419));
			}

			// The letter and name branches work in hours, so only they are converted to minutes
			// here; the numeric branch has already produced minutes.
			offset = offset * 60;
		}
		else
		{
			throw new FormatException(ResourceStrings.GetString(-1865059419));
		}

		return offset;
	}

	/// <summary>
	/// The parts are read in strict order from one reader. The DateTime is built as UTC first, so
	/// an invalid day such as 31 in a 30-day month throws before the zone is read.
	/// </summary>
	public static DateTime ParseDateTime(DisposableResource reader)
	{
		int day, month, year;
		int hour, minute, second;

		SkipDayOfWeek(reader);

		ReadDate(reader, out day, out month, out year);
		ReadTime(reader, out hour, out minute, out second);

		// Subtracting the east offset converts wall time to UTC: 10:00 at +0530 (330 minutes)
		// becomes 04:30 UTC.
		return new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc).AddMinutes(-ReadZoneOffset(reader));
	}

	public static DateTime ParseDateTime(string text)
	{
		// Any failure in the strict parser, including an invalid date, is swallowed and the
		// invariant DateTime.Parse is tried instead. Only an error from that second parse reaches
		// the caller.
		try
		{
			using (DisposableResource reader = new StringCharReader(text))
			{
				return ParseDateTime(reader);
			}
		}
		catch
		{
			DateTime result = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeLocal);

			return result;
		}
	}

	public static string Format(DateTime value)
	{
		return FormatDate(value, false);
	}

	public static string FormatQuoted(DateTime value)
	{
		return FormatDate(value, true);
	}

	/// <summary>
	/// The capacity range of 31 to 34 leaves room for the two optional quote characters; text
	/// longer than 34 would throw on append.
	/// </summary>
	public static string FormatDate(DateTime value, bool quoted)
	{
		StringBuilder builder = new StringBuilder(31, 34);

		if (quoted)
		{
			builder.Append('"');
		}

		builder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865059441), value);

		// UTC values and unspecified values each get a fixed suffix. Local values get a formatted
		// zone suffix.
		switch (value.Kind)
		{
			case DateTimeKind.Utc:
				builder.Append(ResourceStrings.GetString(-1865059363));
				break;
			case DateTimeKind.Local:
				builder.AppendFormat(CultureInfo.InvariantCulture, ResourceStrings.GetString(-1865059349), value);
				// Deletes the single character three places from the end of the builder, for
				// example index 27 when the length is 30, so the local offset suffix is shortened
				// by one character.
				builder.Remove(builder.Length - 3, 1);

				break;
			default:
				builder.Append(ResourceStrings.GetString(-1865059391));

				break;
		}

		if (quoted)
		{
			builder.Append('"');
		}

		return builder.ToString();
	}

	/// <summary>
	/// Converts to UTC first, then joins the first three characters of one formatted string with a
	/// second formatted string.
	/// </summary>
	public static string FormatHttpDate(DateTime value)
	{
		DateTime universal = value.ToUniversalTime();

		return universal.ToString(ResourceStrings.GetString(-1864960376), CultureInfo.InvariantCulture).Substring(0, 3) + universal.ToString(ResourceStrings.GetString(-1865059787), CultureInfo.InvariantCulture);
	}
}

#pragma warning restore			//  restore all warnings
