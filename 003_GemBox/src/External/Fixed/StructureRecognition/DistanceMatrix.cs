using System.Diagnostics;

namespace External.Fixed.StructureRecognition
{
    /// <summary>
    /// Represents a distance matrix.
    /// </summary>
    [DebuggerDisplay("Size = {Size}")]
    [DebuggerTypeProxy(typeof(DebugView))]
    internal sealed class DistanceMatrix {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly double[] values;
        private int size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double minValue = double.NaN;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int minRow = -1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int minColumn = -1;

        /// <summary>
        /// Stores only the strict upper triangle, row-major, so size n needs n(n-1)/2 slots; for n
        /// = 4 that is 6. NaN means no value.
        /// </summary>
        public DistanceMatrix(int size) {
            SetSize(size);
            values = new double[(size - 1) * size / 2];
            for (int i = 0; i < values.Length; i++)
                values[i] = double.NaN;
        }

        public int Size {
            get { return size; }
        }

        private void SetSize(int value) {
            size = value;
        }

        public double this[int index1, int index2] {
            get {
                // The diagonal is implicitly 0 and has no storage.
                if (index1 == index2)
                    return 0;

                Order(ref index1, ref index2);
                return values[GetIndex(index1, index2)];
            }
            set {
                // The matrix is symmetric, so [a, b] and [b, a] share one slot.
                Order(ref index1, ref index2);
                values[GetIndex(index1, index2)] = value;
                // The cached minimum is only updated while it is valid. Raising a non-minimum
                // entry keeps the cache correct, and overwriting the minimum's own cell with NaN
                // or a value that is not smaller resets the cache for a lazy rescan.
                if (!double.IsNaN(minValue)) {
                    if (value < minValue) {
                        minValue = value;
                        minRow = index1;
                        minColumn = index2;
                    } else if (index1 == minRow && index2 == minColumn) {
                        minValue = double.NaN;
                        minRow = -1;
                        minColumn = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the minimum value in the distance matrix.
        /// </summary>
        public double MinValue {
            get {
                if (double.IsNaN(minValue))
                    FindMinimum();

                return minValue;
            }
        }

        /// <summary>
        /// Gets the row of a first index of a minimum value in the distance matrix.
        /// </summary>
        public int MinRow {
            get {
                if (minRow < 0)
                    FindMinimum();

                return minRow;
            }
        }

        /// <summary>
        /// Gets the column of a second index of a minimum value in the distance matrix.
        /// </summary>
        public int MinColumn {
            get {
                if (minColumn < 0)
                    FindMinimum();

                return minColumn;
            }
        }

        /// <summary>
        /// Each row r holds Size - 1 - r entries. Counting back from the end skips the later rows.
        /// With Size 4, (1, 2) maps to 6 - 3 + 2 - 2 = 3.
        /// </summary>
        private int GetIndex(int row, int column) {
            int remaining = Size - 1 - row;
            return values.Length - remaining * (remaining + 1) / 2 + column - (row + 1);
        }

        /// <summary>
        /// Linear scan that walks row and column alongside the flat index; if every entry is NaN,
        /// the minimum stays NaN and the row and column keep their old values.
        /// </summary>
        private void FindMinimum() {
            minValue = double.NaN;
            int index = 0;
            int row = 0;
            int column = 1;
            for (; index < values.Length; index++) {
                double value = values[index];
                if (!double.IsNaN(value) && (double.IsNaN(minValue) || value < minValue)) {
                    minValue = value;
                    minRow = row;
                    minColumn = column;
                }

                column++;
                if (column >= Size) {
                    row++;
                    column = row + 1;
                }
            }
        }

        private static void Order(ref int index1, ref int index2) {
            if (index1 > index2) {
                int temp = index1;
                index1 = index2;
                index2 = temp;
            }
        }

        private sealed class DebugView {
            private readonly DistanceMatrix matrix;
            public DebugView(DistanceMatrix matrix) {
                this.matrix = matrix;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public double[,] Values {
                get {
                    double[,] values = new double[matrix.Size, matrix.Size];
                    for (int row = 0; row < matrix.Size; row++)
                        for (int column = row; column < matrix.Size; column++) {
                            values[row, column] = (values[column, row] = matrix[row, column]);
                        }

                    return values;
                }
            }
        }
    }
}
