/// <summary>
/// Base for block kernels that work on float arrays. The object-typed ForwardTransform and
/// InverseTransform overrides cast their three buffers to float[] and pass every offset, stride and
/// length unchanged to the abstract float[] overloads, which subclasses implement.
/// </summary>
internal abstract class FloatKernel2 : IBlockKernel
{
	[System.Runtime.CompilerServices.SpecialName]
	public override int ComponentCount()
	{
		// Returns a constant 4, whatever arrays are later passed to the transforms.
		return 4;
	}
	public abstract void ForwardTransform(float[] first, int firstOffset, int firstStride, int firstLength, float[] second, int secondOffset, int secondStride, int secondLength, float[] output, int outputOffset, int outputStride);
	public abstract void InverseTransform(float[] first, int firstOffset, int firstStride, int firstLength, float[] second, int secondOffset, int secondStride, int secondLength, float[] output, int outputOffset, int outputStride);
	public override void ForwardTransform(object first, int firstOffset, int firstStride, int firstLength, object second, int secondOffset, int secondStride, int secondLength, object output, int outputOffset, int outputStride)
	{
		// A buffer that is not a float[] makes the cast throw InvalidCastException before any work
		// is done; a null buffer passes the cast and reaches the subclass.
		ForwardTransform((float[])first, firstOffset, firstStride, firstLength, (float[])second, secondOffset, secondStride, secondLength, (float[])output, outputOffset, outputStride);
	}
	public override void InverseTransform(object first, int firstOffset, int firstStride, int firstLength, object second, int secondOffset, int secondStride, int secondLength, object output, int outputOffset, int outputStride)
	{
		// The same casting rules apply here as on the forward path.
		InverseTransform((float[])first, firstOffset, firstStride, firstLength, (float[])second, secondOffset, secondStride, secondLength, (float[])output, outputOffset, outputStride);
	}
}
