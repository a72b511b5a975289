internal readonly partial struct Matrix2<T> where T : struct, System.IEquatable<T> {
    /// <summary>
    /// Square matrix: size is used for both the columns and the rows.
    /// </summary>
    public Matrix2(int size) : this(size, size) {
    }
    /// <summary>
    /// Cells are stored row by row in one flat array of columns × rows. Layout and Count2 are
    /// derived from the same two sizes.
    /// </summary>
    public Matrix2(int columns, int rows) {
        Guard2.RequireLessThanOrEqual(columns, 0, ResourceStrings.ResolveString(1898439206));
        Guard2.RequireLessThanOrEqual(rows, 0, ResourceStrings.ResolveString(1898439252));
        Rows = rows;
        Columns = columns;
        Layout = new ColorSpace3(columns, rows);
        Count2 = columns * rows;
        Cells = new T[Columns * Rows];
    }
    /// <summary>
    /// The first array dimension is taken as rows and the second as columns, so a T[2,3] becomes 2
    /// rows by 3 columns.
    /// </summary>
    public Matrix2(T[,] values) {
        Guard2.RequireNotNull<T[,]>(values, ResourceStrings.ResolveString(1898439247));
        int length = values.GetLength(0);
        int length2 = values.GetLength(1);
        Guard2.RequireLessThanOrEqual(length, 0, ResourceStrings.ResolveString(1898439234));
        Guard2.RequireLessThanOrEqual(length2, 0, ResourceStrings.ResolveString(1898439285));
        Rows = length;
        Columns = length2;
        Layout = new ColorSpace3(length2, length);
        Count2 = Columns * Rows;
        Cells = new T[Columns * Rows];
        for (int i = 0; i < Rows; i++) {
            for (int j = 0; j < Columns; j++) {
                this[i, j] = values[i, j];
            }
        }
    }
    /// <summary>
    /// The span wraps the cell array. Copies of the struct share that array reference, so writes
    /// through the span show in this matrix and in every copy.
    /// </summary>
    public System.Span<T> AsSpan() {
        return new System.Span<T>(Cells);
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T this[int row, int column] {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get {
            // Row-major index: in a 3-column matrix, row 1, column 2 is cell 1*3+2 = 5. It returns
            // a reference, so callers can assign through it even though the struct is readonly.
            return ref Cells[row * Columns + column];
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator Matrix2<T>(T[,] values) {
        return new Matrix2<T>(values);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static implicit operator T[,](in Matrix2<T> matrix) {
        // Builds a new array, so later changes to either side do not affect the other.
        T[,] array = new T[matrix.Rows, matrix.Columns];
        for (int i = 0; i < matrix.Rows; i++) {
            for (int j = 0; j < matrix.Columns; j++) {
                array[i, j] = matrix[i, j];
            }
        }
        return array;
    }
    public static bool operator ==(Matrix2<T> left, Matrix2<T> right) {
        return left.Equals(right);
    }
    public static bool operator !=(Matrix2<T> left, Matrix2<T> right) {
        return !(left == right);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Matrix2<T> Transpose() {
        // The arguments are (columns, rows), so passing Rows and then Columns gives the swapped
        // shape: a 2×3 matrix yields a 3×2 one.
        Matrix2<T> result = new Matrix2<T>(Rows, Columns);
        for (int i = 0; i < Rows; i++) {
            for (int j = 0; j < Columns; j++) {
                result[j, i] = this[i, j];
            }
        }
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void Fill2(T value) {
        // Fill and clear act on the shared array, so their effect shows through every copy of the
        // struct.
        AsSpan().Fill(value);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ClearAll() {
        AsSpan().Clear();
    }
    [System.Diagnostics.Conditional("DEBUG")]
    private void ValidateIndex(int row, int column) {
        if (row < 0 || row >= Rows) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898439275), (object)row, $"{row}{ResourceStrings.ResolveString(1898439326)}");
        }
        if (column < 0 || column >= Columns) {
            throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898439355), (object)column, $"{column}{ResourceStrings.ResolveString(1898439326)}");
        }
    }
    public override bool Equals(object obj) {
        if (obj is Matrix2<T> other) {
            return Equals(other);
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Equals(Matrix2<T> other) {
        // Equal only when both dimensions match and every cell matches in order. A 2×3 and a 3×2
        // matrix with the same cells are not equal.
        if (Columns == other.Columns && Rows == other.Rows) {
            return System.MemoryExtensions.SequenceEqual<T>(AsSpan(), (System.ReadOnlySpan<T>)other.AsSpan());
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override int GetHashCode() {
        System.HashCode hashCode = default(System.HashCode);
        // The dimensions go into the hash first, then every cell in storage order, which matches
        // what Equals compares.
        hashCode.Add<int>(Columns);
        hashCode.Add<int>(Rows);
        System.Span<T> span = AsSpan();
        for (int i = 0; i < span.Length; i++) {
            hashCode.Add<T>(span[i]);
        }
        return hashCode.ToHashCode();
    }
}
