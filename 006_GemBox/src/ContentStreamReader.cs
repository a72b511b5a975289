/*
 * Reads the decoded bytes of a series of content streams as one continuous token sequence and
 * hands each operator, with the operands read before it, to a content writer. ReadAll loops over
 * tokens: numbers, names, strings and other special-character tokens are pushed on the operand
 * stack, and anything else is read as an operator. ProcessOperator runs that operator through
 * OperandFactory, and if it is not handled there, falls back to writing it by name. When one
 * stream ends, OnEndOfInput opens the next stream and the writer is told a new stream began.
 * Inline images between BI and EI are read into a dictionary and a byte buffer, which become one
 * operand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Reads operands and operators from a sequence of content streams and passes them to a content writer.
/// </summary>
internal sealed class ContentStreamReader : ContentParserBase
{
	/// <summary>
	/// Source of the content streams; Current is the stream being read and is reported in change
	/// locations.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IEnumerator<DecodeContext2> streams;

	/// <summary>
	/// Receives every operator and text run; it is disposed in Release, and when it closes, this
	/// reader is disposed.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ContentWriter2 writer;

	/// <summary>
	/// When set, ReadAll stops after the first operator.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool firstOperatorOnly;

	/// <summary>
	/// Operands read since the last operator; cleared after each executed or written operator.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly OperandStack operands;

	/// <summary>
	/// Non-zero only while ReadOperator is collecting characters, so OnEndOfInput can tell an
	/// unfinished operator from operands left with no operator.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int operatorCode;

	/// <summary>
	/// Set by OnEndOfInput when the next stream opens; ReadAll reports it to the writer after the
	/// current token is handled.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool streamStarted;

	// Full names of the abbreviated inline image keys.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<Utf8Sequence, Utf8Sequence> keyAbbreviations = new Dictionary<Utf8Sequence, Utf8Sequence>()
	{
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696672)), DecodeParmsKey.BitsPerComponent.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865271730)), DecodeParmsKey.ColorSpace.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865223779)), DecodeParmsKey.Decode.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696682)), DecodeContext2.DecodeParms.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865223737)), DecodeContext2.Filter.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865224191)), DecodeParmsKey.Height.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696675)), DecodeParmsKey.ImageMask.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865224082)), DecodeParmsKey.Interpolate.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865222540)), DecodeParmsKey.Width.ToName() },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865223947)), Utf8Sequence.Intern(ResourceStrings.GetString(-1865160702)) },
	};

	// Full names of the abbreviated inline image color spaces.
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly Dictionary<Utf8Sequence, Utf8Sequence> colorSpaceAbbreviations = new Dictionary<Utf8Sequence, Utf8Sequence>()
	{
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865224156)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696700)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696589)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696583)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1864696599)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696610)) },
		{ Utf8Sequence.Intern(ResourceStrings.GetString(-1865224082)), Utf8Sequence.Intern(ResourceStrings.GetString(-1864696627)) },
	};

	private static LineTrackingReader CreateReader(Stream stream)
	{
		// The wrapper tracks lines and positions, which OnWriterChanged reports as a location.
		return new LineTrackingReader(stream, false);
	}

	private void OnWriterChanged(object sender, ChangeEventArgs e)
	{
		// Records where the change happened: current stream, byte offset, line, column and token
		// start.
		e.SetLocation(new DiagnosticLog(this.streams.Current, this.GetOffset(), this.GetLineNumber(), this.GetLinePosition(), this.GetTokenStart()));
	}

	private void OnWriterClosed(object sender, EventArgs e)
	{
		this.Dispose();
	}

	/// <summary>
	/// Operands are only collected here; nothing is written until an operator arrives.
	/// </summary>
	public void ReadAll()
	{
		if (this.firstOperatorOnly)
		{
			this.ReadFirstOperator();
			return;
		}

		while (true)
		{
			this.SkipWhitespace();
			int c = this.Peek();
			if (c == -1)
				break;

			if (CharClassifier.IsSpecialChar(c) || CharClassifier.IsNumberPart(c))
			{
				this.operands.Push(this.ReadOperand(false));
			}
			else
			{
				ColorSpace2 op = this.ReadOperator();
				this.operatorCode = 0;
				this.ProcessOperator(op);
			}

			// The flag is set while the previous token was still being read, so BeginStream is
			// called only after that token is fully processed.
			if (this.streamStarted)
			{
				this.writer.BeginStream();
				this.streamStarted = false;
			}
		}

		this.GetInput().Finish();
	}

	/// <summary>
	/// Same loop as ReadAll, but it exits after processing the first operator; operands before it
	/// stay on the stack for that operator.
	/// </summary>
	private void ReadFirstOperator()
	{
		while (true)
		{
			this.SkipWhitespace();
			int c = this.Peek();
			if (c == -1)
				break;

			if (CharClassifier.IsSpecialChar(c) || CharClassifier.IsNumberPart(c))
			{
				this.operands.Push(this.ReadOperand(false));
				continue;
			}

			ColorSpace2 op = this.ReadOperator();
			this.operatorCode = 0;
			this.ProcessOperator(op);
			break;
		}

		this.GetInput().Finish();
	}

	// Operators of up to three characters are packed into the returned code; longer ones go to the text buffer.
	private ColorSpace2 ReadOperator()
	{
		// Packs up to three characters, the first in bits 0–7, the second in 8–15 and the third in
		// 16–23, and stops at a character for which IsWordChar holds. For "BT", 'B' (66) and 'T'
		// (84) give 66 + 84 × 256 = 21570.
		this.operatorCode = this.Peek();
		this.Read();
		int c = this.Peek();
		if (CharClassifier.IsWordChar(c))
			return (ColorSpace2)this.operatorCode;

		this.operatorCode |= c << 8;
		this.Read();
		c = this.Peek();
		if (CharClassifier.IsWordChar(c))
			return (ColorSpace2)this.operatorCode;

		this.operatorCode |= c << 16;
		this.Read();
		c = this.Peek();
		if (CharClassifier.IsWordChar(c))
			return (ColorSpace2)this.operatorCode;

		// From the fourth character on, every character goes to TextBuffer and -1 is returned, so
		// ProcessOperator treats it as a keyword.
		this.TextBuffer.Append((char)(this.operatorCode & 255)).Append((char)(this.operatorCode >> 8 & 255)).Append((char)(this.operatorCode >> 16)).Append((char)c);
		while (true)
		{
			this.Read();
			c = this.Peek();
			if (CharClassifier.IsWordChar(c))
				break;

			this.TextBuffer.Append((char)c);
		}

		return (ColorSpace2)(-1);
	}

	private void ProcessOperator(ColorSpace2 op)
	{
		// The inline image is pushed first so the BI operator receives it as its operand.
		if (op == ColorSpace2.BI)
			this.operands.Push(this.ReadInlineImage());

		if (!OperandFactory.TryExecute(this.writer, op, this.operands))
		{
			// A packed code that no operator handles is unpacked back into its name and written as
			// is.
			if ((int)op > 0)
				this.ProcessKeyword((int)op);
			else
			{
				// A null, false or true literal stays as an operand of the next operator.
				this.ProcessKeyword();
				return;
			}
		}

		// Reached for executed operators and written packed operators; a longer keyword that is
		// not a literal clears the stack in ProcessKeyword.
		this.operands.Clear();
	}

	private DecodeContext2 ReadInlineImage()
	{
		return this.ReadImageData(this.ReadImageDictionary());
	}

	private PdfDictionary ReadImageDictionary()
	{
		// Collects /Key value pairs until the ID keyword; any other leading character is reported.
		PdfDictionary dictionary = PdfDictionary.Create();
		while (true)
		{
			this.SkipWhitespace();
			int c = this.Peek();
			if (c == -1)
			{
				this.ReportError(ResourceStrings.GetString(-1864699073), this.Peek(), ResourceStrings.GetString(-1865224082), 222);
				continue;
			}

			switch (c)
			{
				case '/':
					ObjectReference entry = this.ReadEntry(dictionary);
					Utf8Sequence fullName;
					// An abbreviated key is renamed to its full name unless the dictionary already
					// holds that full name, in which case the short key is kept.
					if (keyAbbreviations.TryGetValue(entry.GetIdentifier(), out fullName) && !dictionary.ContainsKey(fullName))
						entry = new ObjectReference(fullName, entry.GetOwner());

					dictionary.AddPair(entry);
					continue;

				case 'I':
					// The dictionary ends at "ID" followed by a character for which IsWordChar
					// holds; that single character is consumed, together with a following '\n'
					// when it is '\r' and AllowCrLf is set.
					this.Read();
					if (this.Peek() != 'D')
						this.ReportError(ResourceStrings.GetString(-1864699025), this.Peek(), ResourceStrings.GetString(-1865223779), 222);

					this.Read();
					if (!CharClassifier.IsWordChar(this.Peek()))
						this.ReportError(ResourceStrings.GetString(-1864699002), this.Peek(), ResourceStrings.GetString(-1864699354), 222);

					if (this.Read() == '\r' && this.GetInput().AllowCrLf && this.Peek() == '\n')
						this.Read();

					ExpandAbbreviations(dictionary);
					this.RegisterObject(dictionary);
					return dictionary;

				default:
					this.ReportError(ResourceStrings.GetString(-1864699351), this.Peek(), ResourceStrings.GetString(-1864699302), 222);
					continue;
			}
		}
	}

	private static void ExpandAbbreviations(PdfDictionary dictionary)
	{
		// Marks the dictionary with the XObject and Image entries before expanding color space
		// names.
		AnnotationExtensions.SetFlagValue(dictionary, AccessFlags.XObject, true, AccessFlags.XObject);
		AnnotationExtensions.SetRadioValue(dictionary, AccessFlags.Image, true, false, AccessFlags.Image);

		Operand colorSpace = dictionary.GetInheritableValue(DecodeParmsKey.ColorSpace);
		if (colorSpace == null)
			return;

		// A color space given as a name is replaced as a whole; in an array, only the name items
		// that have an abbreviation are replaced.
		switch (colorSpace.GetObjectType())
		{
			case PdfObjectType.Name:
				Utf8Sequence fullName;
				if (colorSpaceAbbreviations.TryGetValue((Utf8Sequence)colorSpace, out fullName))
					dictionary.SetInheritableValue(DecodeParmsKey.ColorSpace, fullName);
				break;

			case PdfObjectType.Array:
				((PdfArray)colorSpace).ReplaceValues(item =>
				{
					Utf8Sequence itemFullName;
					if (item.GetObjectType() != PdfObjectType.Name || !colorSpaceAbbreviations.TryGetValue((Utf8Sequence)item, out itemFullName))
						return item;

					return itemFullName;
				}, true);
				break;
		}
	}

	// Reads the image bytes up to the end marker, without the whitespace in front of it.
	private DecodeContext2 ReadImageData(PdfDictionary dictionary)
	{
		// Image bytes are copied into a growing buffer until an "EI" marker that ends the data is
		// found.
		DecodeContext2 image = DecodeContext2.Create(dictionary);
		using (var data = new MemoryStream(4096))
		{
			while (true)
			{
				if (this.Peek() == -1)
					this.ReportError(ResourceStrings.GetString(-1864699073), this.Peek(), ResourceStrings.GetString(-1865223686), 222);

				if (this.Peek() == 'E')
				{
					this.Read();
					if (this.Peek() == -1)
						this.ReportError(ResourceStrings.GetString(-1864699073), this.Peek(), ResourceStrings.GetString(-1865224082), 222);

					if (this.Peek() == 'I')
					{
						this.Read();
						if (this.Peek() == -1)
							break;

						// "EI" and the characters after it are written in case this is not the end
						// marker; they are cut off again below if it is.
						data.WriteByte((byte)'E');
						data.WriteByte((byte)'I');

						int count = 0;
						while (CharClassifier.IsWordChar(this.Peek()))
						{
							data.WriteByte((byte)this.Read());
							count++;
						}

						// Only "EI", then at least one character for which IsWordChar holds, then
						// 'Q' counts as the end; otherwise the bytes stay as image data and
						// scanning goes on. The 'Q' is not consumed and is read as the next
						// operator.
						if (count <= 0 || this.Peek() != 'Q')
							continue;

						// Removes "EI" and the characters after it. Example: data "ab\nEI Q"
						// becomes "ab\n", then the '\n' before the marker is removed, leaving
						// "ab"; since 'b' is not '\r', nothing more is removed.
						data.SetLength(data.Length - (2 + count));
						if (data.Position <= 0L)
							break;

						// MemoryStream.SetLength moves Position back to the new end, so stepping
						// back one byte and reading it returns the last data byte and leaves
						// Position at the end again.
						data.Position--;
						int last = data.ReadByte();
						if (!CharClassifier.IsWordChar(last))
							break;

						data.SetLength(data.Length - 1L);
						if (!this.GetInput().AllowCrLf || last != '\n' || data.Position <= 0L)
							break;

						data.Position--;
						if (data.ReadByte() != '\r')
							break;

						data.SetLength(data.Length - 1L);
						break;
					}

					// A lone 'E' is data; if the next byte is another 'E', it is left unread so it
					// can start an "EI" on the next pass.
					data.WriteByte((byte)'E');
					if (this.Peek() != 'E')
						data.WriteByte((byte)this.Read());
				}
				else
				{
					data.WriteByte((byte)this.Read());
				}
			}

			// The image content covers the image's start and end offsets, with the copied bytes as
			// its buffer.
			image.Content = new OffsetMap(image.GetStart(), image.GetEnd()) { Buffer = BinaryBuffer.FromBytes(data.ToArray()) };
		}

		this.RegisterObject(image);
		return image;
	}

	private void ProcessKeyword()
	{
		// The three literal keywords become operands and stay on the stack for the next operator;
		// any other word is written as an operator and clears the stack.
		string keyword = StringBuilderExtensions2.ToStringAndClear(this.TextBuffer);
		if (keyword == ResourceStrings.GetString(-1865300008))
			this.operands.Push(Operand.GetNull());
		else if (keyword == ResourceStrings.GetString(-1865187501))
			this.operands.Push(BoolFlag.GetFalse());
		else if (keyword == ResourceStrings.GetString(-1865187463))
			this.operands.Push(BoolFlag.GetTrue());
		else
		{
			this.WriteOperator(keyword);
			this.operands.Clear();
		}
	}

	private void ProcessKeyword(int code)
	{
		// Unpacks a code made by ReadOperator, low byte first; the loop ends at the first zero
		// byte, so 21570 yields "BT".
		for (; code > 0; code >>= 8)
			this.TextBuffer.Append((char)(code & 255));

		this.WriteOperator(StringBuilderExtensions2.ToStringAndClear(this.TextBuffer));
	}

	private void WriteOperator(string name)
	{
		// Passes a snapshot of the stack, since the stack itself is cleared and reused after this
		// call.
		this.writer.WriteOperator(name, this.operands.Snapshot());
	}

	private bool MoveToNextStream()
	{
		if (this.streams.MoveNext())
		{
			this.SetSource(CreateReader(new PrefixedByteStream(32, this.streams.Current.OpenStream(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default), false)));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returning a space when the next stream opens keeps the last token of one stream from joining
	/// the first token of the next.
	/// </summary>
	protected override int OnEndOfInput()
	{
		if (this.MoveToNextStream())
		{
			this.streamStarted = true;
			return ' ';
		}

		// Operands left at the very end with no operator are reported as a missing-operator error;
		// this is skipped while an operator is half read.
		if (this.operands.Count > 0 && this.operatorCode == 0)
			OperandFactory.ExecuteWithError(this.writer, (ColorSpace2)(-1), this.operands, new Operand2(ExpressionError.MissingOperator, ResourceStrings.GetString(-1864699318), -1), InvalidActionPolicy.ReportInvalid);

		return base.OnEndOfInput();
	}

	protected override string ReadText()
	{
		// Each text value read is also forwarded to the writer.
		string text = base.ReadText();
		this.writer.WriteText(text);
		return text;
	}

	protected override void Release(bool disposing)
	{
		// The handlers are detached before the writer is disposed, and this runs only while the
		// reader is not yet disposed.
		if (!this.IsDisposed())
		{
			this.writer.RemoveChangedHandler(new EventHandler<ChangeEventArgs>(this.OnWriterChanged));
			this.writer.RemoveClosedHandler(new EventHandler(this.OnWriterClosed));
			this.writer.Dispose();
		}

		base.Release(disposing);
	}

	protected override IndirectObject CreateFilterResult(ContentToken token)
	{
		// This reader always throws here.
		throw new NotSupportedException();
	}

	protected override DecodeContext2 CreateFilteredStream(PdfDictionary dictionary)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// A fixed-capacity list of the operands read before an operator.
	/// </summary>
	private sealed class OperandStack : OperandList
	{
		/// <summary>
		/// Fixed number of slots allocated once for the backing array.
		/// </summary>
		private const int Capacity = 33;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int count;

		public OperandStack() : base(new Operand[Capacity])
		{
		}

		private protected override bool IsReadOnly
		{
			get { return false; }
		}

		public override int Count
		{
			get { return this.count; }
		}

		public void Push(Operand operand)
		{
			// Operands past the capacity are dropped without error.
			if (this.count >= Capacity)
				return;

			this.items[this.count] = operand;
			this.count++;
		}

		public void Clear()
		{
			// Only the count is reset; old references stay in the array until overwritten.
			this.count = 0;
		}
	}
}
