using System;
using System.Buffers;
using System.Runtime.CompilerServices;

internal sealed class GlyphPointDecoder : InstructionDecoder
{
	private readonly ContourPoint[] lastPointIndexes;
	private readonly ushort[] components;
	private readonly BoundingBox5 bounds;
	private readonly byte[] flagsAndPointCoords;
	
	/// <summary>Initializes a new instance of the <see cref="GlyphPointDecoder"/> class.</summary>
	/// <param name="lastPointIndexPerContour">Ending point indexes of every contour.</param>
	/// <param name="components">Component reference indexes.</param>
	/// <param name="bounds">Glyph bounds.</param>
	/// <param name="flagsAndPointCoords">Encoded flags and point (x, y) coordinates.</param>
	public GlyphPointDecoder(ContourPoint[] lastPointIndexPerContour, ushort[] components, BoundingBox5 bounds, byte[] flagsAndPointCoords) {
		lastPointIndexes = lastPointIndexPerContour;
		this.components = components;
		this.bounds = bounds;
		this.flagsAndPointCoords = flagsAndPointCoords;
	}

	/// <summary>
	/// Glyph with bounds only: no contours, components or point data.
	/// </summary>
	public GlyphPointDecoder(BoundingBox5 bounds) {
		lastPointIndexes = Array.Empty<ContourPoint>();
		components = Array.Empty<ushort>();
		flagsAndPointCoords = Array.Empty<byte>();
		this.bounds = bounds;
	}

	public override PathShape __n934b6dabb50a543883a5c2de(DecodeContext context)
		=> new PathShape(lastPointIndexes, components, bounds, flagsAndPointCoords, false);

	#region Private Methods

	private static void ReadFlags(BigEndianReader reader, Span<PointFlag> flags) {
		int i = 0, repeat = 0;
		PointFlag flag = default;

		// The repeat count reuses the last flag for that many more points; for example, flag 0x09
		// followed by 3 fills 4 entries.
		while (i < flags.Length) {
			if (repeat > 0)
				repeat--;
			else {
				flag = (PointFlag)reader.ReadByteValue();

				// The repeat byte follows the flag byte it belongs to.
				if ((flag & PointFlag.Repeat) == PointFlag.Repeat)
					repeat = reader.ReadByte();
			}

			flags[i++] = flag;
		}
	}

	/// <summary>
	/// Coordinates are deltas and each one adds to the previous; for example, deltas 10, -3, 0 give
	/// 10, 7, 7.
	/// </summary>
	private static void ReadCoordinates(BigEndianReader reader, Span<short> coords, ReadOnlySpan<PointFlag> flags, PointFlag byteFlag, PointFlag signOrSameFlag) {
		short result = 0;

		for (int i = 0; i < coords.Length; i++) {
			short value;

			if ((flags[i] & byteFlag) == byteFlag) {
				var b = reader.ReadByte();
				// For byte values, the sign-or-same flag marks a positive value and its absence a
				// negative one.
				value = (short)((flags[i] & signOrSameFlag) == signOrSameFlag ? b : -b);
			} else if ((flags[i] & signOrSameFlag) == signOrSameFlag)
				value = 0;
			else
				value = reader.ReadEnum16();

			// Adding wraps on short overflow rather than throwing.
			result += value;
			coords[i] = result;
		}
	}

	#endregion
	#region Inner Types

	/// <summary>Glyph point flags.</summary>
	private enum PointFlag : byte {
		// Bit 0: If set, the point is on the curve; otherwise, it is off the curve (a control point).
		ControlPoint = 0, // 0000 0000
		OnCurve = 1, // 0000 0001

		// Bit 1: If set, the corresponding x-coordinate is 1 byte long (uint8);
		// if not set, it is 2 bytes (int16).
		XByte = 2, // 0000 0010

		// Bit 2: If set, the corresponding y-coordinate is 1 byte long (uint8);
		// if not set, it is 2 bytes (int16).
		YByte = 4, // 0000 0100

		// Bit 3: If set, the next byte (read as uint8) specifies the number
		// of additional times this set of flags is to be repeated (i.e. the number of additional times this coordinate
		// should be added into the X- and Y-coordinate array). In this way, the number of flags listed can be smaller than
		// the number of points in a character.
		Repeat = 8, // 0000 1000

		// Bit 4: Meaning depends on context. For x-coordinates, if this bit is set, then if the bit in XByte
		// is also set the x-coordinate is positive, otherwise it is zero. If this bit is not set, and the bit in XByte
		// is also not set, then the x-coordinate is a 16-bit (int16) delta vector. For y-coordinates the bit has the
		// same meaning except with regard to the corresponding bit in YByte.
		XSignOrSame = 16, // 0001 0000

		// Bit 5: Meaning depends on context. For x-coordinates, this bit has the same meaning as the bit in
		// XSignOrSame, except this refers to the x-coordinate. For y-coordinates, this bit has the same meaning as the
		// bit in XSignOrSame, except this refers to the y-coordinate.
		YSignOrSame = 32, // 0010 0000
	}
	#endregion
}
