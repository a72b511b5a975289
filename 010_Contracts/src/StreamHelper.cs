/*
 * Provides stream wrappers and read loops for binary messaging in which the caller keeps ownership
 * of the underlying stream. The Create factories wrap the stream in NonClosingStream, so disposing
 * the returned reader or writer leaves the original stream open. The nested BinaryWriter and
 * BinaryReader form a matched pair. Strings and byte arrays go out with a 4-byte length prefix
 * that ReadString expects, while numbers go out as raw BitConverter bytes in machine byte order.
 * ReadData fills a buffer across as many Read calls as the stream needs.
 */
using System;
using System.IO;
using Contracts.Serialization;

namespace Contracts
{
    public static class StreamHelper
    {
        /// <summary>
        /// Fully qualified because the nested BinaryReader below would otherwise be chosen; closing
        /// the result reaches only the NonClosingStream wrapper.
        /// </summary>
        public static System.IO.BinaryReader CreateBinaryReader(Stream s)
        {
            return new System.IO.BinaryReader(new NonClosingStream(s));
        }

        public static System.IO.BinaryWriter CreateBinaryWriter(Stream s)
        {
            return new System.IO.BinaryWriter(new NonClosingStream(s));
        }

        /// <summary>
        /// remote_version is passed through to the reader unchanged.
        /// </summary>
        public static SerializingBinaryReader CreateSerializingBinaryReader(MemoryStream ms, string remote_version = null)
        {
            return new SerializingBinaryReader(new NonClosingStream(ms), remote_version);
        }

        public static SerializingBinaryWriter CreateSerializingBinaryWriter(MemoryStream ms)
        {
            return new SerializingBinaryWriter(new NonClosingStream(ms));
        }

        #region Non disposing binary readers/writers
        /// <summary>
        /// Writes straight to the stream with no buffering; Dispose does nothing, so the stream
        /// stays open and its owner must close it.
        /// </summary>
        public class BinaryWriter : IDisposable
        {
            Stream _stream;

            #region Public Methods

            public BinaryWriter(Stream stream)
            {
                _stream = stream;
            }

            public void Dispose()
            {

            }

            #region Convenience Write Methods
            /// <summary>
            /// ASCII bytes plus a length prefix: "abc" goes out as the 4-byte count 3, then three
            /// bytes.
            /// </summary>
            public void Write(string to_write)
            {
                var ascii = System.Text.Encoding.ASCII.GetBytes(to_write);
                Write(ascii);
            }

            /// <summary>
            /// Numbers go out without a prefix (8 bytes for long), matching ReadInt64 on the
            /// reading side.
            /// </summary>
            public void Write(long to_write)
            {
                Write(BitConverter.GetBytes(to_write), false);
            }

            public void Write(int to_write)
            {
                Write(BitConverter.GetBytes(to_write), false);
            }

            /// <summary>
            /// A bool is written as one byte, matching ReadBoolean.
            /// </summary>
            public void Write(bool to_write)
            {
                Write(BitConverter.GetBytes(to_write), false);
            }
            #endregion

            //Sends the length of the bytes through
            public void Write(byte[] bytes, int offset, int length)
            {
                var length_bytes = BitConverter.GetBytes(length);
                _stream.Write(length_bytes, 0, length_bytes.Length);
                _stream.Write(bytes, offset, length);
            }

            public void Write(byte[] bytes)
            {
                Write(bytes, 0, bytes.Length);
            }

            /// <summary>
            /// With send_size false the raw bytes are written alone, which is what the fixed-size
            /// number writers rely on.
            /// </summary>
            internal void Write(byte[] bytes, bool send_size)
            {
                if (send_size)
                {
                    Write(bytes, 0, bytes.Length); //Sends the length as well
                }
                else
                {
                    _stream.Write(bytes, 0, bytes.Length);
                }
            }

            public void Flush()
            {
                _stream.Flush();
            }
            #endregion
        }

        /// <summary>
        /// Reads exactly the byte counts the nested writer produces; Dispose leaves the stream
        /// open.
        /// </summary>
        public class BinaryReader : IDisposable
        {
            Stream _stream;

            #region Public Methods
            public BinaryReader(Stream stream)
            {
                _stream = stream;
            }

            public Stream BaseStream
            {
                get { return _stream; }
            }

            public void Dispose()
            {

            }

            #region Convenience Read Methods
            public bool ReadBoolean()
            {
                return BitConverter.ToBoolean(ReadBytes(1), 0);
            }

            public int ReadInt32()
            {
                return BitConverter.ToInt32(ReadBytes(4), 0);
            }

            public long ReadInt64()
            {
                return BitConverter.ToInt64(ReadBytes(8), 0);
            }

            public string ReadString()
            {
                // Mirrors Write(string): a 4-byte length, then that many ASCII bytes.
                int length = ReadInt32();
                byte[] str = ReadBytes(length);
                return System.Text.Encoding.ASCII.GetString(str);
            }
            #endregion

            /// <summary>
            /// Keeps reading because Stream.Read may return fewer bytes than asked, and throws
            /// EndOfStreamException once a read returns 0 before size is reached. For example, size
            /// 8 with reads of 5 then 3 returns the full buffer.
            /// </summary>
            public byte[] ReadBytes(int size)
            {
                byte[] data = new byte[size];
                int num_read = _stream.Read(data, 0, size);
                while (num_read < size)
                {
                    int read = _stream.Read(data, num_read, size - num_read);
                    if (read == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    num_read += read;
                }
                return data;
            }

            public byte ReadByte()
            {
                return (byte)_stream.ReadByte();
            }

            public short ReadInt16()
            {
                return BitConverter.ToInt16(ReadBytes(2), 0);
            }

            public uint ReadUInt32()
            {
                return BitConverter.ToUInt32(ReadBytes(4), 0);
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Forwards every member to the wrapped stream except Close, which is ignored, so wrappers
        /// that close their stream on dispose leave the shared stream open.
        /// </summary>
        public  class NonClosingStream : Stream
        {
            Stream _s;
            public NonClosingStream(Stream s)
            {
                _s = s;
            }

            public override void Close()
            {
                //Do nothing prevents the underlying stream from being dereferenced and closed prematurely 
            }

            /// <summary>
            /// Dropping the reference means later calls through this wrapper no longer reach the
            /// shared stream.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                _s = null;
            }

            public override void Flush()
            {
                _s.Flush();
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                return _s.Seek(offset, origin);
            }

            public override void SetLength(long value)
            {
                _s.SetLength(value);
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                return _s.Read(buffer, offset, count);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                _s.Write(buffer, offset, count);
            }

            public override bool CanRead
            {
                get { return _s.CanRead; }
            }

            public override bool CanSeek
            {
                get { return _s.CanSeek; }
            }

            public override bool CanWrite
            {
                get { return _s.CanWrite; }
            }

            public override long Length
            {
                get { return _s.Length; }
            }

            public override long Position
            {
                get
                {
                    return _s.Position;
                }
                set
                {
                    _s.Position = value;
                }
            }
        }

        public static bool ReadData(Stream s, byte[] data_to_read, int offset, bool throw_exception)
        {
            return ReadData(s, data_to_read, offset, data_to_read.Length, throw_exception);
        }

        /// <summary>
        /// Loops until size bytes have arrived. A zero-byte read means end of stream and yields
        /// false or an IOException, depending on throw_exception. Reads of 4 then 6 for size 10
        /// give true, while 4 then 0 give false with the 4 bytes already in the buffer.
        /// </summary>
        public static bool ReadData(Stream s, byte[] data_to_read, int offset, int size, bool throw_exception)
        {
            var bytes_read = s.Read(data_to_read, offset, size);
            if (bytes_read == 0)
            {
                if (throw_exception)
                {
                    throw new IOException("No data is available on the stream!");
                }
                return false;
            }
            else
            {
                while (bytes_read < size)
                {
                    var read = s.Read(data_to_read, offset + bytes_read, size - bytes_read);
                    if (read == 0)
                    {
                        if (throw_exception)
                        {
                            throw new IOException("No data is available on the stream!");
                        }
                        else
                        {
                            return false;
                        }
                    }
                    bytes_read += read;
                }
            }
            return true;
        }
    }
}
