// Write-only counterpart of ReadOnlyTransformStream (IdentityWriteOnlyStream and the PDF filter streams derive from it): reading is not supported.
namespace GemBox.IO
{
	internal abstract class WriteOnlyTransformStream : NonSeekableTransformStream
	{
		protected WriteOnlyTransformStream(Stream baseStream, bool leaveOpen) : base(baseStream, leaveOpen) { }

		public sealed override bool CanRead => false;

		public sealed override bool CanWrite => true;

		public abstract override void Write(byte[] buffer, int offset, int count);

		public sealed override int Read(byte[] buffer, int offset, int count)
		{
			throw TransformStream.CreateNotSupportedException();
		}

		public sealed override int ReadByte()
		{
			throw TransformStream.CreateNotSupportedException();
		}
	}
}
