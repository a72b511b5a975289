/*
 * Declares an optional versioned block that reports a fixed numeric id from GetId, and Create
 * returns a new instance typed as the base BinaryRecord2.
 */
namespace GemBox.Spreadsheet
{
    internal sealed class CvtTable : VersionedBlock
    {
        public CvtTable() {
        }

        internal static BinaryRecord2 Create() {
            return new CvtTable();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override uint GetId() {
            return 1668707360u;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override bool IsOptional() {
            return true;
        }
    }
}
