/*
 * Reads a document from a stream or file through a loader object and writes it back through a
 * separate writer object. TryLoad rejects streams that are null or shorter than 512 bytes. It then
 * releases any previous loader and builds a new one. The loader is kept only when it reports
 * success and the caller asked to keep the stream open. Dispose closes the kept stream only when
 * the loader has been marked as owning it, which only OpenFile does here. The header, trailer and
 * reserved buffers have fixed lengths of 16, 10 and 4 bytes.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class DocumentContainer : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private faz loader;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal DictionaryNode errors;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort MinorVersion = 62;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort MajorVersion = 3;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] header;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] trailer;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] reserved;

	public void Close()
	{
		Dispose();
	}

	public void Dispose()
	{
		// A stream handed to Load stays open here unless its loader was flagged. Clearing the
		// loader makes a second Dispose or Close a no-op.
		if (loader != null)
		{
			if (loader.axou)
			{
				loader.axot.Close();
			}
			loader = null;
		}
	}

	public void OpenFile(string path, bool keepOpen)
	{
		// FileShare.ReadWrite lets other handles keep writing to the file while it is read here.
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		try
		{
			Load(fileStream, keepOpen);
		}
		finally
		{
			// The finally also runs when Load throws. On failure the loader is null or holds
			// another stream, so the file is closed instead of leaking.
			if (keepOpen)
			{
				if (loader != null && loader.axot == fileStream)
				{
					// Hands ownership of the file to the loader, so Dispose closes it later rather
					// than this method.
					loader.axou = true;
				}
				else
				{
					fileStream.Close();
				}
			}
			else
			{
				fileStream.Close();
			}
		}
	}

	public bool TryLoad(Stream stream, bool keepOpen)
	{
		// Returning false here leaves the current loader untouched. Only streams of 512 bytes or
		// more reach the Dispose below.
		if (stream == null || stream.Length < 512)
		{
			return false;
		}
		// Releasing first means a failed load also drops the previous loader and any stream it
		// owned.
		Dispose();
		faz newLoader = new faz(this, stream);
		if (newLoader.axov)
		{
			if (keepOpen)
			{
				loader = newLoader;
			}
			else
			{
				// Without keepOpen the new loader is not stored. ReleaseStreams is called on the
				// node from GetErrors, which creates that node if it does not exist yet.
				GetErrors().ReleaseStreams();
			}
		}
		return newLoader.axov;
	}

	public void Load(Stream stream, bool keepOpen)
	{
		// Load is the throwing form of TryLoad: a false result for any reason, including a short
		// stream, becomes an exception.
		if (!TryLoad(stream, keepOpen))
		{
			throw new TextProcessingException(StringTable.bvwc(-1060892350));
		}
	}

	public void SaveFile(string path)
	{
		using FileStream fileStream = new FileStream(path, FileMode.Create);
		Save(fileStream);
	}

	public void Save(Stream stream)
	{
		// A null stream fails before any writer object is built.
		if (stream == null)
		{
			throw new TextProcessingException(StringTable.bvwc(-1060892025));
		}
		new eod(this, stream).Save();
	}

	public DictionaryNode GetErrors()
	{
		// Created lazily on first request and then reused, so repeated calls return the same node.
		if (errors == null)
		{
			errors = new DictionaryNode(StringTable.bvwc(-1060705380));
		}
		return errors;
	}

	internal byte[] GetHeader()
	{
		return GetOrCreateBuffer(header, 16);
	}

	internal void SetHeader(byte[] value)
	{
		AssignBuffer(value, 16, ref header);
	}

	internal byte[] GetTrailer()
	{
		return GetOrCreateBuffer(trailer, 10);
	}

	internal void SetTrailer(byte[] value)
	{
		AssignBuffer(value, 10, ref trailer);
	}

	internal byte[] GetReserved()
	{
		return GetOrCreateBuffer(reserved, 4);
	}

	internal void SetReserved(byte[] value)
	{
		AssignBuffer(value, 4, ref reserved);
	}

	/// <summary>
	/// An unset buffer yields a fresh zero-filled array that is not stored. Writes into it are lost
	/// unless it is passed back through the matching setter.
	/// </summary>
	internal static byte[] GetOrCreateBuffer(byte[] buffer, int size)
	{
		if (buffer != null)
		{
			return buffer;
		}
		return new byte[size];
	}

	/// <summary>
	/// The array reference itself is stored, so later changes by the caller show through. A wrong
	/// length throws, for example a 12-byte array for the 10-byte trailer, and a null value fails
	/// on the Length read.
	/// </summary>
	internal static void AssignBuffer(byte[] value, int size, ref byte[] target)
	{
		if (value.Length != size)
		{
			throw new TextProcessingException(StringTable.bvwc(-1060891908));
		}
		target = value;
	}
}
