/*
 * Models an EMF record type that adds no fields of its own. Create builds it from a record type
 * and a content length, while text output, hashing, equality and cloning all defer to
 * EmfRecordBase. Every equality overload ends in Equals(EmfRecord3), so an argument of another
 * type reaches the base comparison as null.
 */
using System;
using System.IO;
using System.Text;

namespace GemBox.Presentation.External.Emf.Records
{
    internal sealed class EmfRecord3 : EmfRecordBase
    {
        #region Constructors (2)

        private EmfRecord3(External.Emf.Enums.EmfRecordType type, uint contentLength) : base(type, contentLength)
        {
        }
        /// <summary>
        /// Copy constructor used by Clone; the base handles copying the shared state.
        /// </summary>
        protected EmfRecord3(EmfRecord3 original) : base((EmfRecordBase)original)
        {
        }

        #endregion

        #region Methods (4)

        // Public Methods (2) 

        public static EmfRecord3 Create(Stream stream, External.Emf.Enums.EmfRecordType type, uint contentLength)
        {
            return new EmfRecord3(type, contentLength);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("EmfPlusBrushType");
            sb.Append(" {");
            // A separating space is added only when the base wrote at least one field, so an empty
            // record prints as "EmfPlusBrushType {}".
            if (this.AppendFields(sb))
                sb.Append(' ');
            sb.Append('}');
            return sb.ToString();
        }

        // Protected Methods (2) 

        protected override bool AppendFields(StringBuilder sb)
        {
            return base.AppendFields(sb);
        }
        protected override System.Type GetTypeIdentity()
        {
            return typeof(EmfRecord3);
        }
        #endregion


        #region Operators (2)

        public static bool operator !=(EmfRecord3 left, EmfRecord3 right)
        {
            return !(left == right);
        }

        public static bool operator ==(EmfRecord3 left, EmfRecord3 right)
        {
            // Identical references, including two nulls, are equal; a null left operand with a
            // non-null right yields false without calling Equals.
            return Object.ReferenceEquals(left, right) || !Object.ReferenceEquals(left, null) && left.Equals(right);
        }

        #endregion

        #region Methods (5)

        // Public Methods (5) 

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as EmfRecord3);
        }

        /// <summary>
        /// Routes through Equals(object) so that the as-cast turns records of other types into null
        /// before the base comparison.
        /// </summary>
        public sealed override bool Equals(EmfRecordBase other)
        {
            return this.Equals((object)other);
        }

        public bool Equals(EmfRecord3 other)
        {
            return Object.ReferenceEquals(this, other) || base.Equals((EmfRecordBase)other);
        }

        public override EmfRecordBase Clone()
        {
            return new EmfRecord3(this);
        }

        #endregion
    }
}
