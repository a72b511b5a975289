/*
 * Provides a read-only window over part of another stream, plus a serialisable record of name,
 * path, id and flags. SubStream keeps its own absolute position and reports Position relative to
 * the window start. It clamps reads at the window end, moves the inner stream to its position
 * before each read, and copies the inner position back afterwards. Disposing restores the inner
 * stream position captured at construction. FileRecord reads and writes its four fields in one
 * order and clones them together with its base state.
 */
using System;
using System.IO;

namespace GemBox.Document
{
    internal sealed class SubStream : DelegatingStream
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long start;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long length;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long end;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly long originalPosition;

        /// <summary>
        /// a is the absolute start, b the length and c the inner stream. For a = 100 and b = 50,
        /// end is 150, and relative Position 0 maps to inner position 100.
        /// </summary>
        public SubStream(long a, long b, Stream c, bool d)
            : base(c, d)
        {
            start = a;
            length = b;
            end = a + b;
            originalPosition = c.Position;
            position = start;
        }

        public override bool CanWrite { get { return false; } }

        /// <summary>
        /// The setter accepts values past Length, and reads from there return 0 or -1. Setting 10
        /// with start 100 puts the absolute position at 110.
        /// </summary>
        public override long Position
        {
            get { return position - start; }
            set
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(ResourceStrings.GetString(-1865047871));
                }
                if (value < 0L)
                {
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865284992));
                }
                position = start + value;
            }
        }

        public override long Length { get { return length; } }

        /// <summary>
        /// Begin uses the offset as is, Current adds the relative Position, and End adds Length;
        /// the Position setter then applies, so a negative target throws. With Length 50, Seek(-10,
        /// End) gives 40.
        /// </summary>
        public override long Seek(long a, SeekOrigin b)
        {
            switch (b)
            {
                case SeekOrigin.Current:
                    a += Position;
                    break;
                case SeekOrigin.End:
                    a += Length;
                    break;
            }
            return Position = a;
        }

        public override int Read(byte[] a, int b, int c)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ResourceStrings.GetString(-1865047871));
            }
            // The count is clamped to what remains: at absolute 140 with end 150, a request for 20
            // reads at most 10.
            long num = end - position;
            if (num <= 0L)
            {
                return 0;
            }
            if (c > num)
            {
                c = (int)num;
            }
            // Repositioning is needed because other users of the inner stream may move it between
            // calls; it happens only when the positions differ.
            if (base.cdzb().Position != position)
            {
                base.cdzb().Position = position;
            }
            int result = base.cdzb().Read(a, b, c);
            // Taken from the inner stream, so a short read advances the window only by the bytes
            // actually read.
            position = base.cdzb().Position;
            return result;
        }

        public override int ReadByte()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(ResourceStrings.GetString(-1865047871));
            }
            if (position >= end)
            {
                return -1;
            }
            if (base.cdzb().Position != position)
            {
                base.cdzb().Position = position;
            }
            int result = base.cdzb().ReadByte();
            position = base.cdzb().Position;
            return result;
        }

        /// <summary>
        /// SetLength, Write, WriteByte and Flush all throw the exception built by
        /// DelegatingStream.cdzc.
        /// </summary>
        public override void SetLength(long a)
        {
            throw DelegatingStream.cdzc();
        }

        public override void Write(byte[] a, int b, int c)
        {
            throw DelegatingStream.cdzc();
        }
        public override void WriteByte(byte a)
        {
            throw DelegatingStream.cdzc();
        }

        public override void Flush()
        {
            throw DelegatingStream.cdzc();
        }

        /// <summary>
        /// Repeated calls return at once. The inner position is restored only when a is true.
        /// </summary>
        protected override void Dispose(bool a)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (a)
            {
                base.cdzb().Position = originalPosition;
            }
            base.Dispose(a);
        }

        /// <summary>
        /// Absolute position in the inner stream, not relative to start.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private long position;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool disposed;
    }

    internal sealed class FileRecord : ValueBase<FileRecord>, hdz
    {
        public FileRecord() : base(EqualityCheck, AnyValueCheck)
        {
        }

        public string GetName() { return name; }
        public void SetName(string a) { name = a; }
        public string GetPath() { return path; }
        public void SetPath(string a) { path = a; }
        public uint GetId() { return id; }
        public void SetId(uint a) { id = a; }
        public ushort GetFlags() { return flags; }

        public void SetFlags(ushort a) { flags = a; }

        /// <summary>
        /// Name and path are each a UInt32 length followed by a fixed string, then come a UInt32 id
        /// and UInt16 flags. The write method emits the same fields in the same order.
        /// </summary>
        protected override void __n375ff4fbdac1e706d39aab98(BinaryDataReader a)
        {
            var num = a.ReadUInt32();
            SetName(a.ReadFixedString(num, null, 1));
            var ableByte = a.ReadUInt32();
            SetPath(a.ReadFixedString(ableByte, null, 1));
            SetId(a.ReadUInt32());
            SetFlags(a.ReadUInt16());
        }

        protected override void __ne0ce0ae1fc25f1d3954c174b(PaddedStringWriter a)
        {
            a.WritePaddedString(this.GetName(), null, true, false, 1);
            a.WritePaddedString(this.GetPath(), null, true, false, 1);
            a.Write(this.GetId());
            a.Write(this.GetFlags());
        }

        /// <summary>
        /// Copies base state through the two paired base calls as well as the four fields.
        /// </summary>
        public override FileRecord __nd877e7753c94ce28df2d920c()
        {
            var newInstance = new FileRecord();
            newInstance.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());
            newInstance.SetName(GetName());
            newInstance.SetPath(GetPath());
            newInstance.SetId(GetId());
            newInstance.SetFlags(GetFlags());
            newInstance.__n68971b0089bd69343a665066(__nb895ec34fe6101546bbe5978());
            return newInstance;
        }

        private static readonly Validator<ushort>.EqualityValidator EqualityCheck = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 14);
        private static readonly Validator<uint>.AlwaysValid AnyValueCheck = new Validator<uint>.AlwaysValid(ResourceStrings.GetString(-1864922898));
        private string name;

        private string path;
        private uint id;
        private ushort flags;
    }
}
