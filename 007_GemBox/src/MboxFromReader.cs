/*
 * Wraps a character reader and undoes mbox From-quoting: at the start of a line, a '>' followed by
 * any further '>' characters and then "From " is dropped, so ">From x" reads as "From x" and
 * ">>From" as ">From". To decide, it reads ahead in the wrapped reader and queues the extra
 * characters in bufferedPeek, which Advance drains before reading again, so no character is lost
 * when the check fails. The current character is kept through SetSecondaryCode, negative at end,
 * and SetPrimaryCode counts positions.
 */
using System;
using System.Collections.Generic;

#nullable disable

internal
sealed class MboxFromReader : DisposableBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool onlyHeader;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private DisposableBase textReader;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Queue<int> bufferedPeek;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly char[] endChars;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool lineFeed; // Indicates if the last char was LF.

	private const string CarriageReturnNewLine = "\r\n";


	public MboxFromReader(DisposableBase textReader, bool onlyHeader)
	{
		this.bufferedPeek = new Queue<int>();

		this.endChars = "From ".ToCharArray();

		// Starts true so a '>' at the very start of the input is also checked.
		this.lineFeed = true;

		Guard.ThrowIfNull(textReader, nameof(textReader));

		// Input already at its end is rejected; otherwise its current character becomes this
		// reader's first one.
		if (textReader.GetSecondaryCode() < 0)
			throw new ArgumentException(Report.PopStreamEmpty, nameof(textReader));

		this.textReader = textReader;
		this.onlyHeader = onlyHeader;

		this.SetSecondaryCode(textReader.GetSecondaryCode());
	}


	private bool ReadNextCharOrRemoveEndChars()
	{
		// Remembers whether the character being left was LF, which marks the next character as a
		// line start.
		this.lineFeed = (this.GetSecondaryCode() == 10);

		if (this.bufferedPeek.Count > 0)
		{
			// Read buffered peeked char.
			this.SetSecondaryCode(this.bufferedPeek.Dequeue());
			return true;
		}
		else
		{
			this.textReader.Advance();

			// Read peeked char.
			this.SetSecondaryCode(this.textReader.GetSecondaryCode());

			return this.GetSecondaryCode() >= 0;
		}
	}

	/// <summary>
	/// Returns true only for a line-start '&gt;' whose following characters, after any extra '&gt;'
	/// ones, spell "From "; each character read ahead is queued whether the match succeeds or
	/// fails. Example: "&gt;Frog" queues F, r, o, g and returns false.
	/// </summary>
	private bool AreCharsAtPosition()
	{
		// Only a line starting with '>' is checked.
		if (!this.lineFeed || this.GetSecondaryCode() != 62)
			return false;

		// Skip further '>' chars.
		while (this.textReader.Advance() && this.textReader.GetSecondaryCode() == 62)
		{
			// Enqueue char in buffer.
			this.bufferedPeek.Enqueue(this.textReader.GetSecondaryCode());
		}

		if (this.textReader.GetSecondaryCode() < 0)
			return false;


		this.bufferedPeek.Enqueue(this.textReader.GetSecondaryCode());

		if (this.textReader.GetSecondaryCode() != 70) // F char.
			return false;

		var index = 1; // Next char index.

		while (index < this.endChars.Length && this.textReader.Advance())
		{
			// Enqueue char in buffer.
			this.bufferedPeek.Enqueue(this.textReader.GetSecondaryCode());

			// Check if next end char exist.
			if (this.textReader.GetSecondaryCode() != this.endChars[index++])
				return false;
		}

		// False when the wrapped reader ends before all five characters are seen.
		return index == this.endChars.Length;
	}


	protected override void ReleaseResources()
	{
		if (this.textReader != null)
		{
			// With onlyHeader set the wrapped reader stays open; either way the reference is
			// dropped.
			if (!this.onlyHeader)
				this.textReader.Dispose();

			this.textReader = null;
		}
	}

	public override bool Advance()
	{
		// At end nothing moves and the position is not increased.
		if (this.GetSecondaryCode() < 0)
			return false;

		var position = this.GetPrimaryCode();

		// Advance the position.
		this.SetPrimaryCode(position + 1);

		// Handle end chars.
		this.ReadNextCharOrRemoveEndChars();

		if (this.AreCharsAtPosition())
		{
			// Replaces the line's first '>' with the next queued character, which removes it from
			// the output.
			this.ReadNextCharOrRemoveEndChars();
		}

		return this.GetSecondaryCode() >= 0;
	}
}
