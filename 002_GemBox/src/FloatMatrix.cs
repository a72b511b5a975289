using System;

/// <summary>
/// An array of 32-bit floating point numbers.
/// </summary>
internal sealed class FloatMatrix : PixelFormat4
{
    private float[] values;

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatMatrix" /> class.
    /// </summary>
    public FloatMatrix()
    {
    }

    /// <summary>
    /// Storage is pitch * channels floats, with one row of pitch values per channel; offset equals
    /// pitch, so rows are packed.
    /// </summary>
    public FloatMatrix(int width, int height, int pitch, int channels)
    {
        this.width              = width;
        this.height              = height;
        this.pitch          = pitch;
        this.channels             = channels;
        precision          = 0;
        offset           = pitch;
        // The product is in int, so very large sizes overflow before the array is allocated.
        values = new float[pitch * channels];
    }

    public FloatMatrix(FloatMatrix other)
    {
        width = other.width;
        height = other.height;
        pitch = other.pitch;
        channels = other.channels;
        precision = 0;
        offset = pitch;
        values = new float[pitch * channels];
        var sourceIndex = 0;
        var targetIndex = 0;
        // The copy moves pitch values per channel and advances by each matrix's own offset, so a
        // source with a larger offset still copies row by row.
        for (var i = 0; i < channels; i++)
        {
            Array.Copy(other.values, sourceIndex, values, targetIndex, pitch);
            sourceIndex += other.offset;
            targetIndex += offset;
        }
    }

    /// <summary>Gets the size, in bytes, of an item of the array data.</summary>
    /// <returns>The size, in bytes, of an item of the array data.</returns>
    public override int GetFormatCode() => 4;

    /// <summary>Gets the array data.</summary>
    /// <returns>The array data.</returns>
    public override object GetValue() => values;

    /// <summary>Sets the array data.</summary>
    /// <param name="value">The array data.</param>
    public override void SetValue(object value) => values = (float[])value;

    public float[] GetValues() => values;
    public void SetValues(float[] value) => values = value;

    public override string ToString()
    {
        var text = base.ToString();

        if (values != null)
        {
            text += $": length = {values.Length}";
        }

        return text;
    }
}
