/*
 * Passes Write, WriteByte and Flush straight to the wrapped stream; everything else, including
 * leaveOpen handling, comes from BufferedStreamBase.
 */
using System.IO;

internal sealed class WriteForwardingStream : BufferedStreamBase {
		public WriteForwardingStream(Stream stream, bool leaveOpen) : base(stream, leaveOpen) { }

		public override void Write(byte[] buffer, int offset, int count) { GetBaseStream().Write(buffer, offset, count); }
		public override void WriteByte(byte value) { GetBaseStream().WriteByte(value); }
		public override void Flush() { GetBaseStream().Flush(); }
	}
