using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
// Represents a compound file with a root storage directory.
internal sealed class CompoundFile : IDisposable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CompoundFileReader reader;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal StorageDirectory root;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort minorVersion = 62;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal ushort majorVersion = 3;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? classId;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? reservedBytes;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[]? stateBits;

	public CompoundFile() {
	}

	// Releases resources occupied by this instance.
	public void Close() {
		this.Dispose();
	}

	public void Dispose() {
		var value = this.reader;

		if(value is not null) {
			if(value.IsModified) {
				value.SourceStream.Close();
			}
			this.reader = null;
		}
	}

	/// <summary>
	/// Loads compound file from the specified path.
	/// </summary>
	/// <param name="path">Path representing a file to load.</param>
	/// <param name="preserveController"><see langword="true"/> to keep the source open; otherwise, <see langword="false"/>.</param>
	public void OpenFile(string path, bool preserveController) {
		var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

		try {
			this.OpenStream(stream, preserveController);
		}
		finally {
			if(preserveController) {
				if(this.reader is { } value) {
					value.IsModified = true;
				}
			}
			else {
				stream.Close();
			}
		}
	}

	/// <summary>
	/// Tries to load compound file from the specified stream.
	/// </summary>
	/// <param name="dataStream">A stream with data to load.</param>
	/// <param name="preserveController"><see langword="true"/> to keep the source open; otherwise, <see langword="false"/>.</param>
	/// <returns><see langword="true"/> if compound file is loaded; otherwise, <see langword="false"/>.</returns>
	public bool TryOpenStream(Stream dataStream, bool preserveController) {
		if(dataStream is null || dataStream.Length < 512L) {
			return false;
		}

		this.Dispose();

		var compoundFile = new CompoundFileReader(this, dataStream);

		if(compoundFile.IsValid) {
			if(preserveController) {
				this.reader = compoundFile;
			}
			else {
				this.GetRoot().Flush();
			}
		}

		return compoundFile.IsValid;
	}

	/// <exception cref="CompoundFileException">The stream does not hold a compound file.</exception>
	public void OpenStream(Stream dataStream, bool preserveController) {
		if(!this.TryOpenStream(dataStream, preserveController)) {
			throw new CompoundFileException("There is no support for loading messages from OLE and Microsoft Office Outlook Message File (.msg) files.");
		}
	}

	/// <summary>
	/// Saves compound file to the specified path.
	/// </summary>
	/// <param name="path">Path representing a file in which to save.</param>
	/// <exception cref="ArgumentException"><paramref name="path"/> is a zero-length string.</exception>
	public void SaveToFile(string path) {
		var stream = new FileStream(path, FileMode.Create);

		try {
			this.SaveToStream((Stream)stream);
		}
		finally {
			((IDisposable)stream).Dispose();
		}
	}

	/// <summary>
	/// Saves compound file to the specified stream.
	/// </summary>
	/// <param name="dataStream">The stream where to save.</param>
	/// <exception cref="CompoundFileException"><paramref name="dataStream"/> is <see langword="null" />.</exception>
	public void SaveToStream(Stream dataStream)
	{
		if(dataStream is null) {
			throw new CompoundFileException("Since message is loaded from different format, it cannot be saved.");
		}

		new CompoundFileWriter(this, dataStream).Save();
	}

	/// <summary>
	/// Gets the root storage directory.
	/// </summary>
	public StorageDirectory GetRoot() {
		if(this.root == null) {
			this.root = new StorageDirectory(StringPool.GetString(-1530273233));
		}
		return this.root;
	}

	internal byte[] GetClassId() {
		return CompoundFile.EnsureBytes(this.classId, 16);
	}

	internal void SetClassId(byte[] value) {
		CompoundFile.AssignBytes(value, 16, ref this.classId);
	}

	internal byte[] GetReservedBytes() {
		return CompoundFile.EnsureBytes(this.reservedBytes, 10);
	}

	internal void SetReservedBytes(byte[] value) {
		CompoundFile.AssignBytes(value, 10, ref this.reservedBytes);
	}

	internal byte[] GetStateBits() {
		return CompoundFile.EnsureBytes(this.stateBits, 4);
	}

	internal void SetStateBits(byte[] value) {
		CompoundFile.AssignBytes(value, 4, ref this.stateBits);
	}

	internal static byte[] EnsureBytes(byte[]? defaultValue, int length) {
		return defaultValue ?? new byte[length];
	}

	internal static void AssignBytes(byte[] inputBuffer, int length, ref byte[]? fieldValue) {
		if(inputBuffer.Length != length) {
			throw new CompoundFileException("The source stream does not contain a valid MS Outlook message file.");
		}

		fieldValue = inputBuffer;
	}
}
