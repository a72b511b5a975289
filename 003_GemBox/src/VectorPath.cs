/*
 * Holds a 32-bit key and a path geometry, and reads both from a little-endian stream. Read first
 * queues all points in one of three encodings, then drains the queue by type codes. Each code
 * consumes zero, one or three points and may close the figure. Equality and hashing cover runtime
 * type, key and path, and Clone shares the same PathGeometry instance. WriteTo emits only the
 * 12-byte header, with a zero count and zero flags.
 */
using System;
using System.IO;

internal sealed class VectorPath : IDataBlock, IEquatable<VectorPath>
{
	#region Fields

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly uint terminalVertex;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PathGeometry path;

	#endregion

	#region Constructors

	public VectorPath(uint terminalVertex, PathGeometry path)
	{
		this.terminalVertex = terminalVertex;
		this.path = path;
	}

	protected VectorPath(VectorPath obj)
	{
		this.terminalVertex = obj.terminalVertex;
		this.path = obj.path;
	}

	#endregion

	#region Properties

	#region [protected]

	protected Type GetRuntimeType()
	{
		return typeof(VectorPath);
	}

	#endregion

	#region [public]

	public uint GetSize()
	{
		return 12u;
	}

	public uint GetKey()
	{
		return this.terminalVertex;
	}

	public PathGeometry GetShape()
	{
		return this.path;
	}

	#endregion

	#endregion

	#region Methods

	public static VectorPath Read(Stream reader)
	{
		// Header: key, point count and an encoding flag word, each a little-endian 32-bit value.
		uint terminalVertex = StreamExtensions.ReadUInt32LE(reader);
		uint pathSize = StreamExtensions.ReadUInt32LE(reader);
		uint separator = StreamExtensions.ReadUInt32LE(reader);

		// When both bits are set, the long form wins because it is tested first.
		bool isLong = (separator & 0x100000u) != 0;
		bool isCompact = (separator & 0x20000u) != 0;
		var positions = new System.Collections.Generic.Queue<System.Numerics.Vector2>();

		uint i;
		System.Numerics.Vector2 position;
		// All points are read before any type code, so the stream holds the point block followed
		// by the type block.
		if (isLong)
		{
			for (i = 0; i < pathSize; i++)
			{
				position = (System.Numerics.Vector2)FloatPoint.Read(reader);
				positions.Enqueue(position);
			}
		}
		else if (isCompact)
		{
			for (i = 0; i < pathSize; i++)
			{
				position = (System.Numerics.Vector2)CompactPoint.Read(reader);
				positions.Enqueue(position);
			}
		}
		else
		{
			for (i = 0; i < pathSize; i++)
			{
				position = (System.Numerics.Vector2)ShortPoint.Read(reader);
				positions.Enqueue(position);
			}
		}

		var twoDimensionalPath = new PathGeometry();

		var writer = twoDimensionalPath.Open();
		if (isLong)
		{
			// In the long form, each 16-bit header covers a run. A Bezier lowers the remaining
			// count by 3 and anything else by 1. Example: runCount 3 with a line opcode adds three
			// lines, while with a Bezier it adds one curve. The do-while adds at least one segment
			// even when runCount is 0.
			while (positions.Count > 0)
			{
				var rawSecondHalf = new PointHeader(StreamExtensions.ReadUInt16LE(reader));
				int remaining = rawSecondHalf.runCount;
				do
				{
					AddPointWithTypeToPath(positions, writer, rawSecondHalf.segment);
					remaining -= rawSecondHalf.segment.opcode == PathPointType.Bezier ? 3 : 1;
				}
				while (remaining > 0 && positions.Count > 0);
			}
		}
		else
		{
			while (positions.Count > 0)
			{
				var rawData = new SegmentHeader(ReadSegmentByte(reader));

				// A Bezier is followed by two more bytes, and the last of the three supplies the
				// opcode and close flag that are applied.
				if (rawData.opcode == PathPointType.Bezier)
				{
					for (i = 0; i < 2; i++)
						rawData = new SegmentHeader(ReadSegmentByte(reader));
				}

				// An opcode other than start, line or Bezier consumes no point, so the loop reads
				// another byte. Running out of bytes throws EndOfStreamException.
				AddPointWithTypeToPath(positions, writer, rawData);
			}
		}

		// The sink is closed after the last segment, before the geometry is wrapped in the new
		// instance.
		writer.Close();

		return new VectorPath(terminalVertex, twoDimensionalPath);
	}

	public void SetHeader(DrawingContext context)
	{
		context.Shape = this.GetShape();
	}

	private static byte ReadSegmentByte(Stream reader)
	{
		int value = reader.ReadByte();
		if (value < 0)
			throw new EndOfStreamException();

		return (byte)value;
	}

	private static void AddPointWithTypeToPath(System.Collections.Generic.Queue<System.Numerics.Vector2> positions, PathGeometry.PathGeometrySink writer, SegmentHeader data)
	{
		// Points needed per opcode: 3 for a Bezier, 1 for start or line, 0 otherwise. A shortfall
		// throws InvalidDataException before any point is dequeued.
		int required = data.opcode == PathPointType.Bezier ? 3
			: (data.opcode == PathPointType.Start || data.opcode == PathPointType.Line) ? 1
			: 0;
		if (positions.Count < required)
			throw new InvalidDataException();

		switch (data.opcode)
		{
			case PathPointType.Start:
				writer.BeginFigure(positions.Dequeue(), true, false);
				break;
			case PathPointType.Line:
				writer.LineTo(positions.Dequeue(), true, false);
				break;
			case PathPointType.Bezier:
				writer.BezierTo(positions.Dequeue(), positions.Dequeue(), positions.Dequeue(), true, false);
				break;
		}

		// The close flag takes effect after this segment's point has been added.
		if (data.flags == PackedPathDataType.CloseSubpath)
			writer.CloseFigure();
	}

	/// <summary>
	/// Writes the key, then two zero words: 12 bytes, as GetSize reports. Read back, this gives a
	/// point count of 0 and an empty path.
	/// </summary>
	public void WriteTo(Stream writer)
	{
		StreamExtensions.WriteUInt32LE(writer, this.GetKey());
		StreamExtensions.WriteUInt32LE(writer, 0);
		StreamExtensions.WriteUInt32LE(writer, 0);
	}

	public override string ToString()
	{
		var builder = new System.Text.StringBuilder(StringTable.GetLabel(-535615264));
		builder.Append(StringTable.GetLabel(-535621294));

		if (this.AppendFields(builder))
			builder.Append(' ');

		builder.Append('}');

		return builder.ToString();
	}

	protected bool AppendFields(System.Text.StringBuilder buffer)
	{
		// Throws InsufficientExecutionStackException rather than overflowing the stack if
		// formatting the shape recurses deeply.
		System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		buffer.Append(StringTable.GetLabel(-535615931));
		buffer.Append(this.GetSize().ToString());
		buffer.Append(StringTable.GetLabel(-535620418));
		buffer.Append(this.GetKey().ToString());
		buffer.Append(StringTable.GetLabel(-535615471));
		buffer.Append((object)this.GetShape());

		return true;
	}

	public static bool operator !=(VectorPath value1, VectorPath value2)
	{
		return !(value1 == value2);
	}

	/// <summary>
	/// True for the same reference, including both null; otherwise Equals decides, when the left
	/// side is non-null.
	/// </summary>
	public static bool operator ==(VectorPath value1, VectorPath value2)
	{
		return object.ReferenceEquals(value1, value2)
			|| (object)value1 != null
			&& value1.Equals(value2);
	}

	public override int GetHashCode()
	{
		int num = (System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(this.GetRuntimeType()) * -1521134295)
			+ System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(this.terminalVertex);

		return (num * -1521134295) + System.Collections.Generic.EqualityComparer<PathGeometry>.Default.GetHashCode(this.path);
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as VectorPath);
	}

	public bool Equals(VectorPath obj)
	{
		return object.ReferenceEquals(this, obj)
			|| (object)obj != null
			&& this.GetRuntimeType() == obj.GetRuntimeType()
			&& System.Collections.Generic.EqualityComparer<uint>.Default.Equals(this.terminalVertex, obj.terminalVertex)
			&& System.Collections.Generic.EqualityComparer<PathGeometry>.Default.Equals(this.path, obj.path);
	}

	public VectorPath Clone()
	{
		return new VectorPath(this);
	}

	public void Deconstruct(out uint terminalVertex, out PathGeometry path)
	{
		terminalVertex = this.GetKey();
		path = this.GetShape();
	}

	#endregion

	private ref struct SegmentHeader
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly PackedPathDataType flags;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly PathPointType opcode;

		public SegmentHeader(byte raw)
		{
			// The high nibble is the flag and the low nibble the opcode: 0x13 gives flag 1 and
			// opcode 3.
			this.flags = (PackedPathDataType)((raw & 0xF0) >> 4);
			this.opcode = (PathPointType)(raw & 0x0F);
		}
	}

	private ref struct PointHeader
	{
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly bool isCurveStart;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly int runCount;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public readonly SegmentHeader segment;

		public PointHeader(ushort raw)
		{
			this.isCurveStart = (raw & 0x8000) != 0;
			// The run count is raw masked with 0x2F00 and shifted right by 8, so 0x0301 gives 3.
			// The low byte becomes the segment header.
			this.runCount = (raw & 0x2F00) >> 8;
			this.segment = new SegmentHeader((byte)raw);
		}
	}
}
