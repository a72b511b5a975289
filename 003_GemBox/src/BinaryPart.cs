/*
 * Holds a named piece of binary content, either as bytes wrapped by a MemoryStream or, when no
 * bytes are given, as a name plus content type that can be opened later. Every stream passed to a
 * constructor is turned into bytes at once. LoadMemoryStream fills the bytes and stream lazily
 * from OpenReadStream when only the content type is known. Once SetContent has run, the bytes
 * field and memoryStream share one buffer.
 */
using System;
using System.IO;

internal sealed class BinaryPart
{
	private MemoryStream memoryStream;

	private byte[] bytes;

	private string name;

	private readonly string contentType;

	private object tag;

	/// <summary>
	/// Passes a null stream, so ToBytes returns null and no content is set; such a part counts as
	/// empty only if contentType is also null.
	/// </summary>
	internal BinaryPart(string name, string contentType) : this(name, (Stream)null, contentType)
	{
	}

	internal BinaryPart(string name, Stream stream) : this(name, stream, null)
	{
	}

	internal BinaryPart(string name, byte[] bytes) : this(name, bytes, null)
	{
	}

	internal BinaryPart(string name, Stream stream, string contentType)
		: this(name, ToBytes(stream), contentType)
	{
	}

	internal BinaryPart(string name, byte[] bytes, string contentType)
	{
		SetName(name);
		this.contentType = contentType;
		if (bytes != null)
			SetContent(bytes);
	}

	internal MemoryStream GetStream() => memoryStream;

	private void SetStream(MemoryStream stream) => memoryStream = stream;

	internal byte[] GetBytes() => bytes;

	private void SetBytes(byte[] content) => bytes = content;

	internal bool IsEmpty() => GetStream() == null && GetContentType() == null;

	public string GetName() => name;

	internal void SetName(string value) => name = value;

	public string GetContentType() => contentType;

	public bool HasNoStream() => GetStream() == null;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal object Tag
	{
		get
		{
			return tag;
		}

		private set
		{
			tag = value;
		}
	}

	/// <summary>
	/// Returns the stream's own buffer when its length equals the stream length; otherwise falls
	/// back to StreamExtensions5.ToByteArray. A null stream gives null, which leaves the part
	/// without content.
	/// </summary>
	private static byte[] ToBytes(Stream stream)
	{
		if (stream == null)
			return null;

		ArraySegment<byte> segment;
		if (StreamExtensions5.TryGetBufferSegment(stream, out segment) && segment.Array.Length == stream.Length)
			return segment.Array;

		return StreamExtensions5.ToByteArray(stream);
	}

	/// <summary>
	/// MemoryStream wraps the given array without copying, so writes through GetStream change the
	/// array returned by GetBytes. A null array throws at content.Length, which is why the
	/// constructor checks for null first.
	/// </summary>
	internal void SetContent(byte[] content)
	{
		SetBytes(content);
		SetStream(new MemoryStream(content, 0, content.Length, writable: true, publiclyVisible: true));
	}

	/// <summary>
	/// Each call returns a new stream at position 0 over the shared array, so separate readers keep
	/// separate positions. Without a stream, it defers to StreamCopier using the content type.
	/// </summary>
	public Stream OpenReadStream()
	{
		if (GetStream() == null)
			return StreamCopier.OpenRead(GetContentType());

		var byteArray = GetBytes();
		var stream = new MemoryStream(byteArray, 0, byteArray.Length, writable: true, publiclyVisible: true);
		return stream;
	}

	/// <summary>
	/// On first use the bytes are read from OpenReadStream if missing, then wrapped by SetContent.
	/// Every call rewinds the single shared stream, so callers share one position.
	/// </summary>
	internal MemoryStream LoadMemoryStream()
	{
		if (GetStream() == null)
		{
			if (GetBytes() == null)
			{
				using (var stream = OpenReadStream())
				{
					SetBytes(StreamExtensions5.ToByteArray(stream));
				}
			}

			SetContent(GetBytes());
		}

		GetStream().Position = 0;
		return GetStream();
	}

	public override string ToString()
	{
		return string.Format(null, StringTable.GetLabel(-535365305), this.GetName(), this.GetStream() != null ? StringTable.GetLabel(-535365483) : StringTable.GetLabel(-535365478), this.GetStream() != null ? this.GetStream().Length.ToString((IFormatProvider)null) : this.GetContentType());
	}
}
