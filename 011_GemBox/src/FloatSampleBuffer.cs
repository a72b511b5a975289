/// <summary>
/// Stores a float array as a LayoutMetrics value of kind 4. SetValue casts its argument, so any
/// object other than a float array or null throws.
/// </summary>
internal sealed class FloatSampleBuffer : LayoutMetrics
{
	private float[] samples;

	public FloatSampleBuffer()
	{
	}

	public override int GetKind() => 4;

	public override object GetValue() => samples;

	public override void SetValue(object value)
	{
		samples = (float[])value;
	}

	public float[] GetSamples() => samples;

	public void SetSamples(float[] value)
	{
		samples = value;
	}
}
