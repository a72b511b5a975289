/*
 * Keeps a readable window of a byte array, from position up to end, that ReadByte and TryReadByte
 * consume one byte at a time and Write extends by appending after end, compacting or enlarging the
 * array when it runs out of room.
 */
using System;
using System.IO;

internal sealed class ByteBuffer3 {
            private byte[] buffer;
            private int end;
            private int position;

            public ByteBuffer3(byte[] data) {
                buffer = data;
                end = data.Length;
            }

            public ByteBuffer3(byte[] data, int offset, int count) {
                buffer = data;
                position = offset;
                end = offset + count;
            }

            /// <summary>
            /// A null data keeps the current array: a negative offset makes count more bytes after
            /// end readable, and any other offset sets the window to offset..offset+count.
            /// </summary>
            public void SetBuffer(byte[] data, int offset, int count) {
                if (data == null) {
                    if (count < 0 || end + count > buffer.Length) {
                        throw new ArgumentException();
                    }
                    if (offset < 0) {
                        position = end;
                        end += count;
                    } else {
                        end = offset + count;
                        position = offset;
                    }
                    return;
                }
                if (offset < 0 || count < 0 || offset + count > data.Length) {
                    throw new ArgumentException();
                }
                buffer = data;
                end = offset + count;
                position = offset;
            }

            public void Write(byte[] data, int offset, int count) {
                lock (this) {
                    if (count < 0 || offset < 0 || (count + offset > data.Length)) {
                        throw new ArgumentException();
                    }
                    // There are three cases: the bytes fit after end; they fit once the unread
                    // bytes move to index 0; or a new array is made, sized to the unread bytes
                    // plus count. For length 8, position 5, end 8 and count 3, the 3 unread bytes
                    // move to 0..2, end becomes 3 and the new bytes land at 3..5.
                    if ((end + count) <= buffer.Length) {
                        Array.Copy(data, offset, buffer, end, count);
                        end += count;
                        return;
                    }
                    if ((end - position + count) <= buffer.Length) {
                        Array.Copy(buffer, position, buffer, 0, end - position);
                    } else {
                        byte[] previous = buffer;
                        buffer = new byte[end - position + count];
                        Array.Copy(previous, position, buffer, 0, end - position);
                    }
                    end -= position;
                    position = 0;
                    Array.Copy(data, offset, buffer, end, count);
                    end += count;
                }
            }

            public int ReadByte() {
                if (position < end) {
                    return ((buffer[position++]) & 0xff);
                }
                throw new EndOfStreamException();
            }

            /// <summary>
            /// Returns -1 at end instead of throwing, a value no masked byte can take.
            /// </summary>
            public int TryReadByte() {
                if (position < end) {
                    return ((buffer[position++]) & 0xff);
                }
                return -1;
            }
        }
