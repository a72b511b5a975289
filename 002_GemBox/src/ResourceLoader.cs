/*
 * Turns the held stream into a FontTableCollection on the first GetDocument call. That call
 * rewinds the stream, reads every byte and passes them to CodecRegistry.Resolve through an
 * in-memory source. Later calls return the stored result.
 */
using System;
using System.IO;

#nullable disable
internal sealed class ResourceLoader : StreamHolderBase
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontTableCollection document;

	internal ResourceLoader(System.IO.Stream stream)
		: base(stream)
	{
	}

	public FontTableCollection GetDocument()
	{
		// A null result from Resolve is not remembered, so the next call rewinds and reads the
		// stream again.
		if (this.document == null)
		{
			this.GetBaseStream().Position = 0;
			this.document = CodecRegistry.Resolve(new ByteArrayStreamSource(StreamExtensions3.ReadAllBytes(this.GetBaseStream())));
		}
		return this.document;
	}

	private sealed class ByteArrayStreamSource : StreamSource
	{
		private readonly byte[] data;

		public ByteArrayStreamSource(byte[] data)
		{
			this.data = data;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override System.String GetName()
		{
			return ResourceStrings.ResolveString(1898421214);
		}

		/// <summary>
		/// Each call returns a new MemoryStream over the same array, so every reader starts at
		/// position zero.
		/// </summary>
		internal override System.IO.Stream OpenStream()
		{
			return new System.IO.MemoryStream(this.data);
		}

		/// <summary>
		/// This source has no URI or timestamp, and asking for either throws NotSupportedException.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal override System.Uri GetUri()
		{
			throw new System.NotSupportedException();
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal override System.DateTime GetLastModified()
		{
			throw new System.NotSupportedException();
		}
	}
}
#nullable restore
