/*
 * Copies a file's whole content into a MemoryStream and serves block reads, block writes, length
 * and export from that copy. One constructor reads the file named by a FileInfo and throws
 * FileNotFoundException if it is absent. The other reads an already open FileStream from its
 * start. The memory stream is built over a fixed byte array, so writes change only the copy and
 * cannot grow it past the original length. After ReleaseResources disposes the copy, GetLength
 * falls back to the file's length.
 */
using System;
using System.IO;

internal sealed class BufferedFileSource : StreamSource3
{
	private MemoryStream stream;
	private FileInfo file;
	private bool writable;

	public BufferedFileSource(FileInfo file) : this(file, false)
	{
	}

	public BufferedFileSource(FileInfo file, bool readOnly)
	{
		if (!file.Exists)
			throw new FileNotFoundException(file.FullName);

		this.file = file;
		using (var fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
		{
			var bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, (int)fileStream.Length);
			stream = new MemoryStream(bytes, 0, bytes.Length);
			writable = !readOnly;
			fileStream.Position = 0L;
		}
	}

	public BufferedFileSource(FileStream fileStream, bool readOnly)
	{
		// Rewinds first so the whole stream is copied whatever its current position. Afterwards
		// the stream is left at 0, not at its earlier position.
		fileStream.Position = 0L;
		var bytes = new byte[fileStream.Length];
		fileStream.Read(bytes, 0, (int)fileStream.Length);
		stream = new MemoryStream(bytes, 0, bytes.Length);
		writable = !readOnly;
		fileStream.Position = 0L;
	}

	public void ReleaseResources()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	private void ReleaseResources(bool disposing)
	{
		// The finalizer passes disposing as false, which leaves the managed stream untouched.
		if (disposing && stream != null)
		{
			stream.Dispose();
			stream = null;
		}
	}

	~BufferedFileSource()
	{
		ReleaseResources(false);
	}

	public bool IsWritable()
	{
		return writable;
	}

	public Stream GetStream()
	{
		return stream;
	}

	public override Block ReadBlock(int size, long position)
	{
		// Any position at or past the current length is rejected before reading.
		if (position >= GetLength())
			throw new ArgumentException(StringTable.GetLabel(-535708024) + position.ToString() + StringTable.GetLabel(-535707976));

		Block block;
		int read = -1;
		// In writable mode the block is also filled from the loaded data in the stream.
		if (writable)
		{
			stream.Position = position;
			block = Block.Create(size);
			read = StreamIO.Read(stream, block.GetBuffer());
		}
		else
		{
			stream.Position = position;
			block = Block.Create(size);
			read = StreamIO.Read(stream, block.GetBuffer());
		}

		// A read count of -1 counts as a failed read and raises the same error as an out-of-range
		// position.
		if (read == -1)
			throw new ArgumentException(StringTable.GetLabel(-535708024) + position.ToString() + StringTable.GetLabel(-535707976));

		// Rewinds the block so the caller reads from its first byte.
		block.Seek(0);
		return block;
	}

	public override void WriteBlock(Block block, long position)
	{
		// The stream is moved to the position, and the block's buffer is written from its start.
		stream.Position = position;
		// Writes exactly block.GetLength() bytes from the start of the block's buffer.
		stream.Write(block.GetBuffer(), 0, block.GetLength());
	}

	public override void CopyTo(Stream destination)
	{
		// ToArray copies the full content regardless of the stream's current position.
		byte[] bytes = stream.ToArray();
		destination.Write(bytes, 0, bytes.Length);
	}

	public override long GetLength()
	{
		if (stream != null)
			return stream.Length;

		return file.Length;
	}

	public override void CloseStream()
	{
		if (stream != null)
			stream.Close();
	}
}
