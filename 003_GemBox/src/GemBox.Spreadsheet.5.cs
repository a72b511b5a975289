/*
 * Gathers small internal helpers for the spreadsheet code: string and type utilities, a character
 * sequence over a string, an XML cursor with its reading entry points, a snapshot of a cell value,
 * a Bezier curve fitter, image encoder options, and a factory that picks a record visitor from an
 * identifier. Most of these types stand alone. XmlNodeCursor.Read adjusts reader settings, moves
 * to the first content node, hands a cursor to a callback and then disposes the reader.
 * CurveFitter.Simplify fits curves recursively in per-thread buffers that it clears afterwards.
 * TransformFactory reads an identifier from a stream, then lets the chosen visitor read on from
 * the same reader.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using External.NPOI.SS.UserModel;

internal static class Helpers
{
	public static char GetListSeparator(this IFormatProvider provider)
	{
		// When the decimal separator starts with a comma, a comma cannot also split list items, so
		// a semicolon is used. For example, a culture writing 1,5 gets ';', and one writing 1.5
		// gets ','.
		NumberFormatInfo instance = NumberFormatInfo.GetInstance(provider);
		if (instance.NumberDecimalSeparator.Length > 0 && instance.NumberDecimalSeparator[0] == ',')
		{
			return ';';
		}
		return ',';
	}

	public static bool AllElementsEqual<T>(T[] items)
	{
		// Every element is compared with the first, so an empty or one-element array counts as all
		// equal.
		for (int i = 1; i < items.Length; i++)
		{
			if (!EqualityComparer<T>.Default.Equals(items[0], items[i]))
			{
				return false;
			}
		}
		return true;
	}

	public static void Swap<T>(ref T first, ref T second)
	{
		T temp = first;
		first = second;
		second = temp;
	}

	public static string ReplaceBetween(string text, string start, string end, string replacement)
	{
		int startIndex = text.IndexOf(start, StringComparison.Ordinal);
		if (startIndex < 0)
		{
			return text;
		}
		// The end marker is searched only after the start marker, so an end marker that appears
		// earlier in the text is ignored.
		int endIndex = text.IndexOf(end, startIndex + start.Length, StringComparison.Ordinal);
		if (endIndex < 0)
		{
			return text;
		}
		// Both markers are kept and only the first start marker is used. For example, "a[x]b" with
		// "[", "]" and "y" gives startIndex 1 and endIndex 3, so the result is "a[" + "y" + "]b" =
		// "a[y]b".
		return text.Substring(0, startIndex + start.Length) + replacement + text.Substring(endIndex);
	}

	public static bool TypeMatchesAnyPrefix(Type type, string[] prefixes)
	{
		foreach (string prefix in prefixes)
		{
			if (type.AssemblyQualifiedName.StartsWith(prefix, StringComparison.Ordinal))
			{
				return true;
			}
		}
		// Walks up the base-type chain recursively, so a type also matches when any of its
		// ancestors has a matching assembly-qualified name. The walk stops when BaseType is null.
		if ((type = type.BaseType) != null)
		{
			return TypeMatchesAnyPrefix(type, prefixes);
		}
		return false;
	}

	public static bool IsWhiteSpaceOnly(string text)
	{
		// An empty string has no characters to test, so it counts as whitespace only.
		foreach (char c in text)
		{
			if (!char.IsWhiteSpace(c))
			{
				return false;
			}
		}
		return true;
	}

	public static string Concat(string[] parts)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string part in parts)
		{
			stringBuilder.Append(part);
		}
		return stringBuilder.ToString();
	}

	public static T EnsureInstance<T>(ref T instance) where T : new()
	{
		// Creates the instance lazily through the caller's ref field and returns it, so later
		// calls reuse the same object.
		if (instance == null)
		{
			instance = new T();
		}
		return instance;
	}

	public static string EscapeControlChars(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			// Null input gives an empty string here, not null.
			return string.Empty;
		}
		// Each regex match is mapped by its first character: the listed control characters and the
		// space each get a fixed label, and any other character is written through the format
		// label with its numeric code, using the invariant culture.
		return Regex.Replace(text, StringTable.GetLabel(-535151437), (Match match) => match.Value[0] switch
		{
			'\0' => StringTable.GetLabel(-535786946), 
			'\a' => StringTable.GetLabel(-535786953), 
			'\b' => StringTable.GetLabel(-535786976), 
			'\f' => StringTable.GetLabel(-535786933), 
			'\n' => StringTable.GetLabel(-535786919), 
			'\r' => StringTable.GetLabel(-535786940), 
			'\t' => StringTable.GetLabel(-535694654), 
			'\v' => StringTable.GetLabel(-535786926), 
			' ' => StringTable.GetLabel(-535622646), 
			char other => string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535151484), Convert.ToInt32(other)), 
		});
	}

	public static string StripInvalidChars(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		// The builder stays null until the first invalid character, so a fully valid string is
		// returned as the same instance without copying.
		StringBuilder stringBuilder = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (IsValidChar(c))
			{
				stringBuilder?.Append(c);
				continue;
			}
			if (stringBuilder == null)
			{
				stringBuilder = new StringBuilder();
				// On the first invalid character, the valid prefix before it is copied in one
				// step. After that, each valid character is appended and each invalid one is
				// dropped.
				stringBuilder.Append(text, 0, i);
			}
		}
		if (stringBuilder == null)
		{
			return text;
		}
		return stringBuilder.ToString();
	}

	private static bool IsValidChar(char c)
	{
		// Tab, line feed, carriage return and every character from space up to U+FFFD are kept.
		// Other control characters and U+FFFE/U+FFFF are rejected.
		if (c != '\t' && c != '\n' && c != '\r' && (c < ' ' || c > '\ufffd'))
		{
			return false;
		}
		return true;
	}

	public static byte[] ToByteArray(string text)
	{
		return ToByteArray(text, 0, text.Length);
	}

	public static byte[] ToByteArray(string text, int offset, int count)
	{
		byte[] bytes = new byte[count];
		for (int i = 0; i < count; i++)
		{
			// The cast keeps only the low 8 bits of each char. For example, 'A' (65) becomes 65,
			// and U+0141 becomes 0x41.
			bytes[i] = (byte)text[offset + i];
		}
		return bytes;
	}
}
internal abstract class BufferStateBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal byte[] Buffer;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal int Width;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal int MaxLength;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal string Label;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal bool IsFixed;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal bool IsShortLength;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal bool IsStrict;

	private bool allowEmpty;

	private bool trimSpaces;

	private bool skipComments;

	internal BufferStateBase(byte[] buffer, int width, bool allowEmpty, bool trimSpaces, bool skipComments, bool isFixed, bool isShortLength, bool isStrict)
	{
		Buffer = buffer;
		Width = width;
		// The label is a table prefix followed by one '#' per unit of width. For example, width 3
		// appends "###".
		Label = StringTable.GetLabel(-535550963) + new string('#', width);
		SetAllowEmpty(allowEmpty);
		SetTrimSpaces(trimSpaces);
		SetSkipComments(skipComments);
		IsFixed = isFixed;
		IsShortLength = isShortLength;
		IsStrict = isStrict;
		// A short-length buffer caps MaxLength at 255. Otherwise the length is effectively
		// unbounded.
		MaxLength = (isShortLength ? 255 : int.MaxValue);
	}

	public bool GetAllowEmpty()
	{
		return allowEmpty;
	}

	public void SetAllowEmpty(bool value)
	{
		allowEmpty = value;
	}

	public bool GetTrimSpaces()
	{
		return trimSpaces;
	}

	public void SetTrimSpaces(bool value)
	{
		trimSpaces = value;
	}

	public bool GetSkipComments()
	{
		return skipComments;
	}

	public void SetSkipComments(bool value)
	{
		skipComments = value;
	}
}
internal sealed class StringCharSequence : CharSequenceBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly string text;

	public StringCharSequence(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			// Empty and null text are both rejected, so a sequence always has a first character,
			// which the next line primes as the current one.
			throw new ArgumentException(StringTable.GetLabel(-535372036), StringTable.GetLabel(-535372280));
		}
		zdw(text[0]);
		this.text = text;
	}

	protected override bool TryAdvance(){
		// The position moves only while the base reports a non-negative value. Past the last
		// character -1 is stored, and the method returns false.
		if (base.zdv() >= 0)
		{
			int i = zdt();
			zdu(i + 1);
			if (zdt() < text.Length)
			{
				zdw(text[zdt()]);
				return true;
			}
			zdw(-1);
		}
		return false;
	}
}
internal sealed class BitPatternState : FlagMapBase
{
	public static string PatternKey = StringTable.GetLabel(-535570025);

	public override void Decode(int value)
	{
		flagBits = value;
		// Only the low three bits are stored under the key. For example, value 13 (binary 1101)
		// stores 5, while flagBits keeps all of 13.
		nameToBit[PatternKey] = value & 7;
		if (RecordParser2.ckag)
		{
			Console.WriteLine(nameToBit);
		}
	}
}
internal sealed class ImageSaveOptions : Encoder, IEncoderOptions
{
	/// <summary>
	/// Each option is nullable, so an unset option stays distinguishable from a set default value.
	/// </summary>
	private OptionTypeOne? optionOne;

	private Codec? optionTwo;

	private OptionTypeThree? optionThree;

	private OptionTypeFour? optionFour;

	private CompressionMode2? optionFive;

	private ContextType context;

	[System.Runtime.CompilerServices.SpecialName]
	public OptionTypeOne? GetOptionOne()
	{
		return optionOne;
	}

	public void SetOptionOne(OptionTypeOne? value)
	{
		optionOne = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Codec? GetOptionTwo()
	{
		return optionTwo;
	}

	public void SetOptionTwo(Codec? value)
	{
		optionTwo = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OptionTypeThree? GetOptionThree()
	{
		return optionThree;
	}

	public void SetOptionThree(OptionTypeThree? value)
	{
		optionThree = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public OptionTypeFour? GetOptionFour()
	{
		return optionFour;
	}

	public void SetOptionFour(OptionTypeFour? value)
	{
		optionFour = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public CompressionMode2? GetOptionFive()
	{
		return optionFive;
	}

	public void SetOptionFive(CompressionMode2? value)
	{
		optionFive = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ContextType GetContext()
	{
		return context;
	}

	public void SetContext(ContextType value)
	{
		context = value;
	}

	public void Encode<TPixel>(ImageFrame<TPixel> frame, Stream stream) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Builds a context from these options and a layout derived from the frame, then hands the
		// context, frame and stream to the runner.
		EncoderRunner.cdiy(new EncoderContext(this, CodecExtensions.GetContextLayout(frame)), frame, stream);
	}

	public Task EncodeAsync<TPixel>(ImageFrame<TPixel> frame, Stream stream, System.Threading.CancellationToken cancellationToken) where TPixel : unmanaged, IPixel<TPixel>
	{
		// Works like Encode but passes the cancellation token through and returns the runner's
		// task.
		return EncoderRunner.cdix(new EncoderContext(this, CodecExtensions.GetContextLayout(frame)), frame, stream, cancellationToken);
	}
}
internal struct XmlNodeCursor : IEnumerable<XmlNodeCursor>, IEnumerable
{
	/// <summary>
	/// The cursor is a thin struct over a shared reader, so copies of it read from, and move, the
	/// same underlying reader.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly XmlNodeReader reader;

	internal XmlNodeCursor(XmlNodeReader reader)
	{
		this.reader = reader;
	}

	public AttributeCursor GetAttributes()
	{
		return new AttributeCursor(reader);
	}

	public bool HasContent()
	{
		return reader.IsElement();
	}

	public ElementCursor GetElements()
	{
		return new ElementCursor(reader);
	}

	public XmlReaderSettings GetSettings()
	{
		return reader.alni.Settings;
	}

	public T? GetOptionalValue<T>(string localName, string namespaceUri) where T : struct
	{
		T value;
		// Returns null when the reader reports no value for the name, instead of throwing.
		if (!reader.alnv<T>(localName, namespaceUri, out value))
		{
			return null;
		}
		return value;
	}

	public string GetValue()
	{
		return this[StringTable.GetLabel(-535800301), StringTable.GetLabel(-535795515)];
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string this[string localName, string namespaceUri]
	{
		get
		{
			string value;
			// A missing attribute gives null, so callers must check for null.
			if (!reader.alnv<string>(localName, namespaceUri, out value))
			{
				return null;
			}
			return value;
		}
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public string this[string localName] => this[localName, null];

	public string GetContentString()
	{
		return reader.ReadOuterXmlNode();
	}

	public string LookupNamespace(string prefix)
	{
		return reader.alni.LookupNamespace(prefix);
	}

	public NodeEnumerator2 CreateEnumerator()
	{
		return new NodeEnumerator2(reader);
	}

	IEnumerator<XmlNodeCursor> IEnumerable<XmlNodeCursor>.GetEnumerator()
	{
		// The enumerator is cast through object, so NodeEnumerator2 must implement these
		// interfaces at run time; otherwise the cast throws InvalidCastException.
		return (IEnumerator<XmlNodeCursor>)(object)CreateEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return (IEnumerator)CreateEnumerator();
	}

	private static void Read(XmlNodeReader reader, Action<XmlNodeCursor> action)
	{
		action(new XmlNodeCursor(reader));
	}

	private static T Read<T>(XmlNodeReader reader, Func<XmlNodeCursor, T> func)
	{
		return func(new XmlNodeCursor(reader));
	}

	private static XmlNodeReader CreateNodeReader(XmlReader xmlReader)
	{
		XmlNodeReader nodeReader = new XmlNodeReader(xmlReader);
		// Skips leading nodes until the reader sits on a content node, so the callback's cursor
		// starts at real content.
		while (!nodeReader.IsContentNode())
		{
			nodeReader.ReadNext();
		}
		return nodeReader;
	}

	public static void Read(XmlReader xmlReader, Action<XmlNodeCursor> action)
	{
		// The reader is disposed as soon as the callback returns, so cursors and enumerators must
		// not be kept past the callback.
		using (xmlReader)
		{
			Read(CreateNodeReader(xmlReader), action);
		}
	}

	private static XmlReaderSettings PrepareSettings(XmlReaderSettings settings)
	{
		// The caller's settings object is changed in place rather than copied, so these flags stay
		// set on it after the call.
		if (settings == null)
		{
			settings = new XmlReaderSettings();
		}
		settings.IgnoreComments = true;
		settings.IgnoreProcessingInstructions = true;
		// With no resolver, the reader does not fetch external resources that the XML refers to.
		settings.XmlResolver = null;
		return settings;
	}

	private static XmlReader CreateReader(TextReader textReader, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(textReader, PrepareSettings(settings), context);
	}

	public static void Read(TextReader textReader, Action<XmlNodeCursor> action, XmlReaderSettings settings, XmlParserContext context)
	{
		Read(CreateReader(textReader, settings, context), action);
	}

	private static XmlReader CreateReader(Stream stream, XmlReaderSettings settings, XmlParserContext context)
	{
		return XmlReader.Create(stream, PrepareSettings(settings), context);
	}

	public static void Read(Stream stream, Action<XmlNodeCursor> action, XmlReaderSettings settings, XmlParserContext context)
	{
		Read(CreateReader(stream, settings, context), action);
	}
}
/// <summary>
/// Keeps its own copy of one typed value plus the cell's type, while position and identity come
/// from the wrapped cell reference.
/// </summary>
internal sealed class CachedCellValue : CellReference
{
	private ISheet sheet;

	private CellReference cell;

	private bool booleanValue;

	private string stringValue;

	private int errorValue;

	private double numericValue;

	private CellType cellType;

	public object IdentityKey => cell.IdentityKey;

	public CellType CellType => cellType;

	public bool BooleanCellValue
	{
		get
		{
			EnsureCellType(CellType.Boolean);
			return booleanValue;
		}
	}

	public int ErrorCellValue
	{
		get
		{
			EnsureCellType(CellType.Error);
			return errorValue;
		}
	}

	public double NumericCellValue
	{
		get
		{
			EnsureCellType(CellType.Numeric);
			return numericValue;
		}
	}

	public string StringCellValue
	{
		get
		{
			EnsureCellType(CellType.String);
			return stringValue;
		}
	}

	public ISheet Sheet => sheet;

	public int RowIndex => cell.RowIndex;

	public int ColumnIndex => cell.ColumnIndex;

	public CellType CachedFormulaResultType => cell.CachedFormulaResultType;

	public CachedCellValue(CellOverlaySheet sheet, CellReference cell)
	{
		this.sheet = sheet;
		this.cell = cell;
		// Starts as blank, so the typed getters throw until LoadValue stores a value of their
		// type.
		LoadValue(BlankCellValue.bolx);
	}

	public void LoadValue(Expression value)
	{
		Type type = value.GetType();
		// Types are compared exactly, so a subclass of these value types is not matched and falls
		// through to the exception.
		if (type == typeof(NumberValue))
		{
			cellType = CellType.Numeric;
			numericValue = ((NumberValue)(object)value).ToDouble();
		}
		else if (type == typeof(StringPtg))
		{
			cellType = CellType.String;
			stringValue = ((StringPtg)(object)value).GetName();
		}
		else if (type == typeof(BooleanOperand))
		{
			cellType = CellType.Boolean;
			booleanValue = ((BooleanOperand)(object)value).GetValue();
		}
		else if (type == typeof(ErrorValue))
		{
			cellType = CellType.Error;
			errorValue = ((ErrorValue)(object)value).unf();
		}
		else if (type == typeof(BlankCellValue))
		{
			cellType = CellType.Blank;
		}
		else
		{
			throw new ArgumentException(StringTable.GetLabel(-535701875) + type.Name + StringTable.GetLabel(-535621368));
		}
	}

	public void WriteToCell(ICell target)
	{
		switch (cellType)
		{
		case CellType.Blank:
			target.SetCellType(CellType.Blank);
			break;
		case CellType.Numeric:
			target.SetCellValue(numericValue);
			break;
		case CellType.Boolean:
			target.SetCellValue(booleanValue);
			break;
		case CellType.String:
			target.SetCellValue(stringValue);
			break;
		case CellType.Error:
			// The error code is cast to byte, so only its low 8 bits reach the target cell.
			target.SetCellErrorValue((byte)errorValue);
			break;
		default:
			throw new InvalidOperationException(StringTable.GetLabel(-535700670) + cellType.ToString() + StringTable.GetLabel(-535621368));
		}
	}

	private void EnsureCellType(CellType expected)
	{
		// Reading a typed value that does not match the stored cell type throws a general
		// Exception that includes the actual type.
		if (cellType != expected)
		{
			throw new Exception(StringTable.GetLabel(-535700625) + cellType.ToString() + StringTable.GetLabel(-535621368));
		}
	}
}
internal sealed class CurveFitter : CurveSimplifierBase
{
	/// <summary>
	/// One fitter per thread reuses its buffers. Calls on different threads never share a buffer.
	/// </summary>
	[ThreadStatic]
	private static CurveFitter instance;

	private static readonly CubicBezier[] EmptyResult = new CubicBezier[0];

	private readonly List<CubicBezier> curves = new List<CubicBezier>(16);

	private CurveFitter()
	{
	}

	private static CurveFitter GetInstance()
	{
		return instance ?? (instance = new CurveFitter());
	}

	public static CubicBezier[] Simplify(List<Vector2> points, float tolerance)
	{
		// The tolerance is squared later, so values this small are rejected.
		if (tolerance < 1.2E-12f)
		{
			throw new InvalidOperationException(StringTable.GetLabel(-535621876));
		}
		if (points == null)
		{
			throw new ArgumentNullException(StringTable.GetLabel(-535621813));
		}
		if (points.Count < 2)
		{
			// Fewer than two points cannot form a curve; the shared empty array is returned.
			return EmptyResult;
		}
		CurveFitter fitter = GetInstance();
		try
		{
			fitter.xyd.AddRange(points);
			fitter.xyl();
			// Stores the squared tolerance, so distance checks can compare squared values. For
			// example, tolerance 0.5 is stored as 0.25.
			fitter.xyg = tolerance * tolerance;
			int last = points.Count - 1;
			Vector2 startTangent = fitter.xyi(last);
			Vector2 endTangent = fitter.xyj(0);
			fitter.FitRange(0, last, startTangent, endTangent);
			return fitter.curves.ToArray();
		}
		finally
		{
			// The buffers are cleared in finally, so the next call on this thread starts empty
			// even after an exception.
			fitter.xyd.Clear();
			fitter.curves.Clear();
			fitter.xye.Clear();
			fitter.xyf.Clear();
		}
	}

	private void FitRange(int first, int last, Vector2 startTangent, Vector2 endTangent)
	{
		// When one curve fits the range it is stored. Otherwise the range is split at the returned
		// index, and each half is fitted on its own.
		if (xyh(first, last, startTangent, endTangent, out var curve, out var splitIndex))
		{
			curves.Add(curve);
			return;
		}
		Vector2 splitTangent = xyk(first, last, splitIndex);
		// The second half starts with the reversed split tangent, so the two halves meet smoothly
		// at the shared point.
		Vector2 reversedTangent = -splitTangent;
		// When the first split falls within 8 points of the start, the start tangent is recomputed
		// from the split index. The same rule applies near the end: with 100 points, a split above
		// index 91 on the last range recomputes the end tangent.
		if (first == 0 && splitIndex < 8)
		{
			startTangent = xyi(splitIndex);
		}
		if (last == xyd.Count - 1 && splitIndex > xyd.Count - 9)
		{
			endTangent = xyj(splitIndex);
		}
		// The left half is fitted first, so curves are added in order along the points.
		FitRange(first, splitIndex, startTangent, splitTangent);
		FitRange(splitIndex, last, reversedTangent, endTangent);
	}
}
internal static class TransformFactory
{
	public static IRecordVisitor CreateFromGuid(Guid id)
	{
		// This identifier is mapped to a different one. Two other identifiers are used as they
		// are, identifiers from the lookup table get a lookup transform, and any other identifier
		// gets an empty wrapper instead of an error.
		if (id == ContentTypes.jov.cbsm)
		{
			return new ProfileDocument(ContentTypes.jov.cbsl);
		}
		if (id == ContentTypes.jov.cbsl || id == ContentTypes.jov.cbsn)
		{
			return new ProfileDocument(id);
		}
		if (ContentTypes.cbsd.ContainsKey(id))
		{
			return new LookupTransform(id);
		}
		return new EmptyStreamWrapper();
	}

	public static IRecordVisitor CreateFromStream(Stream stream)
	{
		StreamProfileReader reader = new StreamProfileReader(stream);
		// The identifier is read from the stream first. The chosen visitor then reads on from the
		// same reader, so the order of these two calls matters.
		IRecordVisitor visitor = CreateFromGuid(reader.atga().alow());
		visitor.Visit(reader);
		return visitor;
	}
}
