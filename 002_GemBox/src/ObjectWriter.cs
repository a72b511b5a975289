/*
 * Serializes drawing objects such as colors, strokes, fonts, glyph runs, paths, brushes and images
 * into a compact text notation. Derived writers supply only four primitive Write overloads, for a
 * char, a repeated char, a string and a stream. Every other method is built from those primitives
 * and returns the writer, so calls can be chained. Numbers use the invariant culture and "G9"
 * unless a format is given. While reference tracking is on, which it is by default, an object that
 * the document group can index is written as "$index" instead of inline.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;

internal abstract class ObjectWriter : IDisposable
{
	/// <summary>
	/// The document group given at construction. It supplies reference indices for shared objects
	/// and names for streams.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly PdfSourceGroup document;

	/// <summary>
	/// These primitives are the only output sink; every other overload ends up calling one of them.
	/// </summary>
	public abstract ObjectWriter Write(char value);
	public abstract ObjectWriter Write(char value, int count);
	public abstract ObjectWriter Write(string value);
	public abstract ObjectWriter Write(Stream value);

	/// <summary>
	/// Backs IsTrackingReferences. Each WriteValue overload that looks up a reference checks this
	/// flag first, so setting it to false forces every object to be written inline.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool contentPossible = true;

	public ObjectWriter(PdfSourceGroup document)
	{
		this.document = document;
	}

	public bool IsTrackingReferences()
	{
		return contentPossible;
	}

	public void SetTrackingReferences(bool value)
	{
		contentPossible = value;
	}

	internal PdfSourceGroup GetContext()
	{
		return document;
	}

	/// <summary>
	/// Non-finite values produce fixed words and set valid to false. Finite values are formatted
	/// with the invariant culture, so 1.5 with "G9" gives "1.5" and never "1,5".
	/// </summary>
	protected static string FormatDouble(in double value, string format, out bool valid)
	{
		valid = false;

		if (double.IsNaN(value)) return "NaN";
		if (double.IsPositiveInfinity(value)) return "Infinity";
		if (double.IsNegativeInfinity(value)) return "-Infinity";

		valid = true;
		return value.ToString(format, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The base implementation writes nothing and returns itself; derived writers may override it
	/// to take in another writer.
	/// </summary>
	public virtual ObjectWriter Accept(ObjectWriter writer)
	{
		return this;
	}

	/// <summary>
	/// Returns this writer and not the argument, so a chain keeps writing to the caller after the
	/// hand-off.
	/// </summary>
	public ObjectWriter WriteTo(ObjectWriter writer)
	{
		writer.Accept(this);
		return this;
	}

	public ObjectWriter Write(short value)
	{
		return Write(value.ToString(CultureInfo.InvariantCulture));
	}

	public ObjectWriter Write(int value)
	{
		return Write(value.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Enums and bools come out as their names, for example true gives "True". A null value passes
	/// a null string to the abstract Write(string).
	/// </summary>
	public ObjectWriter Write<T>(T value)
	{
		return Write(value?.ToString());
	}

	/// <summary>
	/// Names are marked by a leading "~", for example "img" becomes "~img".
	/// </summary>
	public virtual ObjectWriter WriteName(string str)
	{
		return Write("~").Write(str);
	}

	/// <summary>
	/// Environment.NewLine is "\r\n" on Windows and "\n" elsewhere, so line breaks depend on the
	/// platform.
	/// </summary>
	public ObjectWriter WriteLine()
	{
		return Write(Environment.NewLine);
	}

	public ObjectWriter WriteLine(string str)
	{
		return Write(str).WriteLine();
	}

	/// <summary>
	/// The document group turns the stream into a name, which is then written with the "~" marker.
	/// </summary>
	public ObjectWriter WriteName(Stream stream)
	{
		return WriteName(document.__n60c214ceaff6b7b62950a819(stream));
	}

	/// <summary>
	/// A reference is '$' followed by the decimal index, for example index 12 gives "$12".
	/// </summary>
	public ObjectWriter WriteReference(int id)
	{
		return Write('$').Write(id);
	}

	public ObjectWriter Write(in float value)
	{
		return Write(in value, "G9");
	}

	/// <summary>
	/// Non-finite floats are written before widening. Widening keeps the float's exact value, so
	/// 0.1f with "G9" gives "0.100000001" and not "0.1".
	/// </summary>
	public ObjectWriter Write(in float value, string format)
	{
		if (float.IsNaN(value))
			return Write("NaN");
		if (float.IsPositiveInfinity(value))
			return Write("Infinity");
		if (float.IsNegativeInfinity(value))
			return Write("-Infinity");

		double widened = value;
		return Write(in widened, format);
	}

	public ObjectWriter Write(in double value)
	{
		return Write(in value, "G9");
	}

	/// <summary>
	/// The validity flag is discarded, so a NaN is written as the word "NaN" with no marker.
	/// </summary>
	public virtual ObjectWriter Write(in double value, string format)
	{
		return Write(FormatDouble(in value, format, out _));
	}

	public ObjectWriter Write(in Vector2 value)
	{
		return Write(in value, "G9");
	}

	/// <summary>
	/// Written as "&lt;x,y&gt;", for example (1, 2.5) gives "&lt;1,2.5&gt;".
	/// </summary>
	public ObjectWriter Write(in Vector2 value, string format)
	{
		return Write('<').Write(in value.X, format).Write(",").Write(in value.Y, format).Write('>');
	}

	public ObjectWriter Write(in DoubleSize value)
	{
		return Write(in value, "G9");
	}

	/// <summary>
	/// Written as "[width,height]", for example 10 by 20 gives "[10,20]".
	/// </summary>
	public ObjectWriter Write(in DoubleSize value, string format)
	{
		double width = value.GetWidth();
		double height = value.GetHeight();
		return Write('[').Write(in width, format).Write(",").Write(in height, format).Write(']');
	}

	public ObjectWriter Write(in PreciseRect value)
	{
		return Write(in value, "G9");
	}

	/// <summary>
	/// Written as the origin followed by the size, for example x=0, y=5, 10 by 20 gives
	/// "&lt;0,5&gt; : [10,20]".
	/// </summary>
	public ObjectWriter Write(in PreciseRect value, string format)
	{
		double x = value.GetX();
		double y = value.GetY();
		DoubleSize size = value.GetSize();
		return Write('<').Write(in x, format).Write(",").Write(in y, format).Write('>').Write(" : ").Write(in size, format);
	}

	public ObjectWriter WriteValue(in PreciseRect value)
	{
		return Write("/").Write(in value);
	}

	/// <summary>
	/// After the opening "[", an identity matrix is written as the single value 1. Any other matrix
	/// gives six components in the order M11, M12, M21, M22, M31, M32, so a translation by (5,7)
	/// gives "[(1,0,0,1,5,7)".
	/// </summary>
	public ObjectWriter WriteValue(in Matrix3x2 value)
	{
		Write("[");
		if (value.IsIdentity)
		{
			Write(1);
			return this;
		}

		Write('(');
		Write(in value.M11).Write(",");
		Write(in value.M12).Write(",");
		Write(in value.M21).Write(",");
		Write(in value.M22).Write(",");
		Write(in value.M31).Write(",");
		Write(in value.M32).Write(')');
		return this;
	}

	/// <summary>
	/// Each stop becomes "{bo:offset,value}", joined by commas inside brackets. The stop's second
	/// value is written with its own prefix.
	/// </summary>
	public ObjectWriter WriteValue(GradientStopData[] stops, bool appendPrefix)
	{
		if (appendPrefix)
			Write("(");

		// The lookup runs after the optional "(" prefix, so a reference appears as "($3" and not
		// as a bare "$3".
		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(stops, out var pIndex))
			return WriteReference(pIndex);

		Write('[');

		for (int j = 0; j < stops.Length; j++)
		{
			var stop = stops[j];

			if (j > 0)
				Write(",");

			double offset = stop.lso();
			Write('{').Write("bo:")
				.Write(in offset).Write(",").WriteValue(stop.lsn(), true).Write('}');
		}

		return Write(']');
	}

	/// <summary>
	/// The kind is written by name, and the value's own Format output uses "G9" and the invariant
	/// culture.
	/// </summary>
	public ObjectWriter WriteValue(Transformable value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("(");

		return Write('{').Write("page:")
			.Write<GradientType>(value.GetKind()).Write(",")
			.Write(value.Format("G9", CultureInfo.InvariantCulture)).Write('}');
	}

	/// <summary>
	/// When value.jep() holds, only "def" is written, before any reference lookup.
	/// </summary>
	public ObjectWriter WriteValue(Brush4 value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("color:");

		if (value.jep())
			return Write("def");

		ColorSpace2 col;
		int j;
		ColorSpaceKind2 color;
		string name;

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(value, out var pIndex))
			return WriteReference(pIndex);

		col = value.jeq();

		// With an alpha other than 1, the color is written as "col:…" followed later by
		// ",a:alpha". Braces are added only when appendPrefix is set, for example
		// "color:{col:rgb(…),a:0.5}".
		if (value.jer() != 1.0)
		{
			if (appendPrefix)
				Write('{');

			Write("col:");
		}

		color = col.GetKind();
		// Any kind outside the five listed cases throws NotSupportedException.
		name = color switch
		{
			ColorSpaceKind2.Gray => "gray",
			ColorSpaceKind2.Rgb => "rgb",
			ColorSpaceKind2.Cmyk => "cmyk",
			ColorSpaceKind2.Gradient => "gradient",
			ColorSpaceKind2.Pattern => ResourceStrings.ResolveString(1898175406),
			_ => throw new NotSupportedException(),
		};

		Write(name);

		// Gradient and pattern colors nest their parts in "{size:…}". Other colors write one
		// converted value per component in parentheses.
		if (col is LinearGradientBrush gradient)
		{
			Write("{size:").WriteValue(gradient.GetStops(), true).Write(",")
				.WriteValue(gradient.GetTransform(), true).Write('}');
		}
		else
		{
			if (col is PatternPaint pattern)
			{
				Write("{size:").WriteValue(pattern.GetSource(), true).Write(",")
					.WriteValue(pattern.GetMask(), true).Write('}');
			}
			else
			{
				Write('(');

				for (j = 0; j < col.__n073ceeae971dfb49baf3c350(); j++)
				{
					if (j > 0)
						Write(",");

					Write(Brush4.jfk(value[j]).ToString());
				}

				Write(')');
			}
		}

		// This repeats the alpha test made before the name, so the closing brace matches the
		// opening one. Both tests must stay in step.
		if (value.jer() != 1.0)
		{
			Write(",a:");
			double alpha = value.jer();
			Write(in alpha);

			if (appendPrefix)
				Write('}');
		}

		return this;
	}

	/// <summary>
	/// An invisible stroke is written as "def" without a lookup. Otherwise the paint, thickness,
	/// cap, join, miter limit and dash are written in that fixed order.
	/// </summary>
	public ObjectWriter WriteValue(Stroke stroke, bool appendPrefix)
	{
		if (appendPrefix)
			Write("colors:");

		if (stroke.IsInvisible())
			return Write("def");

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(stroke, out var pIndex))
			return WriteReference(pIndex);

		if (appendPrefix)
			Write('{');

		double thickness = stroke.GetThickness();
		double miterLimit = stroke.GetMiterLimit();

		WriteValue(stroke.GetPaint(), true).Write(",").Write("cols:")
			.Write(in thickness).Write(",").Write("colums:").Write(stroke.GetCap().ToString()).Write(",")
			.Write("aaa:").Write(stroke.GetJoin().ToString()).Write(",")
			.Write("aK:").Write(in miterLimit).Write(",")
			.Write("aJ:").Write(stroke.GetDash().ToString("G9", CultureInfo.InvariantCulture));

		if (appendPrefix)
			Write('}');

		return this;
	}

	/// <summary>
	/// Writes the run's text, span and text range, then glyph ids and advance widths as bracketed
	/// lists. Offsets follow only when at least one is non-zero. The run's closing '}' is written
	/// at the end.
	/// </summary>
	public ObjectWriter WriteValue(GlyphRun4 run, TextContext2 context, bool appendPrefix)
	{
		if (appendPrefix)
			Write(ResourceStrings.ResolveString(1898174504));

		// The range is built from the context and written inline by the Range2 overload, which may
		// emit a reference instead.
		var range = new PdfSourceGroup.Range2(context);

		Write(ResourceStrings.ResolveString(1898174553)).Write(Slice2<char>.AsString(run.GetText()))
			.Write(ResourceStrings.ResolveString(1898174532)).Write("font_size:")
			.Write<ClusterRun>(run.GetSpan()).Write(",").WriteValue(range, true);

		Slice2<int> glyphIds = run.GetGlyphIds();
		Write(ResourceStrings.ResolveString(1898174578));

		for (int i = 0; i < glyphIds.Count; i++)
		{
			if (i > 0)
				Write(",");

			Write(glyphIds[i]);
		}

		Write(']');

		Slice2<int> advanceWidths = run.GetAdvanceWidths();
		Write(ResourceStrings.ResolveString(1898174620));

		for (int i = 0; i < advanceWidths.Count; i++)
		{
			if (i > 0)
				Write(",");

			Write(advanceWidths[i]);
		}

		Write(']');

		Slice2<IntPoint2> offsets = run.GetOffsets();

		// If every offset is (0,0), the whole offsets list is left out. Otherwise each offset is
		// written as "(column,row)".
		if (offsets.Any(point => point.GetColumn() != 0 || point.GetRow() != 0))
		{
			Write(ResourceStrings.ResolveString(1898174607));

			for (int i = 0; i < offsets.Count; i++)
			{
				if (i > 0)
					Write(",");

				var offset = offsets[i];
				Write('(').Write(offset.GetColumn()).Write(',').Write(offset.GetRow()).Write(')');
			}

			Write(']');
		}

		Write('}');

		return this;
	}

	/// <summary>
	/// The context's first value is written as a reference behind its own prefix when the document
	/// group indexes it, and inline otherwise. The remaining fields are always written inline.
	/// </summary>
	public ObjectWriter WriteValue(TextContext2 context)
	{
		Write(ResourceStrings.ResolveString(1898174649));

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(context.lyl(), out var pIndex))
			Write(ResourceStrings.ResolveString(1898174628)).WriteReference(pIndex);
		else
			WriteValue(context.lyl(), true);

		Write(",").WriteValue(context.lyp(), true).Write(",")
			.Write("aaa:").Write<LanguageTag>(context.lyn()).Write(",")
			.Write("columns:").Write<BidiDirection>(context.lyr()).Write('}');

		return this;
	}

	/// <summary>
	/// Unless a reference is written, the output ends with '}' and holds two values, a language tag
	/// and a direction.
	/// </summary>
	public ObjectWriter WriteValue(PdfSourceGroup.Range2 value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("colors:");

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(value, out var pIndex))
			return WriteReference(pIndex);

		return WriteValue(value.avxe, true).Write(",").WriteValue(value.avxg, true).Write(",")
			.Write("aaa:").Write<LanguageTag>(value.avxf).Write(",")
			.Write("columns:").Write<BidiDirection>(value.avxh).Write('}');
	}

	/// <summary>
	/// A missing family name or face is written as "default". The scale uses a format that comes
	/// from the resource table, while the other numbers use "G9".
	/// </summary>
	public ObjectWriter WriteValue(TextFont value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("text:");

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(value, out var pIndex))
			return WriteReference(pIndex);

		var descriptor = value.GetFontDescriptor();
		double size = value.GetSize();
		double scale = value.GetScale();
		double ascent = value.GetAscent();
		double descent = value.GetDescent();

		return Write("font_size:").Write(in size).Write(",")
			.Write("font_space:").Write(in scale, ResourceStrings.ResolveString(1898174720)).Write(",")
			.Write("word_space:").Write(in ascent).Write(",")
			.Write("kerning:").Write(in descent).Write(",")
			.Write("typeface:{").Write("skbvbswiean:").Write(descriptor.GetFamilyName() ?? "default").Write(",")
			.Write("index:").Write(descriptor.GetFace()?.ToString() ?? "default").Write(",")
			.Write("weight:").Write(descriptor.GetUnitsPerEm()).Write('}').Write('}');
	}

	/// <summary>
	/// Writes the fill rule and transform, then one entry per segment. Each entry is a letter, a
	/// colon, comma-separated numbers and a ";".
	/// </summary>
	public ObjectWriter WriteValue(PathGeometry4 value)
	{
		var writer = Write("geom:")
			.Write("filloot:").Write<FillRule2>(value.afrz()).Write(",");

		Matrix3x2 transform = value.afrx();
		writer.WriteValue(in transform).Write(",").Write(ResourceStrings.ResolveString(1898174888));

		// Holds the last figure's afto() result. When it is true, "!," is written before the next
		// figure starts or once at the end, for example "f:0,0;l:1,1;!,f:…".
		bool figureNotClosed = false;

		// The using statement disposes the segment enumerator even if writing throws.
		using (var enumerator = value.afsh())
		{
			while (enumerator.MoveNext())
			{
				var segment = enumerator.Current;
				var type = segment.afyo();

				switch (type)
				{
					case PathGeometry4.SegmentKind.Figure:
						if (figureNotClosed) Write("!,");
						var figure = (PathGeometry4.PathFigure) segment;
						Vector2 location = figure.aftm();
						Write("f:")
							.Write(in location.X).Write(',')
							.Write(in location.Y);
						Write(";");
						figureNotClosed = figure.afto();
						break;
					case PathGeometry4.SegmentKind.Line:
						var line = (PathGeometry4.LineSegment) segment;
						Vector2 point = line.afui();
						Write("l:")
							.Write(in point.X).Write(',')
							.Write(in point.Y);
						Write(";");
						break;
					case PathGeometry4.SegmentKind.QuadraticBezier:
						var quad = (PathGeometry4.QuadraticSegment) segment;
						Vector2 quadControl = quad.afzt();
						Vector2 quadEnd = quad.afzu();
						Write("q:")
							.Write(in quadControl.X).Write(',')
							.Write(in quadControl.Y).Write(',')
							.Write(in quadEnd.X).Write(',')
							.Write(in quadEnd.Y);
						Write(";");
						break;
					case PathGeometry4.SegmentKind.Bezier:
						var bez = (PathGeometry4.BezierSegment) segment;
						Vector2 control1 = bez.afyy();
						Vector2 control2 = bez.afyz();
						Vector2 bezEnd = bez.afza();
						Write("b:")
							.Write(in control1.X).Write(',')
							.Write(in control1.Y).Write(',')
							.Write(in control2.X).Write(',')
							.Write(in control2.Y).Write(',')
							.Write(in bezEnd.X).Write(',')
							.Write(in bezEnd.Y);
						Write(";");
						break;
					case PathGeometry4.SegmentKind.Arc:
						var arc = (PathGeometry4.ArcSegment) segment;
						DoubleSize arcSize = arc.afwu();
						double arcWidth = arcSize.GetWidth();
						double arcHeight = arcSize.GetHeight();
						Vector2 arcEnd = arc.afwv();
						// Arc flags are written as "True" or "False" between the radii and the end
						// point.
						Write("a:")
							.Write(in arcWidth).Write(',')
							.Write(in arcHeight).Write(',')
							.Write<bool>(arc.afwx()).Write(',')
							.Write<bool>(arc.afww()).Write(',')
							.Write(in arcEnd.X).Write(',')
							.Write(in arcEnd.Y);
						Write(";");
						break;
				}
			}
		}

		if (figureNotClosed) Write("!,");

		return Write("}").Write('}');
	}

	/// <summary>
	/// A null geometry writes "default" with no braces. Otherwise the switch picks the first case
	/// that matches the runtime type, and unmatched types write a fixed resource string inside the
	/// braces.
	/// </summary>
	public ObjectWriter WriteValue(Geometry2 value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("brush:");

		if (value is null)
		{
			Write("default");
			return this;
		}

		Write('{');

		switch (value)
		{
			case StretchedFill b:
				Write("c:").Write(b.GetBrush().ToString("G9", CultureInfo.InvariantCulture)).Write(",")
					.Write("m:").Write<bool>(b.IsEmpty());
				break;

			case StackedValue b:
				double amount = b.GetAmount();
				Write("h:").Write<bool>(b.GetIsAbsolute()).Write(",")
					.Write("o:").Write(in amount);
				break;

			case TiledFill b:
				FontStyle4 style = b.atgd();
				Vector2 firstPoint = b.atge();
				Vector2 secondPoint = b.atgf();
				Vector2 thirdPoint = b.atgg();
				Write(ResourceStrings.ResolveString(1898176115)).Write(style.ToString()).Write(",")
					.Write("font_space:").Write(in firstPoint).Write(",")
					.Write(ResourceStrings.ResolveString(1898176099)).Write(in secondPoint).Write(",")
					.Write("bo:").Write(in thirdPoint).Write(",")
					.Write("m:").Write<bool>(b.IsEmpty());
				break;

			case TransformedBrush b:
				PreciseRect viewport = b.GetViewport();
				PreciseRect viewbox = b.GetViewbox();
				Write(ResourceStrings.ResolveString(1898176140)).Write(b.GetViewportMode()?.ToString() ?? "default").Write(",")
					.Write(ResourceStrings.ResolveString(1898176184)).Write(in viewport).Write(",")
					.Write(ResourceStrings.ResolveString(1898176175)).Write(in viewbox).Write(",")
					.Write(ResourceStrings.ResolveString(1898176223)).Write(b.GetStretchMode().ToString()).Write(",")
					.WriteValue(in b.Transform2);
				break;

			default:
				Write(ResourceStrings.ResolveString(1898176196));
				break;
		}

		Write('}');

		return this;
	}

	/// <summary>
	/// The prefix label depends on the runtime type and is always followed by ':'. The size is
	/// always written, and the crop only when it is not the default value.
	/// </summary>
	public ObjectWriter WriteValue(ImageBase image, bool appendPrefix)
	{
		if (appendPrefix)
		{
			if (image is ImageSource2)
				Write(ResourceStrings.ResolveString(1898176241));
			else if (image is BitmapGridDrawable)
				Write(ResourceStrings.ResolveString(1898176283));
			else if (image is TilingPatternBrush)
				Write(ResourceStrings.ResolveString(1898176317));
			else if (image is MatrixTransformedImage)
				Write(ResourceStrings.ResolveString(1898176290));
			else
				Write(ResourceStrings.ResolveString(1898176321));

			Write(':');
		}

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(image, out var pIndex))
			return WriteReference(pIndex);

		DoubleSize size = image.Size;
		Write('{').Write("font_size:").Write(in size).Write(",");

		if (image.Crop != default(EdgeThickness))
		{
			Write(ResourceStrings.ResolveString(1898176356))
				.Write(image.Crop.ToString("G9", CultureInfo.InvariantCulture)).Write(",");
		}

		if (image is ImageSource2 source)
		{
			// Bitmap sources write their stream name, effects, two optional texts and an optional
			// number. A missing optional value is written as "default".
			BitmapImageSource bitmap = source;
			WriteName(bitmap.__nd987eeb0bbc55f679523cde9()).Write(",")
				.Write("fx:").Write<GemBox.Drawing.Imaging.BitmapEffects>(bitmap.__nfad6ad5379b30a835b4183d0()).Write(",")
				.Write(ResourceStrings.ResolveString(1898176399)).Write(bitmap.bqyk ?? "default").Write(",")
				.Write(ResourceStrings.ResolveString(1898176444)).Write(bitmap.bqyl ?? "default").Write(",")
				.Write("pxw:")
				.Write(bitmap.__n1b04c3ad76a746fcefc69d23()?.ToString("G9", CultureInfo.InvariantCulture) ?? "default");
		}
		else if (image is ImageSource3 otherSource)
		{
			WriteName(otherSource.__nd987eeb0bbc55f679523cde9());
		}
		else if (image is BitmapGridDrawable grid)
		{
			Write(ResourceStrings.ResolveString(1898176467)).Write(grid.GetId());
		}
		else if (image is TilingPatternBrush tiling)
		{
			Vector2 tileSize = tiling.GetTileSize();
			Write(ResourceStrings.ResolveString(1898176451)).Write(in tileSize).Write(",").Write(image.ToString());
		}
		else
		{
			Write(image.ToString());
		}

		Write('}');

		return this;
	}

	/// <summary>
	/// A null value writes nothing at all, not even the prefix. The alpha mask is written only when
	/// it has elements.
	/// </summary>
	public ObjectWriter WriteValue(MaskedPaint value, bool appendPrefix)
	{
		if (value == null)
			return this;

		if (appendPrefix)
			Write("outline:");

		Write('{').Write("enable:").Write<bool>(value.GetLuminosityMask()).Write(",");

		if (value.GetAlphaMask().Count > 0)
			WriteValue(value.GetAlphaMask(), true).Write(",");

		WriteValue(value.GetPaint(), true).Write('}');

		return this;
	}

	/// <summary>
	/// Each byte is written as a decimal number, for example bytes 1 and 255 give "[1,255]".
	/// </summary>
	public ObjectWriter WriteValue(Slice2<byte> value, bool appendPrefix)
	{
		if (appendPrefix)
			Write("content:");

		if (IsTrackingReferences() && document.__n8d7a01f9212d63fbfcda7032(value, out var pIndex))
			return WriteReference(pIndex);

		Write('[');

		for (var i = 0; i < value.Count; i++)
		{
			var element = value[i];

			if (i > 0)
				Write(",");

			this.Write(element);
		}

		return Write(']');
	}

	/// <summary>
	/// Returns the hash as 64 uppercase hex digits without dashes and writes nothing to the output.
	/// </summary>
	public string WriteHash(Stream value)
	{
		return BitConverter.ToString(ComputeSha256(value)).Replace("-", string.Empty);
	}

	/// <summary>
	/// A seekable stream is hashed from its current position to the end, and the position is then
	/// restored. A non-seekable stream is first copied into memory, so its data is read to the end.
	/// </summary>
	public static byte[] ComputeSha256(Stream stream)
	{
		if (stream is null) throw new ArgumentNullException(nameof(stream));

		using var alg = SHA256.Create();

		var pos = 0L;
		var seekable = stream.CanSeek;

		if (seekable) pos = stream.Position;
		var result = alg.ComputeHash(seekable ? stream : CopyToMemory(stream));
		if (seekable) stream.Seek(pos, SeekOrigin.Begin);
		return result;

		static MemoryStream CopyToMemory(Stream source)
		{
			var ms = new MemoryStream();
			source.CopyTo(ms);
			ms.Position = 0;

			return ms;
		}
	}

	/// <summary>
	/// Has nothing to release here; derived writers override it to free their output.
	/// </summary>
	public virtual void Dispose()
	{
	}
}
