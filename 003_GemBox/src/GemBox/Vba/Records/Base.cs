/*
 * Provides the shared read and write skeleton for binary records that begin with a 2-byte
 * identifier. BaseIdRecord reads or writes the Id and then hands the rest to ReadInternal or
 * WriteInternal, which subclasses override for their payload. BaseIdSizeRecord inserts a 4-byte
 * Size between the Id and the payload. Each subclass passes its own validators to the constructor,
 * and the Id and Size setters run every assigned value through them, so values read from a stream
 * and values set in CreateEmpty initializers are checked alike.
 */
using GemBox.IO;

using System.Diagnostics;

namespace GemBox.Vba.Records
{
    internal abstract class BaseIdRecord<T> : BaseVbaObject<T> where T : BaseIdRecord<T>, new()
    {
        #region Instance Members

        /// <summary>
        /// Supplied by the subclass constructor. CreateOptional also uses it to decide whether the
        /// next record in the stream is of this type.
        /// </summary>
        private readonly Validator<ushort> idValidator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort id;

        #endregion

        #region Instance Properties

        public virtual ushort Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value.Validate(this.idValidator);
            }
        }

        #endregion

        #region Constructors

        protected BaseIdRecord(Validator<ushort> idValidator)
        {
            this.idValidator = idValidator;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Read reads the id itself, so this check looks at the id through PeekUInt16 instead of
        /// reading it. On a mismatch it returns null, which lets callers treat the record as
        /// absent. The parameterless new T() is what supplies the subclass's id validator here.
        /// </summary>
        public static T CreateOptional(ExtendedBinaryReader reader)
        {

            var record = new T();
            bool wasRead = record.idValidator.Check(reader.PeekUInt16());
            if (!wasRead)
            {
                return null;
            }

            record.Read(reader);
            return record;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// The id precedes the payload, so ReadInternal runs only after the validated Id setter has
        /// accepted it.
        /// </summary>
        public override void Read(ExtendedBinaryReader reader)
        {
            this.Id = reader.ReadUInt16();
            this.ReadInternal(reader);
        }

        public override void Write(ExtendedBinaryWriter writer)
        {
            writer.Write(this.Id);
            this.WriteInternal(writer);
        }

        protected virtual void ReadInternal(ExtendedBinaryReader reader)
        {
        }

        protected virtual void WriteInternal(ExtendedBinaryWriter writer)
        {
        }

        #endregion
    }

    internal abstract class BaseIdSizeRecord<T> : BaseIdRecord<T> where T : BaseIdSizeRecord<T>, new()
    {
        #region Instance Members

        private readonly Validator<uint> sizeValidator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint size;

        #endregion

        #region Instance Properties

        public virtual uint Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value.Validate(this.sizeValidator);
            }
        }

        #endregion

        #region Constructors

        protected BaseIdSizeRecord(Validator<ushort> idValidator,
                                   Validator<uint> sizeValidator) : base(idValidator)
        {
            this.sizeValidator = sizeValidator;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// This replaces the base Read instead of calling it, because Size sits between Id and
        /// payload: Id (2 bytes), then Size (4 bytes), then the subclass payload. Size is validated
        /// but is not used to limit how much ReadInternal reads.
        /// </summary>
        public override void Read(ExtendedBinaryReader reader)
        {
            this.Id = reader.ReadUInt16();
            this.Size = reader.ReadUInt32();
            this.ReadInternal(reader);
        }

        /// <summary>
        /// Size is written as stored, not computed from the payload, so instances built in code
        /// must set it, as the CreateEmpty methods of the size-carrying records do.
        /// </summary>
        public override void Write(ExtendedBinaryWriter writer)
        {
            writer.Write(this.Id);
            writer.Write(this.Size);
            this.WriteInternal(writer);
        }

        #endregion
    }
}
