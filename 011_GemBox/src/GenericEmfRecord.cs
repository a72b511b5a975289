/*
 * Models an EMF record that carries only the record type and size given to Create. Equality,
 * hashing, cloning and text output defer to the EmfRecord base, and this type adds only reference
 * checks and filtering by type.
 */
using System;
using System.IO;
using System.Text;

internal sealed class GenericEmfRecord : EmfRecord {
        #region Constructor
        
        private GenericEmfRecord(External.Emf.Enums.EmfRecordType recordType, uint size) : base(recordType, size) {
        }
        
        /// <summary>
        /// Copy constructor used by Clone; all copied state comes from the EmfRecord base
        /// constructor.
        /// </summary>
        protected GenericEmfRecord(GenericEmfRecord other) : base((EmfRecord)other) {
        }
        
        #endregion
        
        [System.Runtime.CompilerServices.SpecialName]
        protected override System.Type GetClrType() {
                return typeof(GenericEmfRecord);
        }
        
        public static GenericEmfRecord Create(Stream stream, External.Emf.Enums.EmfRecordType recordType, uint size) {
                return new GenericEmfRecord(recordType, size);
        }
        
        public override void Accept(EmfRecordVisitor visitor) {
                visitor.aawp().__n045664554697aff14e06f863();
        }
        
        public override string ToString() {
                StringBuilder builder = new StringBuilder(StringResources.sic(1276408810));
                builder.Append(StringResources.sic(1276402836));
            // The space goes in only when AppendProperties reports that it wrote something, so a
            // record with no properties ends with just the closing brace.
            if (this.AppendProperties(builder)) {
                    builder.Append(' ');
                }
                builder.Append('}');
                return builder.ToString();
        }
        
        protected override bool AppendProperties(StringBuilder builder) {
                return base.AppendProperties(builder);
        }
        
        public static bool operator !=(GenericEmfRecord left, GenericEmfRecord right) {
                return !(left == right);
        }
        
        public static bool operator ==(GenericEmfRecord left, GenericEmfRecord right) {
                // Two nulls are equal through ReferenceEquals; a null left operand with a non-null
                // right gives false without calling Equals.
                return object.ReferenceEquals((object)left, (object)right) || ((object)left) != null && left.Equals(right);
        }
        
        public override int GetHashCode() {
                return base.GetHashCode();
        }
        
        public override bool Equals(object obj) {
                // The cast turns any argument that is not a GenericEmfRecord into null before it
                // reaches Equals(GenericEmfRecord).
                return this.Equals(obj as GenericEmfRecord);
        }
        
        public override sealed bool Equals(EmfRecord other) {
                // Routing through Equals(object) gives base-typed arguments the same type filter.
                return this.Equals((object) other);
        }
        
        public bool Equals(GenericEmfRecord other) {
                // Identical references return true at once; any other case is decided by the base
                // comparison.
                return object.ReferenceEquals((object)this, (object)other) || base.Equals((EmfRecord) other);
        }
        
        public override EmfRecord Clone() {
                return new GenericEmfRecord(this);
        }
}
