/*
 * A base for element types that hold an array of short values and an interleaving factor. Create
 * picks GammaRamp when the Kind of the BorderSide is 1 and RampSampler otherwise. FormatMatrix
 * prints the first ValueCount values, ten to a line.
 */
using System.Text;

internal abstract class ShortMatrix : ElementBase
{
    protected internal int interleavingFactor;
    protected internal short[] values;

    /// <summary>
    /// Passes null and reedSolomonKey to the base and also uses reedSolomonKey as the array length,
    /// with n as the interleaving factor.
    /// </summary>
    protected internal ShortMatrix(int reedSolomonKey, int n)
        : base(null, reedSolomonKey)
    {
        this.values = new short[reedSolomonKey];
        this.interleavingFactor = n;
    }

    /// <summary>
    /// Here n sizes the array and lines is the interleaving factor.
    /// </summary>
    protected internal ShortMatrix(BorderSide reedSolomonKey, int n, int lines)
        : base(reedSolomonKey, n)
    {
        this.interleavingFactor = lines;
        this.values = new short[n];
    }
    public override string ToString()
    {
        StringBuilder outStringBuf = new StringBuilder();
        outStringBuf.Append("[");
        outStringBuf.Append("  InterleavingFactor: " + interleavingFactor.ToString());
        outStringBuf.Append(" mCoefficients: " + interleavingFactor.ToString());
        outStringBuf.Append("]");

        return outStringBuf.ToString();
    }
    public virtual string FormatMatrix()
    {
        StringBuilder outStringBuf = new StringBuilder("Code Block File: " + LineBreak);
        outStringBuf.Append("  InterleavingFactor: " + interleavingFactor.ToString() + LineBreak);
        int i = 0;
        for (; i < ValueCount / 10; i++)
        {
            outStringBuf.Append("Header/Node " + (10 * i) + ":\t");
            for (int j = 0; j < 10; j++)
            {
                outStringBuf.Append(values[10 * i + j]).Append(' ');
            }
            outStringBuf.Append(LineBreak);
        }
        // The last line holds ValueCount % 10 values, e.g. 23 values give lines at 0 and 10 plus a
        // line at 20 with 3. When ValueCount is a multiple of 10, this header is printed with no
        // values.
        outStringBuf.Append("Header/Node " + (10 * i) + ":\t");
        for (int j = 0; j < ValueCount % 10; j++)
        {
            outStringBuf.Append(values[10 * i + j].ToString() + " ");
        }
        outStringBuf.Append(LineBreak + LineBreak);
        return outStringBuf.ToString();
    }
    public static ShortMatrix Create(BorderSide reedSolomonKey, int n, int lines)
    {
        if (reedSolomonKey.Kind == 1)
        {
            return new GammaRamp(reedSolomonKey, n, lines);
        }
        else
        {
            return new RampSampler(reedSolomonKey, n, lines);
        }
    }

    public short GetValue(int index)
    {
        return this.values[index];
    }
}
