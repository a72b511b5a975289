/*
 * RationalBase over long values whose kind is DataKind.SignedLong8. Clone builds a copy through
 * the private constructor and leaves the copying to the base class.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class SignedLong8ArrayValue : RationalBase<long>
    {
        public SignedLong8ArrayValue(ValueSource2 reader) : base(reader) {
        }

        private SignedLong8ArrayValue(SignedLong8ArrayValue other) : base(other) {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override DataKind GetKind() {
            return DataKind.SignedLong8;
        }

        public override IRecordNode Clone() {
            return new SignedLong8ArrayValue(this);
        }
    }
}
