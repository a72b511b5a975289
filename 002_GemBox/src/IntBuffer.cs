/// <summary>
/// Fixed-length int array whose length is recorded at construction. Reset zeroes it, Clone makes an
/// independent copy of the same length, and values are read or set by index.
/// </summary>
internal sealed class IntBuffer {
    private readonly int length;
    private readonly int[] values;
    public IntBuffer(int length) {
        this.length = length;
        values = new int[length];
    }
    public void Reset() {
        for (var index = 0; index < length; index++) values[index] = 0;
    }
    public void SetPacked(int index, int high, int low) => values[index] = (high << high) + low;
    public int GetValue(int index) => values[index];
    public void SetValue(int index, int value) => values[index] = value;
    public int GetLength() => length;
    /// <summary>
    /// Copies this buffer's length from source, so source must hold at least that many values.
    /// </summary>
    public void CopyFrom(IntBuffer source) => System.Array.Copy(source.values, 0, values, 0, length);
    public IntBuffer Clone() {
        var copy = new IntBuffer(length);
        System.Array.Copy(values, 0, copy.values, 0, length);
        return copy;
    }
}
