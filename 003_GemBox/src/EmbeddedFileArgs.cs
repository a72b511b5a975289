/*
 * Event arguments that describe an embedded item by its name, stream, length, width, height and a
 * type code, together with a default character and an allowed alphabet. A receiver can pick a
 * character through SetSelectedChar, which accepts only characters in the alphabet.
 * HasSelectedChar tells whether a choice was made. ToSnapshot copies the descriptive values into a
 * ParseException2.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class EmbeddedFileArgs : EventArgs {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int typeCode;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal int? SelectedChar;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string name;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Stream stream;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly long length;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int width;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly int height;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly char defaultChar;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string alphabet;


	internal EmbeddedFileArgs(string name, Stream stream, long length, int width, int height, int defaultChar, string alphabet, int typeCode) {

		this.typeCode = typeCode;
		this.name = name;
		this.stream = stream;
		this.length = length;
		this.width = width;
		this.height = height;
		this.defaultChar = CharClass.brqo(defaultChar);
		this.alphabet = alphabet;
	}


	public string GetName() {

		return this.name;
	}


	public string GetTypeName() {

		// Computed from typeCode on each call rather than stored.
		return MessageFormatter.bmlq(this.typeCode, false);
	}


	public Stream GetStream() {

		return this.stream;
	}

	public long GetLength() {

		return this.length;
	}


	public int GetWidth() {

		return this.width;
	}


	public int GetHeight() {

		return this.height;
	}


	public char GetDefaultChar() {

		return this.defaultChar;
	}


	public string GetAlphabet() {

		return this.alphabet;
	}


	public char GetSelectedChar() {

		// Reads SelectedChar.Value without checking it, so it throws InvalidOperationException
		// when no character has been chosen. Check HasSelectedChar first.
		return CharClass.brqo(this.SelectedChar.Value);
	}

	public void SetSelectedChar(char value) {
		// string.IndexOf(char) is an ordinal search, so the character must appear in the alphabet
		// exactly, with the same case.
		if (this.GetAlphabet().IndexOf(value) < 0) {
			throw new ArgumentException(StringTable.GetLabel(-535555006), StringTable.GetLabel(-535554126));
		}

		this.SelectedChar = value;
	}

	public bool HasSelectedChar() {

		return this.SelectedChar != null;
	}


	internal ParseException2 ToSnapshot() {

		// The selected character is not passed on. The snapshot carries only the default character
		// and the alphabet.
		return new ParseException2(this.GetName(), this.GetTypeName(), this.GetStream(), this.GetLength(), this.GetWidth(), this.GetHeight(), this.GetDefaultChar(), this.GetAlphabet());
	}
}
