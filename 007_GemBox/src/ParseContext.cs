/*
 * Holds the mutable state of one parse over a byte array. That state is a jy built on a
 * StreamReader of the data, a stack of RtfToken scopes, a text buffer, depth, mark and pending
 * values, and a table of EncodingHolder entries keyed by integer id. Pushing or popping a scope
 * recomputes isRaw from the innermost scope's argument text, and popping also clears the current
 * node. Disposing the context disposes the jy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class ParseContext : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stack<RtfToken> scopes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly jy lexer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly StringBuilder textBuffer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isRaw;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int depth;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int mark;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isPending;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte? pendingByte;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EncodingHolder currentNode;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDictionary<int, EncodingHolder> nodes = new Dictionary<int, EncodingHolder>();

	public ParseContext(byte[] data, Encoding encoding)
	{
		scopes = new Stack<RtfToken>();
		// StreamReader(Stream, Encoding) also detects byte order marks, so a BOM at the start of
		// the data overrides the given encoding.
		lexer = new jy(new StreamReader(new MemoryStream(data), encoding));
		textBuffer = new StringBuilder();
	}

	public jy GetLexer()
	{
		return lexer;
	}

	public StringBuilder GetTextBuffer()
	{
		return textBuffer;
	}

	public bool IsRaw()
	{
		return isRaw;
	}

	private void SetRaw(bool value)
	{
		isRaw = value;
	}

	public int GetDepth()
	{
		return depth;
	}

	public void SetDepth(int value)
	{
		depth = value;
	}

	public int GetMark()
	{
		return mark;
	}

	public void SetMark(int value)
	{
		mark = value;
	}

	public bool IsPending()
	{
		return isPending;
	}

	public void SetPending(bool value)
	{
		isPending = value;
	}

	public byte? GetPendingByte()
	{
		return pendingByte;
	}

	public void SetPendingByte(byte? value)
	{
		pendingByte = value;
	}

	public IDictionary<int, EncodingHolder> GetNodes()
	{
		return nodes;
	}

	public EncodingHolder GetCurrentNode()
	{
		return currentNode;
	}

	private void SetCurrentNode(EncodingHolder value)
	{
		currentNode = value;
	}

	public RtfToken PeekScope()
	{
		// With an empty stack this gives null, where Stack.Peek would throw.
		if (scopes.Count <= 0)
		{
			return null;
		}

		return scopes.Peek();
	}

	public string GetCurrentName()
	{
		return PeekScope()?.GetArgumentText();
	}

	public int GetScopeCount()
	{
		return scopes.Count;
	}

	private void UpdateRaw(string name)
	{
		SetRaw(name == StringPool.GetString(-1530325034) || name == StringPool.GetString(-1530325854));
	}

	public void PushScope(RtfToken token)
	{
		scopes.Push(token);
		UpdateRaw(token.GetArgumentText());
	}

	public void PopScope()
	{
		// Pop throws InvalidOperationException when no scope is open, so pushes and pops must
		// pair.
		scopes.Pop();
		UpdateRaw(GetCurrentName());
		// Popping drops the current node, which must be chosen again through SetCurrentNodeById.
		SetCurrentNodeById(default(int?));
	}

	void IDisposable.Dispose()
	{
		GetLexer().Dispose();
	}

	public void SetCurrentNodeById(int? id)
	{
		// A null id and an id missing from the table both leave the current node null.
		SetCurrentNode(id.HasValue && GetNodes().TryGetValue(id.Value, out var value) ? value : null);
	}
}
