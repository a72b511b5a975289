/*
 * Wraps a metafile payload as a segment with a data type and an EMF body that can be read from and
 * written to a stream. Read takes a 32-bit type and a 32-bit length, then reads that many bytes
 * and parses them as an EMF file from an in-memory stream. Save writes the type, the body header's
 * size and then the body. Accept replays every EMF record through a record visitor between a push
 * and a pop on the visitor's state stack. Equality, hashing, Duplicate and Deconstruct all work
 * over the same two fields.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;


using GemBox.Document;

internal sealed class Segment2 : IStreamSerializable, IEquatable<Segment2>
    {
        #region Fields.

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly MetafileDataType dataType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EmfFile metafile;

        #endregion

        #region Constructors.
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Segment2"/> class.
        /// </summary>
        public Segment2(MetafileDataType metafileDataType, EmfFile emfFile)
        {
            dataType = metafileDataType;
            metafile = emfFile;
        }

        /// <summary>
        /// Duplicate uses this constructor to copy both fields into a new instance.
        /// </summary>
        protected Segment2(Segment2 original)
        {
            dataType = original.dataType;
            metafile = original.metafile;
        }

        #endregion

        /// <summary>
        /// Always returns typeof(Segment2); Equals and GetHashCode include it, so only matching
        /// types compare equal.
        /// </summary>
        protected Type GetEffectiveType()
        {
            return typeof(Segment2);
        }

        public uint GetVersion()
        {
            // This is the body header's size plus 8, the two 32-bit values that Read takes before
            // the body; e.g. a header size of 100 gives 108.
            return GetBody().GetHeader().GetSize() + 8u;
        }

        public MetafileDataType GetHeader()
        {
            return dataType;
        }

        public EmfFile GetBody()
        {
            return metafile;
        }

        public void SetBody(EmfFile value)
        {
            metafile = value;
        }

        #region ReadingWriting

        /// <summary>
        /// Reads data from the specified stream into a new instance of the <see cref="Segment2"/> class.
        /// </summary>
        public static Segment2 Read(System.IO.Stream stream)
        {
            var metafileDataType = (MetafileDataType)StreamExtensions6.ReadUInt32(stream);
            // The body bytes are read into their own memory stream, so EmfFile.ReadFrom sees only
            // this segment's length of data.
            var length = StreamExtensions6.ReadInt32(stream);

            using (var memoryStream = new MemoryStream(StreamExtensions6.ReadBytes(stream, length)))
            {
                var stage = EmfFile.ReadFrom(memoryStream);
                
                return new Segment2(metafileDataType, stage);
            }
        }

        public static Segment2 CreateEmf(EmfFile emfFile)
        {
            return new Segment2(MetafileDataType.MetafileDataTypeEmf, emfFile);
        }

        public void Accept(NodeVisitor2 visitor)
        {
            // The state pushed here is popped after the record visitor has been disposed, so the
            // visitor's state stack ends at the depth it had on entry.
            visitor.GetStateStack().Push();
            using (var recordVisitor = new EmfRecordVisitor(visitor.GetStateStack(), GetBody(), visitor.Context))
            {
                foreach (EmfRecord record in GetBody().GetRecords())
                {
                    record.Accept(recordVisitor);
                }
            }
            visitor.GetStateStack().Pop();
        }

        /// <summary>
        /// Writes the data of this <see cref="Segment2"/> instance to the specified stream.
        /// </summary>
        public void Save(Stream stream)
        {
            StreamExtensions6.WriteEnum<MetafileDataType>(stream, GetHeader());
            // The length field written here is the body header's size, the same value that
            // GetVersion builds on.
            StreamExtensions6.WriteUInt32(stream, GetBody().GetHeader().GetSize());
            GetBody().Write(stream);
        }

        #endregion

        /// <summary>
        /// Returns a string that represents the current <see cref="Segment2"/>.
        /// </summary>
        public override string ToString()
        {
            var s = new StringBuilder(ResourceStrings.GetString(-1865250604));
            s.Append(ResourceStrings.GetString(-1865244562));
            // PrintMembers always returns true, so a space always comes before the closing brace.
            if (PrintMembers(s))
            {
                s.Append(' ');
            }
            s.Append('}');
            return s.ToString();
        }

        protected bool PrintMembers(StringBuilder s)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, which
            // guards the nested printing of the body.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            s.Append("Length = ");
            s.Append(GetVersion());
            s.Append(", MetafileDataType = ");
            s.Append(GetHeader());
            s.Append(", CompressedMetafile = ");
            s.Append(GetBody());
            return true;
        }

        #region Miscellaneous.

        /// <summary>
        /// Returns a copy of this <see cref="Segment2"/> instance.
        /// </summary>
        public Segment2 Duplicate()
        {
            return new Segment2(this);
        }

        /// <summary>
        /// Gets the value of the private fields.
        /// </summary>
        public void Deconstruct(out MetafileDataType metafileDataType, out EmfFile compressedMetafile)
        {
            metafileDataType = GetHeader();
            compressedMetafile = GetBody();
        }

        public static bool operator !=(Segment2 left, Segment2 right)
        {
            return !(left == right);
        }

        public static bool operator ==(Segment2 left, Segment2 right)
        {
            // The reference test also covers two nulls; a null left with a non-null right gives
            // false.
            return ReferenceEquals(left, right) ||
                (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public override int GetHashCode()
        {
            // Combines the hashes of the effective type, the data type and the body with a fixed
            // multiplier, so instances that are equal under Equals hash alike.
            return (((EqualityComparer<Type>.Default.GetHashCode(GetEffectiveType()) * -1521134295) + EqualityComparer<MetafileDataType>.Default.GetHashCode(dataType)) * -1521134295) + EqualityComparer<EmfFile>.Default.GetHashCode(metafile);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Segment2);
        }

        public bool Equals(Segment2 other)
        {
            // Equal only when both are Segment2, with the same data type and bodies that are equal
            // under the default comparer of EmfFile.
            return ReferenceEquals(this, other) ||
                (!ReferenceEquals(other, null) && GetEffectiveType() == other.GetEffectiveType() && EqualityComparer<MetafileDataType>.Default.Equals(dataType, other.dataType) && EqualityComparer<EmfFile>.Default.Equals(metafile, other.metafile));
        }

        #endregion
    }
