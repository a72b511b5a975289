/*
 * Parses PostScript calculator text into one object: a number, an operator name, or a nested
 * executable array of these, which is then wrapped as an operation. ReadObject picks the token
 * kind from the peeked byte, and '{' leads to ReadExecutableArray, which recurses until the
 * matching '}'. Operator bytes collect in a buffer shared with the settings. Known operators
 * resolve to shared PdfName instances from a static table, and unknown ones become new names over
 * the buffered bytes. Malformed input surfaces as a calculator syntaxerror exception.
 */
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Collections;
using GemBox.Binary;
using GemBox.Pdf.Objects;
using static GemBox.Pdf.Objects.IO.PdfCharInfo;

namespace GemBox.Pdf.Functions.IO
{
	sealed internal class PdfPostScriptCalculatorReader : PdfReader
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteArrayRefBuilder operatorBuffer;

		/// <summary>
		/// Character set handed to ReplaceNextCharacter as the expected choices: whitespace, the
		/// comment start, the number-start characters, every byte value below 255 that is not a
		/// number character, and finally '{'.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly string ExpectedChars = "\0\t\n\f\r %-+.0123456789" + new string(Enumerable.Range(0, byte.MaxValue).Select(b => (char)b).Where(c => !"-+.0123456789".Contains(c)).ToArray()) + "{";

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Dictionary<ByteArraySegment, PdfName> operatorTable = CreateOperatorTable();

		/// <summary>
		/// Keys are each name's byte segment, so lookups can use the raw bytes just read. Enum
		/// values whose underlying number is 2 or less are left out.
		/// </summary>
		private static Dictionary<ByteArraySegment, PdfName> CreateOperatorTable()
		{
			PdfPostScriptCalculatorOperator[] enumValues = (PdfPostScriptCalculatorOperator[])Enum.GetValues(typeof(PdfPostScriptCalculatorOperator));
			Dictionary<ByteArraySegment, PdfName> dictionary = new Dictionary<ByteArraySegment, PdfName>(enumValues.Length);
			for (int i = 0; i < enumValues.Length; i++)
			{
				PdfPostScriptCalculatorOperator pdfPostScriptCalculatorOperator = enumValues[i];
				if ((int)pdfPostScriptCalculatorOperator > 2)
				{
					PdfName name = PdfEnum.GetName(pdfPostScriptCalculatorOperator);
					dictionary.Add(name.Value, name);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// The operator buffer is the settings' name buffer. For the calculator settings, this is
		/// also the base reader's name buffer.
		/// </summary>
		internal PdfPostScriptCalculatorReader(Stream stream, PdfPostScriptCalculatorReaderSettings settings) : base(new NonSeekableByteStreamReader(stream, false), settings)
		{
			operatorBuffer = settings.nameBuffer;
		}

		/// <summary>
		/// Buffers are trimmed after each complete read. Parsing failures are rethrown with the
		/// original exception kept as the inner exception.
		/// </summary>
		public PdfPostScriptCalculatorOperation Read()
		{
			try
			{
				PdfBasicObject obj = ReadObject();
				Settings.TrimBuffers();
				return new PdfPostScriptCalculatorOperation(obj);
			}
			catch (InvalidPdfDataException innerException)
			{
				throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.syntaxerror, "The scanner has encountered program text that does not conform to the PostScript language syntax rules.", 715, innerException);
			}
		}

		/// <summary>
		/// The loop peeks again after ReplaceNextCharacter handles an unexpected byte, so the same
		/// position is re-examined.
		/// </summary>
		private PdfBasicObject ReadObject()
		{
			SkipWhiteSpacesAndComments();
			while (true)
			{
				int num = PeekByte();
				if (IsNumberStart(num))
				{
					return ReadNumber(out bool _, out bool _);
				}
				if (IsRegular(num))
				{
					return ReadOperator();
				}
				if (num == 123)
				{
					break;
				}
				ReplaceNextCharacter("Invalid character was detected while reading a PostScript Calculator stream (token must be a number, an operator, or a start of an executable array ('{')).", PeekByte(), ExpectedChars, 106);
			}
			return ReadExecutableArray();
		}

		/// <summary>
		/// Collects consecutive regular bytes; for example, "add" stops at the following space. On
		/// a table hit, NextOffset is reset to Offset, discarding the bytes so the buffer does not
		/// grow for known operators. Otherwise the bytes stay and back a new PdfName.
		/// </summary>
		private PdfName ReadOperator()
		{
			operatorBuffer.Add((byte)ReadByte());
			while (IsRegular(PeekByte()))
			{
				operatorBuffer.Add((byte)ReadByte());
			}
			ByteArrayRefSegment byteArrayRefSegment = operatorBuffer.EndSegment();
			if (operatorTable.TryGetValue(byteArrayRefSegment.ToByteArraySegment(), out var value))
			{
				operatorBuffer.NextOffset = operatorBuffer.Offset;
				return value;
			}
			return PdfName.Create(byteArrayRefSegment);
		}

		/// <summary>
		/// Consumes the '{' first. Numbers, operators and nested arrays are then appended in order
		/// until '}' is peeked, and that '}' is consumed after the loop.
		/// </summary>
		private PdfArray ReadExecutableArray()
		{
			ReadByte();
			PdfArray obj = PdfArray.Create();
			while (true)
			{
				SkipWhiteSpacesAndComments();
				int num = PeekByte();
				// End of stream inside an array is passed to ReplaceNextCharacter with "}" as the
				// expected character.
				if (num == -1)
				{
					ReplaceNextCharacter("End-of-file was reached before PostScript Calculator executable array was read entirely.", PeekByte(), "}", 106);
					continue;
				}
				if (num == 125)
				{
					break;
				}
				if (IsNumberStart(num))
				{
					obj.Add(ReadNumber(out bool _, out bool _));
					continue;
				}
				if (IsRegular(num))
				{
					obj.Add(ReadOperator());
					continue;
				}
				if (num == 123)
				{
					obj.Add(ReadExecutableArray());
					continue;
				}
				ReplaceNextCharacter("Invalid character was detected while reading a PostScript Calculator stream (token must be a number, an operator, or a start of an executable array ('{')).", PeekByte(), "}" + ExpectedChars, 106);
			}
			ReadByte();
			OnContainerObjectRead(obj);
			return obj;
		}

		/// <summary>
		/// This reader only produces numbers, names and arrays, so indirect references and streams
		/// are rejected.
		/// </summary>
		protected override PdfIndirectObject GetIndirectObject(PdfIndirectObjectIdentifier id)
		{
			throw new NotSupportedException();
		}

		protected override PdfStream ReadStream(PdfDictionary dictionary)
		{
			throw new NotSupportedException();
		}
	}
}
