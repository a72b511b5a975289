/*
 * Mutable holder for decoding state: two uint words, two sbyte shifts, a current aei node, an
 * active flag, a jkq scope, an active index, a LayoutState entry, a BitReader and a gie. Each
 * value has a plain getter and setter with no checks, so callers decide the order of updates.
 * Dispose releases the gie, then the BitReader, then the object the scope's casi() returns.
 */
using System;
using System.Diagnostics;

internal sealed class DecoderState : IDisposable
{
	public uint GetFirstWord()
	{
		return this.firstWord;
	}

	public void SetFirstWord(uint value)
	{
		this.firstWord = value;
	}

	public uint GetSecondWord()
	{
		return this.secondWord;
	}

	public void SetSecondWord(uint value)
	{
		this.secondWord = value;
	}

	public sbyte GetFirstShift()
	{
		return this.firstShift;
	}

	public void SetFirstShift(sbyte value)
	{
		this.firstShift = value;
	}

	public sbyte GetSecondShift()
	{
		return this.secondShift;
	}

	public void SetSecondShift(sbyte value)
	{
		this.secondShift = value;
	}

	public aei GetCurrentNode()
	{
		return this.currentNode;
	}

	public void SetCurrentNode(aei value)
	{
		this.currentNode = value;
	}

	public bool IsActive()
	{
		return this.active;
	}

	public void SetActive(bool value)
	{
		this.active = value;
	}

	public jkq GetCurrentScope()
	{
		return this.currentScope;
	}

	public void SetCurrentScope(jkq value)
	{
		this.currentScope = value;
	}

	public int GetActiveIndex()
	{
		return this.activeIndex;
	}

	public void SetActiveIndex(int value)
	{
		this.activeIndex = value;
	}

	public LayoutState GetLastEntry()
	{
		return this.lastEntry;
	}

	public void SetLastEntry(LayoutState value)
	{
		this.lastEntry = value;
	}

	public BitReader GetWriter()
	{
		return this.writer;
	}

	public void SetWriter(BitReader value)
	{
		this.writer = value;
	}

	public gie GetReader()
	{
		return this.reader;
	}

	public void SetReader(gie value)
	{
		this.reader = value;
	}

	/// <summary>
	/// Each resource is disposed only when present; the fields are not cleared, so the getters
	/// still return the disposed objects afterwards.
	/// </summary>
	public void Dispose()
	{
		gie currentReader = this.GetReader();
		if (currentReader != null)
		{
			currentReader.Dispose();
		}
		BitReader currentWriter = this.GetWriter();
		if (currentWriter != null)
		{
			currentWriter.Dispose();
		}
		// The scope itself is not disposed, only what its casi() returns; a null scope skips this
		// step.
		var scopeState = this.GetCurrentScope()?.casi();
		if (scopeState != null)
		{
			scopeState.Dispose();
		}
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint firstWord;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private uint secondWord;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private sbyte firstShift;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private sbyte secondShift;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private aei currentNode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool active;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private jkq currentScope;

	/// <summary>
	/// Starts at -1 until SetActiveIndex stores another index.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int activeIndex = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LayoutState lastEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private BitReader writer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private gie reader;
}
