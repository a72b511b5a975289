/*
 * Parses decoded PDF content streams token by token, collecting operands and handing each operator
 * to OperatorDispatch or, failing that, to an IPdfContentWriter by name. Streams come from an
 * enumerator and are chained: when one runs out, GetEndOfInputValue opens the next and ReadAll
 * tells the writer to finish. Inline images are read whole, dictionary then raw bytes up to the
 * closing EI, and pushed as one PdfStream operand. OnSegmentRequested answers the writer with the
 * current stream and position, and OnWriterClosed disposes this reader.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Drawing;
using System.Buffers;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Content;

internal sealed class InlineImageReader : PdfParserBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEnumerator<PdfStream> streams;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfContentWriter writer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool readSingleOperation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly OperandBuffer operands;

	/// <summary>
	/// Packed characters of the operator being read. It is reset to 0 after each ReadOperator, so
	/// GetEndOfInputValue can tell leftover operands from an input that ends inside an operator
	/// name.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int operatorCode;

	/// <summary>
	/// Set when input moved on to the next stream, so ReadAll calls writer.Finish once the current
	/// token is handled.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool streamSwitched;

	private static TextPositionReader CreateReader(Stream stream) => new TextPositionReader(stream, false);

	private void OnSegmentRequested(object sender, ContentEventArgs e)
	{
		e.SetSegment(new PdfStreamSegment(streams.Current, GetStream(), GetPosition(), GetLineNumber(), GetColumnNumber()));
	}

	private void OnWriterClosed(object sender, EventArgs e)
	{
		Dispose();
	}

	public void ReadAll()
	{
		if (readSingleOperation)
		{
			ReadSingleOperation();
		}
		else
		{
			while (true)
			{
				SkipWhitespaceAndComments();

				int next = Peek();
				if (next == -1)
					break;

				// Delimiter and number characters begin an operand object; anything else begins an
				// operator name.
				if (TextCharacters.IsNotRegularChar(next) || TextCharacters.IsNumberChar(next))
				{
					operands.Push(ReadObject(false));
				}
				else
				{
					PdfOperator pdfOperator = ReadOperator();

					operatorCode = 0;

					ProcessOperator(pdfOperator);
				}

				if (streamSwitched)
				{
					writer.Finish();

					streamSwitched = false;
				}
			}

			GetOptions().Release();
		}
	}

	private void ReadSingleOperation()
	{
		int next;

		while (true)
		{
			SkipWhitespaceAndComments();

			next = Peek();
			if (next == -1)
			{
				GetOptions().Release();
				return;
			}

			if (!(TextCharacters.IsNotRegularChar(next) || TextCharacters.IsNumberChar(next)))
				break;

			operands.Push(ReadObject(false));
		}

		PdfOperator pdfOperator = ReadOperator();

		operatorCode = 0;

		ProcessOperator(pdfOperator);

		GetOptions().Release();
	}

	private PdfOperator ReadOperator()
	{
		// Names of up to three characters are packed into an int with the first character in the
		// low byte. For example, "Tj" gives 0x54 | 0x6A << 8 = 0x6A54. A fourth character moves
		// the whole name into textBuffer and returns -1.
		operatorCode = Peek();
		Read();

		int next = Peek();
		if (TextCharacters.IsNotRegularChar(next))
		{
			return (PdfOperator)operatorCode;
		}

		operatorCode |= next << 8;
		Read();

		next = Peek();
		if (TextCharacters.IsNotRegularChar(next))
		{
			return (PdfOperator)operatorCode;
		}

		operatorCode |= next << 16;
		Read();

		next = Peek();
		if (TextCharacters.IsNotRegularChar(next))
		{
			return (PdfOperator)operatorCode;
		}

		textBuffer.Append((char)(operatorCode & 0xff)).Append((char)(operatorCode >> 8 & 0xff)).Append((char)(operatorCode >> 16)).Append((char)next);

		while (true)
		{
			Read();

			next = Peek();
			if (TextCharacters.IsNotRegularChar(next))
				break;

			textBuffer.Append((char)next);
		}

		return (PdfOperator)(-1);
	}

	private void ProcessOperator(PdfOperator pdfOperator)
	{
		// BI is followed by the image dictionary and data rather than an operator, so they are
		// read here and the image becomes an operand for the BI dispatch.
		if (pdfOperator == PdfOperator.BeginInlineImage)
		{
			operands.Push(ReadInlineImage());
		}

		// Operators that the dispatcher does not handle are passed to the writer by name. Operand
		// positions are cleared after an operation, but kept when WriteOperator() pushed a literal.
		if (!OperatorDispatch.TryApplyOperator(writer, pdfOperator, operands))
		{
			// A positive code is a packed short name; -1 means the name is already in textBuffer.
			if ((int)pdfOperator > 0)
			{
				WriteOperator((int)pdfOperator);
			}
			else
			{
				WriteOperator();
				return;
			}
		}

		operands.Clear();
	}

	private PdfStream ReadInlineImage()
	{
		return ReadImageData(ReadImageDictionary());
	}

	/// <summary>
	/// Reads key/value entries until the ID keyword. ID must be followed by one whitespace byte,
	/// which is consumed; with AllowCarriageReturnLineFeed, a CR LF pair counts as that one
	/// separator.
	/// </summary>
	private PdfDictionary ReadImageDictionary()
	{
		var dictionary = PdfDictionary.Create();

		while (true)
		{
			SkipWhitespaceAndComments();

			switch (Peek())
			{
				case -1:
					ReportError(ResourceStrings.ResolveString(1898166011), Peek(), ResourceStrings.ResolveString(1898417209), 222);
					break;

				case '/':
					var entry = ReadDictionaryEntry(dictionary);
					// Abbreviated keys are expanded only when the full key is not already present;
					// otherwise the entry keeps its short key.
					if (keyAbbreviations.TryGetValue(entry.Key, out PdfName fullKey) && !dictionary.ContainsKey(fullKey))
						entry = new PdfDictionaryEntry(fullKey, entry.Value);
					dictionary.AddEntry(entry);
					break;

				case 'I':
					Read();
					if (Peek() != 'D')
					{
						ReportError(ResourceStrings.ResolveString(1898166059), Peek(), ResourceStrings.ResolveString(1898417177), 222);
					}

					Read();
					if (!TextCharacters.IsSpecialChar(Peek()))
					{
						ReportError(ResourceStrings.ResolveString(1898166156), Peek(), ResourceStrings.ResolveString(1898166252), 222);
					}

					if (Read() == '\r' && GetOptions().AllowCarriageReturnLineFeed && Peek() == '\n')
					{
						Read();
					}

					ApplyImageDefaults(dictionary);
					OnContainerParsed(dictionary);

					return dictionary;

				default:
					ReportError(ResourceStrings.ResolveString(1898166241), Peek(), ResourceStrings.ResolveString(1898165328), 222);
					break;
			}
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfName, PdfName> keyAbbreviations = new Dictionary<PdfName, PdfName>
	{
		{ PdfName.Get(ResourceStrings.ResolveString(1898165866)), PdfImage.BitsPerComponentKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898425362)), PdfImage.ColorSpaceKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417177)), PdfImage.DecodeKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898165916)), PdfStream.DecodeParmsKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417161)), PdfStream.FilterKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898421680)), PdfImage.HeightKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898165909)), PdfImage.ImageMaskKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417209)), PdfImage.InterpolateKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417297)), PdfImage.WidthKey.GetName() },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417185)), PdfName.Get(ResourceStrings.ResolveString(1898406373)) }
	};

	/// <summary>
	/// Maps abbreviated colour space names to full ones. ApplyImageDefaults applies it to a plain
	/// name or to each name inside an array, leaving other items as they are.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<PdfName, PdfName> colorSpaceAbbreviations = new Dictionary<PdfName, PdfName>
	{
		{ PdfName.Get(ResourceStrings.ResolveString(1898417153)), PdfName.Get(ResourceStrings.ResolveString(1898165902)) },
		{ PdfName.Get(ResourceStrings.ResolveString(1898165951)), PdfName.Get(ResourceStrings.ResolveString(1898165937)) },
		{ PdfName.Get(ResourceStrings.ResolveString(1898165921)), PdfName.Get(ResourceStrings.ResolveString(1898165972)) },
		{ PdfName.Get(ResourceStrings.ResolveString(1898417209)), PdfName.Get(ResourceStrings.ResolveString(1898165957)) }
	};

	private static void ApplyImageDefaults(PdfDictionary dictionary)
	{
		PdfObjectExtensions.SetFlagEntry(dictionary, PdfObjectType.XObject, true, PdfObjectType.XObject);
		PdfObjectExtensions.SetOptionalFlagEntry(dictionary, PdfObjectType.Image, true, false, PdfObjectType.Image);

		var colorSpace = dictionary.GetEntry(PdfImage.ColorSpaceKey);
		if (colorSpace != null)
		{
			switch (colorSpace.ObjectType)
			{
				case PdfBasicObjectType.Name:
					if (colorSpaceAbbreviations.TryGetValue((PdfName)colorSpace, out PdfName fullName))
						dictionary.SetEntry(PdfImage.ColorSpaceKey, fullName);
					break;

				case PdfBasicObjectType.Array:
					((PdfArray)colorSpace).ReplaceItems(item => item.ObjectType == PdfBasicObjectType.Name && colorSpaceAbbreviations.TryGetValue((PdfName)item, out var mapped) ? mapped : item, true);
					break;
			}
		}
	}

	/// <summary>
	/// Copies raw bytes into memory until an EI that ends the image: EI at end of input, or EI, at
	/// least one whitespace byte, then Q. Any other EI stays in the buffer as image data.
	/// </summary>
	private PdfStream ReadImageData(PdfDictionary dictionary)
	{
		var stream = PdfStream.FromDictionary(dictionary);

		using (var data = new MemoryStream(4096))
		{
			while (true)
			{
				if (Peek() == -1)
				{
					ReportError(ResourceStrings.ResolveString(1898166011), Peek(), ResourceStrings.ResolveString(1898417169), 222);
				}

				if (Peek() != 'E')
				{
					data.WriteByte((byte)Read());

					continue;
				}

				Read();

				if (Peek() == -1)
				{
					ReportError(ResourceStrings.ResolveString(1898166011), Peek(), ResourceStrings.ResolveString(1898417209), 222);
				}

				if (Peek() != 'I')
				{
					data.WriteByte((byte)'E');
					if (Peek() != 'E')
						data.WriteByte((byte)Read());

					continue;
				}

				Read();

				if (Peek() == -1)
				{
					break;
				}

				data.WriteByte((byte)'E');
				data.WriteByte((byte)'I');
				int whitespaceCount = 0;

				while (TextCharacters.IsSpecialChar(Peek()))
				{
					data.WriteByte((byte)Read());
					whitespaceCount++;
				}

				if (whitespaceCount <= 0)
				{
					continue;
				}

				// The Q is not consumed, so it is parsed next as an operator.
				if (Peek() != 'Q')
				{
					continue;
				}

				// Removes EI and its trailing whitespace, then the one whitespace byte before EI,
				// and with the CR LF option a CR before that LF. For example, data "AB\r\nEI "
				// followed by Q ends as "AB".
				data.SetLength(data.Length - (2 + whitespaceCount));

				if (data.Position <= 0)
				{
					break;
				}

				// SetLength pulled Position back to the new end, so stepping back one reads the
				// last byte.
				data.Position--;

				int last = data.ReadByte();
				if (!TextCharacters.IsSpecialChar(last))
				{
					break;
				}

				data.SetLength(data.Length - 1);

				if (!(GetOptions().AllowCarriageReturnLineFeed && last == '\n' && data.Position > 0))
				{
					break;
				}

				data.Position--;

				if (data.ReadByte() != '\r')
				{
					break;
				}

				data.SetLength(data.Length - 1);

				break;
			}

			stream.DataContext = new StreamContext(stream.GetFilters(), stream.GetDecodeParameters())
			{
				EncodedData = ByteHelper.Wrap(data.ToArray())
			};
		}

		OnContainerParsed(stream);

		return stream;
	}

	/// <summary>
	/// If the name in textBuffer matches one of three resource strings, Null, False or True is
	/// pushed as an operand for the next operator. Any other name is written as an operation and
	/// clears the operands.
	/// </summary>
	private void WriteOperator()
	{
		string name = TextHelper.ExtractString(textBuffer);

		if (name == ResourceStrings.ResolveString(1898330677))
		{
			operands.Push(PdfBasicObject.Null);
		}
		else if (name == ResourceStrings.ResolveString(1898379109))
		{
			operands.Push(PdfBoolean.False);
		}
		else if (name == ResourceStrings.ResolveString(1898379135))
		{
			operands.Push(PdfBoolean.True);
		}
		else
		{
			WriteOperation(name);
			operands.Clear();
		}
	}

	/// <summary>
	/// Unpacks the low byte first, so 0x6A54 writes "Tj"; ProcessOperator clears the operands
	/// afterwards.
	/// </summary>
	private void WriteOperator(int code)
	{
		while (code > 0)
		{
			textBuffer.Append((char)(code & 0xff));

			code >>= 8;
		}

		WriteOperation(TextHelper.ExtractString(textBuffer));
	}

	private void WriteOperation(string name)
	{
		// Passes operands.Snapshot() rather than the buffer itself, because the buffer is cleared
		// and refilled for the next operator.
		writer.RegisterObject(name, operands.Snapshot());
	}

	private bool MoveToNextStream()
	{
		if (streams.MoveNext())
		{
			ReplaceSource(CreateReader(new PrefixByteStream(32, streams.Current.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default), false)));

			return true;
		}

		return false;
	}

	protected override int GetEndOfInputValue()
	{
		// Returning 32, a space, instead of end of input keeps parsing going into the next stream
		// and ends any token cut at the boundary.
		if (MoveToNextStream())
		{
			streamSwitched = true;

			return 32;
		}

		// Operands with no operator after them at the very end are reported as a missing operator.
		if (operands.Count > 0 && operatorCode == 0)
		{
			OperatorDispatch.ReportOperandError(writer, (PdfOperator)(-1), operands, new NamedReference(ErrorCode.MissingOperator, ResourceStrings.ResolveString(1898165312), -1), ContentFixMode.ReportInvalid);
		}

		return base.GetEndOfInputValue();
	}

	protected override string ReadComment()
	{
		string comment = base.ReadComment();

		writer.WriteComment(comment);

		return comment;
	}

	protected override void ReleaseSource(bool disposing)
	{
		if (!IsSourceClosed())
		{
			writer.UnsubscribeStateChanged(new EventHandler<ContentEventArgs>(OnSegmentRequested));
			writer.UnsubscribeClosed(new EventHandler(OnWriterClosed));

			writer.Dispose();
		}

		base.ReleaseSource(disposing);
	}

	/// <summary>
	/// This reader resolves no indirect objects and parses no stream objects; both throw
	/// NotSupportedException.
	/// </summary>
	protected override PdfIndirectObject ResolveIndirectObject(PdfIndirectObjectIdentifier identifier)
	{
		throw new NotSupportedException();
	}

	protected override PdfStream ParseStream(PdfDictionary dictionary)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Fixed 33-slot operand stack. Once it is full, each push drops the oldest operand by shifting
	/// the rest left, so a 34th push keeps operands 2 to 34. Clear only resets the count.
	/// </summary>
	private sealed class OperandBuffer : PdfOperandList
	{
		private const int Capacity = 33;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count;

		public OperandBuffer() : base(new PdfBasicObject[Capacity])
		{
		}

		private protected override bool IsReadOnly => false;

		public override int Count => count;

		public void Push(PdfBasicObject operand)
		{
			if (count >= Capacity)
			{
				for (int i = 1; i < Capacity; i++)
				{
					items[i - 1] = items[i];
				}

				items[Capacity - 1] = operand;

				return;
			}

			items[count] = operand;

			count++;
		}

		public void Clear()
		{
			count = 0;
		}
	}
}
