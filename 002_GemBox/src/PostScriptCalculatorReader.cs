/*
 * Parses a PostScript calculator function body into a PdfPostScriptCalculatorOperation. It reads
 * numbers, names and brace-delimited procedures, and nested procedures become nested PdfArrays.
 * Names are built in a buffer taken from the context, and known operators resolve to cached
 * PdfName instances. Indirect objects and streams are rejected with NotSupportedException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

internal sealed class PostScriptCalculatorReader : PdfParserBase
{
	private readonly BufferWriter buffer;

	/// <summary>
	/// Lists the expected characters for error messages: a resolved prefix, then every character
	/// code from 0 through 254 outside an excluded set, then a resolved suffix.
	/// </summary>
	private static readonly string expectedCharacters = string.Concat(
		ResourceStrings.ResolveString(1898126727),
		new string(Enumerable.Range(0, 255)
			.Select(code => (char)code)
			.Where(c => !ResourceStrings.ResolveString(1898126747).Contains(c))
			.ToArray()),
		ResourceStrings.ResolveString(1898332246));

	private static readonly Dictionary<ByteSegment, PdfName> operatorNames = CreateOperatorNames();

	internal PostScriptCalculatorReader(Stream stream, DefaultContext context)
		: base(new TextPositionReader(stream, false), context)
	{
		buffer = context.primaryHandle;
	}

	private static Dictionary<ByteSegment, PdfName> CreateOperatorNames()
	{
		var operators = (PdfPostScriptCalculatorOperator[])System.Enum.GetValues(typeof(PdfPostScriptCalculatorOperator));
		var names = new Dictionary<ByteSegment, PdfName>(operators.Length);

		for (int i = 0; i < operators.Length; i++)
		{
			var op = operators[i];
			// Only operators whose enum value exceeds 2 get a lookup entry; names matching lower
			// values are parsed as ordinary PdfNames.
			if ((int)op > 2)
			{
				var name = EnumHelper.GetPdfName<PdfPostScriptCalculatorOperator>(op);
				names.Add(name.GetValue(), name);
			}
		}

		return names;
	}

	public PdfPostScriptCalculatorOperation ReadCalculatorOperation()
	{
		try
		{
			var operation = ReadObject();
			// Handles are released only after a successful read. An InvalidXRefException is
			// re-raised as a calculator syntaxerror.
			GetOptions().DisposeHandles();
			return new PdfPostScriptCalculatorOperation(operation);
		}
		catch (InvalidXRefException ex)
		{
			throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.syntaxerror, ResourceStrings.ResolveString(1898126762), 715, ex);
		}
	}

	private PdfBasicObject ReadObject()
	{
		SkipWhitespaceAndComments();

		while (true)
		{
			int c = Peek();

			if (TextCharacters.IsNumberChar(c))
				return ReadNumber(out _, out _);

			if (TextCharacters.IsRegularChar(c))
				return ReadName();

			if (c == '{')
				return ReadProcedure();

			ReportError(ResourceStrings.ResolveString(1898123832), Peek(), expectedCharacters, 106);
		}
	}

	private PdfName ReadName()
	{
		buffer.WriteByte((byte)Read());
		while (TextCharacters.IsRegularChar(Peek()))
			buffer.WriteByte((byte)Read());

		var span = buffer.TakeSegment();

		if (operatorNames.TryGetValue(span.ToSegment(), out var name))
		{
			// For an operator, rewinding the write offset discards the buffered bytes, because the
			// cached PdfName is returned instead of one backed by the buffer.
			buffer.WriteOffset = buffer.SegmentStart;
			return name;
		}

		return PdfName.CreateFromBuffer(span);
	}

	private PdfArray ReadProcedure()
	{
		Read();
		var procedure = PdfArray.Create();

		while (true)
		{
			SkipWhitespaceAndComments();
			int c = Peek();

			// End of input inside a procedure is reported as an error; if reporting returns, the
			// loop peeks again.
			if (c == -1)
			{
				ReportError(ResourceStrings.ResolveString(1898123994), Peek(), ResourceStrings.ResolveString(1898379879), 106);
				continue;
			}

			if (c == '}')
			{
				Read();
				// The closing brace is consumed before OnContainerParsed, which leaves the reader
				// just past the procedure.
				OnContainerParsed(procedure);
				return procedure;
			}

			if (TextCharacters.IsNumberChar(c))
				procedure.Add(ReadNumber(out _, out _));
			else if (TextCharacters.IsRegularChar(c))
				procedure.Add(ReadName());
			else if (c == '{')
				procedure.Add(ReadProcedure());
			else
				ReportError(ResourceStrings.ResolveString(1898123832), Peek(), ResourceStrings.ResolveString(1898379879) + expectedCharacters, 106);
		}
	}

	protected override PdfIndirectObject ResolveIndirectObject(PdfIndirectObjectIdentifier identifier)
		=> throw new System.NotSupportedException();

	protected override PdfStream ReadStream(PdfDictionary dictionary)
		=> throw new System.NotSupportedException();
}
