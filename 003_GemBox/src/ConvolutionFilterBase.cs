/// <summary>
/// Abstract filter description whose subclasses report sizes and supply a left and a right kernel;
/// ConvolveLeft and ConvolveRight run the shared Convolve helper with the matching kernel.
/// </summary>
internal abstract class ConvolutionFilterBase : ControlPoint
{
    public abstract int GetDegree();

    public abstract int GetInputLength();

    public abstract int GetOutputLength();

    public abstract int GetSampleCount();

    public abstract bool IsSymmetric();

    public abstract int GetHalfWidth();

    public abstract int GetRowCount();

    public abstract int GetColumnCount();

    public abstract int GetStride();

    public abstract int GetOffset();

    public abstract int GetBlockSize();

    public abstract int GetPadding();

    public abstract void Apply(object at, int inX, int inY, int inWidth, object toB, int toX, int toY, object toA, int toA_X, int toA_Y);

    public abstract void ApplyInPlace(object at, int inX, int inY, int inWidth, object toB, int toX, int toY, object toA, int toA_X, int toA_Y);

    public abstract float[] GetLeftKernel();

    public abstract float[] GetRightKernel();

    public abstract bool IsValidIndex(int inX, int inY, int inHeight);

    protected ConvolutionFilterBase()
    {
    }

    /// <summary>
    /// One row of three labels followed by null; GetNameTable returns this same array, not a copy.
    /// </summary>
    private static readonly string[][] NameTable = new string[][]
    {
        new string[]
        {
            StringTable.GetLabel(-535652396),
            StringTable.GetLabel(-535656981),
            StringTable.GetLabel(-535652413),
            null
        }
    };

    public static string[][] GetNameTable()
    {
        return ConvolutionFilterBase.NameTable;
    }

    public virtual float[] ConvolveLeft(float[] column, float[] row)
    {
        return ConvolutionFilterBase.Convolve(column, this.GetLeftKernel(), row);
    }

    public virtual float[] ConvolveRight(float[] column, float[] row)
    {
        return ConvolutionFilterBase.Convolve(column, this.GetRightKernel(), row);
    }

    /// <summary>
    /// Upsamples array by two and filters it with the reversed kernel: row[i] sums array[j] *
    /// column[column.Length - 1 - (i - 2j)] over each j that keeps that index inside the kernel,
    /// giving 2 * array.Length + column.Length - 2 outputs. A null array acts as {1}, so kernel {1,
    /// 2, 3} comes back reversed as {3, 2, 1}.
    /// </summary>
    private static float[] Convolve(float[] array, float[] column, float[] row)
    {
        if (array == null)
        {
            array = new float[1];
            array[0] = 1f;
        }
        if (row == null)
        {
            // A caller-supplied row must already hold at least that many entries.
            row = new float[array.Length * 2 + column.Length - 2];
        }
        for (int i = 0; i < array.Length * 2 + column.Length - 2; i++)
        {
            float num = 0f;
            // num2 and num3 bound j to the array and to kernel indices 0 through column.Length -
            // 1; num4 is the kernel index for the first j and grows by 2 per step.
            int num2 = (i - column.Length + 2) / 2;
            if (num2 < 0)
            {
                num2 = 0;
            }
            int num3 = i / 2 + 1;
            if (num3 > array.Length)
            {
                num3 = array.Length;
            }
            int num4 = 2 * num2 - i + column.Length - 1;
            while (num2 < num3)
            {
                num += array[num2] * column[num4];
                num2++;
                num4 += 2;
            }
            row[i] = num;
        }
        return row;
    }
}
