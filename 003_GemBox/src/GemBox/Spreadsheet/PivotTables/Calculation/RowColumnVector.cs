/*
 * Pairs a row vector with a column vector as a value-like key, comparing and hashing both parts so
 * equal pairs match in hash-based lookups.
 */
namespace GemBox.Spreadsheet.PivotTables.Calculation
{
    internal class RowColumnVector
    {
        public RowColumnVector(Vector rowVector, Vector columnVector)
        {
            this.RowVector = rowVector;
            this.ColumnVector = columnVector;
        }

        public Vector RowVector { get; }

        public Vector ColumnVector { get; }

        public Vector Merge()
        {
            return this.RowVector.Merge(this.ColumnVector);
        }

        protected bool Equals(RowColumnVector other)
        {
            return Equals(this.RowVector, other.RowVector) && Equals(this.ColumnVector, other.ColumnVector);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact same runtime type means a derived instance never equals a base
            // one, keeping Equals symmetric.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((RowColumnVector)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Scaling the row hash by 397 before the XOR keeps swapped pairs from usually
                // colliding; null parts hash as 0, and unchecked lets the product wrap.
                return ((this.RowVector != null ? this.RowVector.GetHashCode() : 0) * 397) ^ (this.ColumnVector != null ? this.ColumnVector.GetHashCode() : 0);
            }
        }
    }
}
