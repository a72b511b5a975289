/*
 * Defines a parse exception that carries only a message, and a Hashtable that lazily builds two
 * static maps from numeric codes to names. It also defines an attribute holding a message with
 * format arguments, and a plain holder of buffer flags plus a memory owner. The two name maps are
 * filled from StringTable labels on the first request and then reused by every later caller.
 * BufferState only stores what its setters are given, and on Dispose it releases the memory owner
 * it holds.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal sealed class TextReference : ParseException4
{
	/// <summary>
	/// Passes only the message to the base class; the second base argument is always null.
	/// </summary>
	internal TextReference(string message) : base(message, null)
	{
	}
}

/// <summary>
/// Map of names keyed by numeric codes.
/// </summary>
internal sealed class StringMap : Hashtable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static StringMap codeNames;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static StringMap baseNames;

	public StringMap(int capacity, float loadFactor) : base(capacity, loadFactor)
	{
	}

	public StringMap(IDictionary dictionary) : base(dictionary)
	{
	}

	/// <summary>
	/// Uses the indexer, so adding an existing key overwrites its text instead of throwing. The
	/// text is also returned to the caller.
	/// </summary>
	public object Add(long key, string text)
	{
		this[key] = text;
		return text;
	}

	/// <summary>
	/// Returns null for an unknown key, as the Hashtable indexer does. The long parameter matters
	/// because keys are stored as boxed longs, and a boxed int would not equal them.
	/// </summary>
	public object Get(long key)
	{
		return this[key];
	}

	/// <summary>
	/// Built on the first call and then cached in a static field. The map holds codes 2 through 19,
	/// eighteen entries, which matches its capacity.
	/// </summary>
	public static StringMap LoadCodeNames()
	{
		if (codeNames == null)
		{
			StringMap map = new StringMap(18, 1f);
			map.Add(2L, StringTable.GetLabel(-535632000));
			map.Add(3L, StringTable.GetLabel(-535631952));
			map.Add(4L, StringTable.GetLabel(-535631966));
			map.Add(5L, StringTable.GetLabel(-535631917));
			map.Add(6L, StringTable.GetLabel(-535631930));
			map.Add(7L, StringTable.GetLabel(-535631895));
			map.Add(8L, StringTable.GetLabel(-535632100));
			map.Add(9L, StringTable.GetLabel(-535632127));
			map.Add(10L, StringTable.GetLabel(-535632075));
			map.Add(11L, StringTable.GetLabel(-535632040));
			map.Add(12L, StringTable.GetLabel(-535632050));
			map.Add(13L, StringTable.GetLabel(-535632013));
			map.Add(14L, StringTable.GetLabel(-535632230));
			map.Add(15L, StringTable.GetLabel(-535632242));
			map.Add(16L, StringTable.GetLabel(-535632206));
			map.Add(17L, StringTable.GetLabel(-535632218));
			map.Add(18L, StringTable.GetLabel(-535632182));
			map.Add(19L, StringTable.GetLabel(-535632132));
			codeNames = map;
		}

		return codeNames;
	}

	/// <summary>
	/// Follows the same pattern as LoadCodeNames, for codes 0 through 16, seventeen entries.
	/// </summary>
	public static StringMap LoadBaseNames()
	{
		if (baseNames == null)
		{
			StringMap map = new StringMap(17, 1f);
			map.Add(0L, StringTable.GetLabel(-535632145));
			map.Add(1L, StringTable.GetLabel(-535632364));
			map.Add(2L, StringTable.GetLabel(-535632377));
			map.Add(3L, StringTable.GetLabel(-535632342));
			map.Add(4L, StringTable.GetLabel(-535632289));
			map.Add(5L, StringTable.GetLabel(-535632317));
			map.Add(6L, StringTable.GetLabel(-535632265));
			map.Add(7L, StringTable.GetLabel(-535631462));
			map.Add(8L, StringTable.GetLabel(-535631473));
			map.Add(9L, StringTable.GetLabel(-535631437));
			map.Add(10L, StringTable.GetLabel(-535631399));
			map.Add(11L, StringTable.GetLabel(-535631409));
			map.Add(12L, StringTable.GetLabel(-535631361));
			map.Add(13L, StringTable.GetLabel(-535631387));
			map.Add(14L, StringTable.GetLabel(-535631608));
			map.Add(15L, StringTable.GetLabel(-535631558));
			map.Add(16L, StringTable.GetLabel(-535631572));
			baseNames = map;
		}

		return baseNames;
	}
}

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property)]
internal sealed class FormatAttribute : Attribute
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly string message;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly object[] arguments;

	public FormatAttribute(string message)
	{
		this.message = message;
		// Uses the shared empty array, so Arguments is never null after this constructor.
		arguments = Array.Empty<object>();
	}

	/// <summary>
	/// The params array is stored by reference, as given, and may be null if a caller passes null
	/// explicitly.
	/// </summary>
	public FormatAttribute(string message, params object[] arguments)
	{
		this.message = message;
		this.arguments = arguments;
	}

	public string GetMessage()
	{
		return message;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public object[] Arguments
	{
		get { return arguments; }
	}
}

/// <summary>
/// Holds mutable state for one buffer. Each flag and the tag change only through their setters, and
/// no setter checks the others.
/// </summary>
internal sealed class BufferState : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool busy;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool closed;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	IMemoryOwner<byte> buffer;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	byte tag;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool locked;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool dirty;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	bool pinned;

	public BufferState()
	{
	}

	public bool IsBusy()
	{
		return busy;
	}

	public void SetBusy(bool value)
	{
		busy = value;
	}

	public bool IsClosed()
	{
		return closed;
	}

	public void SetClosed(bool value)
	{
		closed = value;
	}

	public IMemoryOwner<byte> GetBuffer()
	{
		return buffer;
	}

	public void SetBuffer(IMemoryOwner<byte> value)
	{
		buffer = value;
	}

	public byte GetTag()
	{
		return tag;
	}

	public void SetTag(byte value)
	{
		tag = value;
	}

	public bool IsLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	public bool IsPinned()
	{
		return pinned;
	}

	public void SetPinned(bool value)
	{
		pinned = value;
	}

	/// <summary>
	/// Only the memory owner is released, and only if one is set. The flags and the buffer
	/// reference are left as they are.
	/// </summary>
	public void Dispose()
	{
		GetBuffer()?.Dispose();
	}
}
