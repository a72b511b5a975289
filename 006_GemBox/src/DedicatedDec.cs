using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using GemBox.Document;

#region DocumentStateException

internal sealed class DocumentStateException : InvalidOperationException {

	public DocumentStateException(string message)
		: base(message) { }

	public DocumentStateException() { }
}

#endregion

#region BlockElement

internal sealed class BlockElement : Collection2<ChartPoint> {

	public BlockElement() { }
	public override MarkerKind Kind() {
		return MarkerKind.Block;
	}
}

#endregion

#region RationalSize

internal sealed class RationalSize : ByteSetBase<TileDescriptor> {
	#region Constructors

	public RationalSize(CodeWrapper<TileDescriptor> model)
		: base(model) { }

	public RationalSize(ByteSource source)
		: base(source) { }

	private RationalSize(RationalSize model)
		: base(model) { }

	#endregion

	#region Overrides

	public override DataTypeCode MeasureUnit() {
		return DataTypeCode.Rational;
	}

	protected override string BuildDisplayString() {
		return GetValue().ToString(CultureInfo.InvariantCulture);
	}

	public override bool Equals(object value) {
		if (base.Equals(value))
			return true;
		else if (value is SignedRational) {
			SignedRational rational = (SignedRational)value;
			// Negative parts leave the value unchanged, yet the result is still true.
			if (rational.GetNumerator() >= 0L && rational.GetDenominator() >= 0L)
				SetValueInternal(new TileDescriptor((uint)rational.GetNumerator(), (uint)rational.GetDenominator()));
			return true;
		}

		return false;
	}

	public override ElementRef Copy() {
		return new RationalSize(this);
	}

	#endregion
}

#endregion

#region BlockContextTracker

internal sealed partial class BlockContextTracker {
	private readonly Stack<BlockCollection> stackBlocks;

	private BlockCollection currentBlocks;

	public BlockContextTracker() {
		stackBlocks = new Stack<BlockCollection>();
		stackTextBoxes = new Stack<List<TextBox>>();
	}

	public BlockCollection GetCurrentBlocks() {
		return currentBlocks;
	}
	public List<TextBox> GetTextBoxes() {
		return currentTextBoxes;
	}
	public void SetTextBoxes(List<TextBox> value) {
		currentTextBoxes = value;
	}

	/// <summary>
	/// Saves the current blocks and text boxes so ExitBlock can restore them; each Enter needs
	/// exactly one matching Exit, or Pop throws on an empty stack.
	/// </summary>
	public void EnterBlock(BlockCollection blocks) {
		stackBlocks.Push(currentBlocks);
		stackTextBoxes.Push(GetTextBoxes());

		currentBlocks = blocks;
		SetTextBoxes(null);
	}
	public void ExitBlock() {
		currentBlocks = stackBlocks.Pop();
		SetTextBoxes(stackTextBoxes.Pop());
	}

	public bool IsInSection() {
		return currentBlocks != null &&
			currentBlocks.GetOwner().ElementType == ElementType.Section;
	}

	/// <summary>
	/// A text box may enclose the current container at any depth, so every saved level is checked
	/// too.
	/// </summary>
	public bool IsInTextBox() {
		if (IsTextBoxBlock(currentBlocks))
			return true;

		foreach (BlockCollection blocks in stackBlocks) {
			if (IsTextBoxBlock(blocks))
				return true;
		}

		return false;
	}
	private static bool IsTextBoxBlock(BlockCollection blocks) {
		return (blocks != null) && (blocks.GetOwner().ElementType == ElementType.TextBox);
	}
}

#endregion

#region PaddedStringWriter

internal sealed class PaddedStringWriter : BinaryWriter {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Encoding Encoding;

	public PaddedStringWriter(Stream output)
		: base(output) {
		SetEncoding(Encoding.UTF8);
	}
	public PaddedStringWriter(Stream output, Encoding encoding)
		: base(output, encoding) {

		SetEncoding(encoding);
	}

	public Encoding GetEncoding() {
		return Encoding;
	}
	public void SetEncoding(Encoding value) {

		Encoding = value;
	}

	public void WritePaddedString(string str, Encoding encoding, bool length, bool nullful, int size) {

		// An empty string writes only a zero Int32 prefix, or a single encoded null char when
		// there is no prefix; a null str throws here.
		if (str.Length == 0) {
			if (length)
				Write(0);
			else if (nullful)
				Write('\0');
			return;
		}

		#region Conversion and writing

		byte[] bytes = null;
		var pool = ArrayPool<byte>.Shared;

		int count;
		// Four bytes per UTF-16 char plus one covers UTF-8, UTF-16 and UTF-32 output, so GetBytes
		// cannot overflow the rented buffer; Rent may return a larger array, so only count bytes
		// are written.
		var maxCount = str.Length * 4 + 1;
		bytes = pool.Rent(maxCount);

		try {
			if (encoding == null)
				encoding = GetEncoding();

			count = encoding.GetBytes(str, 0, str.Length, bytes, 0);
			if (length) {
				// The prefix counts units of size bytes, not bytes: with count 10, size 2 and
				// nullful it writes 6. size of zero throws here.
				Write(count / size + (nullful ? 1 : 0));
			}

			Write(bytes, 0, count);

			// Write null character.
			if (nullful)
				for (int i = 0; i < size; i++)
					Write((byte)0);

		} finally {
			// Buffer contents are not cleared on return, so encoded text stays in the shared pool.
			pool.Return(bytes, clearArray: false);
		}

		#endregion
	}
}

#endregion
