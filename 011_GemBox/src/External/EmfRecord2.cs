/*
 * Represents an EMF record that adds no fields to the base EmfRecord and layers record-style text
 * output, equality and cloning on top of it. Instances come from the static Create factory or from
 * Clone through the copy constructor. Every equality path, whether ==, Equals(object) or
 * Equals(EmfRecord), funnels into Equals(EmfRecord2), which defers to the base comparison.
 */
using External;
using External.Emf.Enums;
using System.Text;
using System.IO;

namespace External {
    internal sealed class EmfRecord2 : EmfRecord {
        private EmfRecord2(EmfRecordType recordType,
            uint size) :
            base(recordType, size) {
        }
        protected EmfRecord2(EmfRecord2 other) :
            base(other) {
        }
        protected override System.Type GetRuntimeType() {
            return typeof(EmfRecord2);
        }
        public static EmfRecord2 Create(Stream stream,
            EmfRecordType recordType,
            uint size) {
            return new EmfRecord2(recordType, size);
        }
        public override string ToString() {
            StringBuilder builder =
                new StringBuilder(StringResources.sic(1276408751));
            builder.Append(StringResources.sic(1276402836));
            // AppendMembers returns true when it wrote members, and a space then separates them
            // from the closing brace.
            if (AppendMembers(
                builder)) {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }
        protected override bool AppendMembers(
            StringBuilder builder) {
            return base.AppendMembers(builder);
        }
        public static bool operator !=(EmfRecord2 left,
            EmfRecord2 right) {
            return !(left == right);
        }
        public static bool operator ==(EmfRecord2 left,
            EmfRecord2 right) {
            // The reference check makes two nulls equal, and the null test on left keeps Equals
            // from being called on null.
            return ReferenceEquals(left, right) ||
                !ReferenceEquals(left, null) &&
                left.Equals(right);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        public override bool Equals(object other) {
            // An argument that is not an EmfRecord2 casts to null, so the typed overload receives
            // null and base.Equals decides.
            return Equals(other as EmfRecord2);
        }
        public sealed override bool Equals(EmfRecord other) {
            return Equals((object)other);
        }
        public bool Equals(EmfRecord2 other) {
            return ReferenceEquals(this, other) ||
                base.Equals(other);
        }
        public override EmfRecord Clone() {
            // The copy constructor lets the clone carry the base record's state.
            return new EmfRecord2(this);
        }
    }
}
