/*
 * Thin writer over a ByteBuffer. Each Write forwards to the buffer's 8-, 16-, 32- or 64-bit method
 * according to the argument's size, and the buffer's two stored values are exposed as uint.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Spreadsheet
{
	internal readonly struct ValueWriter
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ByteBuffer buffer;

		internal ValueWriter(ByteBuffer buffer) {
			this.buffer = buffer;
		}

		/// <summary>
		/// The buffer holds an int, and the cast keeps its bits, so -1 reads back as 4294967295 in
		/// an unchecked context.
		/// </summary>
		public uint GetFirstValue() {
			return (uint)buffer.GetFirstValue();
		}

		public void SetFirstValue(uint value) {
			buffer.SetFirstValue(FontTableTags.ToInt(value));
		}

		public uint GetSecondValue() {
			return (uint)buffer.GetSecondValue();
		}

		public void SetSecondValue(uint value) {
			buffer.SetSecondValue(FontTableTags.ToInt(value));
		}

		public void Write(byte value) {
			buffer.WriteByte(value);
		}

		/// <summary>
		/// The cast keeps the bit pattern, so -1 is written as 255.
		/// </summary>
		public void Write(sbyte value) {
			buffer.WriteByte((byte)value);
		}

		public void Write(ushort value) {
			buffer.WriteInt16(value);
		}

		public void Write(short value) {
			buffer.WriteInt16(value);
		}

		public void Write(int value) {
			buffer.WriteInt32(value);
		}

		/// <summary>
		/// The value reaches the 32-bit method as an int with the same bits; for example,
		/// 0xFFFFFFFF is passed as -1.
		/// </summary>
		public void Write(uint value) {
			buffer.WriteUInt32((int)value);
		}

		/// <summary>
		/// Each Write2 and Write3 overload writes exactly like the Write overload that takes the
		/// same argument type.
		/// </summary>
		public void Write2(int value) {
			buffer.WriteUInt32(value);
		}

		public void Write3(int value) {
			buffer.WriteUInt32(value);
		}

		public void Write2(short value) {
			buffer.WriteInt16(value);
		}

		public void Write2(ushort value) {
			buffer.WriteInt16(value);
		}

		public void Write3(short value) {
			buffer.WriteInt16(value);
		}

		public void Write(long value) {
			buffer.WriteInt64(value);
		}

		public void Write3(ushort value) {
			buffer.WriteInt16(value);
		}

		public void Write2(uint value) {
			buffer.WriteUInt32((int)value);
		}

		public void Write3(uint value) {
			buffer.WriteUInt32((int)value);
		}

		public void WriteBytes(byte[] data, int offset, int count) {
			buffer.WriteBytes(data, offset, count);
		}

		public int WriteStream(Stream stream, int count) {
			return buffer.WriteBytes(stream, count);
		}

		public override string ToString() {
			return string.Format((IFormatProvider?)null, StringTable.GetLabel(-535397543), GetFirstValue(), GetSecondValue());
		}
	}
}
