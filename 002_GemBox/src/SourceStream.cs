/*
 * Disposable, seekable reader over a Stream that reads 16- and 32-bit integers and skips bytes.
 */
using System;
using System.IO;

internal interface SourceStream : IDisposable
{
	Stream GetStream();
	long GetPosition();
	void SetPosition(long position);
	int ReadInt16Value();
	int ReadInt32Value();
	int ReadUInt16Value();
	int ReadUInt32Value();
	void SkipBytes(int count);
}
