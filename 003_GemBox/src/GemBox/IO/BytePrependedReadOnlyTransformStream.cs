/*
 * Presents a base stream as if one extra byte came first. The first Read or ReadByte returns
 * prependedByte and sets readFromBase, and every later call goes straight to the base stream.
 */
using System.IO;

namespace GemBox.IO
{
	internal sealed class BytePrependedReadOnlyTransformStream : ReadOnlyTransformStream
	{
		readonly byte prependedByte;

		bool readFromBase;

		public BytePrependedReadOnlyTransformStream(byte prependedByte, Stream baseStream, bool leaveOpen)
			: base(baseStream, leaveOpen)
		{
			this.prependedByte = prependedByte;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (this.readFromBase)
			{
				return this.BaseStream.Read(buffer, offset, count);
			}
			else
			{
				this.readFromBase = true;

				buffer[offset] = this.prependedByte;
				// The first Read puts the byte at offset and asks the base for count - 1 more
				// bytes, so a base stream already at its end still yields 1.
				return 1 + this.BaseStream.Read(buffer, offset + 1, count - 1);
			}
		}

		public override int ReadByte()
		{
			if (this.readFromBase)
			{
				return this.BaseStream.ReadByte();
			}
			else
			{
				this.readFromBase = true;
				return this.prependedByte;
			}
		}
	}
}
