/*
 * Stores an int array tagged with a dimension and renders it as text. Format prints a header, then
 * bwdf values in rows of ten, and each row starts with the index of its first value. Create picks
 * the concrete subclass from the record.
 */
using System.Text;

internal abstract class IntArrayBase : BufferBase {
    protected internal int dimension;
    public int[] values;

    protected internal IntArrayBase(int count, int dimension) : base(null, count) {
        values = new int[count];
        this.dimension = dimension;
    }
    protected internal IntArrayBase(IndexedRecord record, int count, int dimension) : base(record, count) {
        this.dimension = dimension;
        values = new int[count];
    }

    public override string ToString() {
        var builder = new StringBuilder(StringTable.bvwc(-1060764089));
        builder.Append(StringTable.bvwc(-1060764127) + dimension.ToString());
        builder.Append(StringTable.bvwc(-1060764107) + bwdf.ToString());
        return builder.Append(']').ToString();
    }

    public virtual string Format() {
        var builder = new StringBuilder(StringTable.bvwc(-1060763731) + BufferBase.bwdd);
        builder.Append(StringTable.bvwc(-1060764051) + dimension.ToString() + BufferBase.bwdd);
        int row = 0;
        // Full rows come first. With a bwdf of 23, rows start at 0 and 10, and the trailing row
        // starting at 20 prints values 20 to 22. When bwdf is a multiple of ten, the trailing row
        // prints only its prefix.
        for (; row < bwdf / 10; row++) {
            AppendRowStart(builder, row);
            for (int column = 0; column < 10; column++)
                AppendValue(builder, row, column);
            builder.Append(BufferBase.bwdd);
        }
        AppendRowStart(builder, row);
        for (int column = 0; column < bwdf % 10; column++)
            AppendValue(builder, row, column);
        builder.Append(BufferBase.bwdd + BufferBase.bwdd);
        return builder.ToString();
    }

    static void AppendRowStart(StringBuilder builder, int row) {
        builder.Append(StringTable.bvwc(-1060764039) + (10 * row).ToString() + StringTable.bvwc(-1060764084));
    }

    void AppendValue(StringBuilder builder, int row, int column) {
        // Reads the array directly, so bwdf must not exceed the length given at construction.
        builder.Append(values[10 * row + column].ToString() + StringTable.bvwc(-1060707010));
    }

    public static IntArrayBase Create(IndexedRecord record, int count, int dimension) {
        // A bqyp of 1 yields a GammaCurveTable; every other value yields brv.
        if (record.bqyp == 1) {
            return new GammaCurveTable(record, count, dimension);
        }
        return new brv(record, count, dimension);
    }

    public int GetValue(int index) => values[index];
}
