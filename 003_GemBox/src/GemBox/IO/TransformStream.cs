// Base of the GemBox.IO wrapper streams (read-only, write-only, non-seekable, parallel view, Adler-32 calculator), in the shape they use:
// it passes every call through to the wrapped stream (subclasses override what they change), disposes it unless told to leave it open,
// and gives the NotSupportedException the unsupported members throw.
namespace GemBox.IO
{
	internal abstract class TransformStream : Stream
	{
		private readonly bool leaveOpen;

		protected TransformStream(Stream baseStream, bool leaveOpen)
		{
			BaseStream = baseStream ?? throw new ArgumentNullException(nameof(baseStream));
			this.leaveOpen = leaveOpen;
		}

		protected Stream BaseStream { get; }

		public override bool CanRead => BaseStream.CanRead;

		public override bool CanSeek => BaseStream.CanSeek;

		public override bool CanWrite => BaseStream.CanWrite;

		public override long Length => BaseStream.Length;

		public override long Position
		{
			get => BaseStream.Position;
			set => BaseStream.Position = value;
		}

		public override void Flush() => BaseStream.Flush();

		public override int Read(byte[] buffer, int offset, int count) => BaseStream.Read(buffer, offset, count);

		public override void Write(byte[] buffer, int offset, int count) => BaseStream.Write(buffer, offset, count);

		public override long Seek(long offset, SeekOrigin origin) => BaseStream.Seek(offset, origin);

		public override void SetLength(long value) => BaseStream.SetLength(value);

		internal static NotSupportedException CreateNotSupportedException() => new NotSupportedException();

		protected override void Dispose(bool disposing)
		{
			if (disposing && !leaveOpen)
				BaseStream.Dispose();
			base.Dispose(disposing);
		}
	}
}
