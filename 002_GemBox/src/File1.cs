/// <summary>
/// Pixel operation that changes nothing: its factor is 1, ApplyScale returns its input, and
/// applying it to a frame hands this instance to the frame's ApplyTransform.
/// </summary>
internal readonly struct IdentityTransform : IPixelOperation
{
	[System.Runtime.CompilerServices.SpecialName]
	public float __n8c389ebbe519cc30ec2186fe() => 1F;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public float ApplyScale(float value) =>
		value;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
	public void __nfce1f3d0f9c91080d5c2c428<TPixel>(ImageFrame3<TPixel> frame)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		frame.ApplyTransform<IdentityTransform>(in this);
	}
}

internal abstract class ImageFilterBase : PixelOperationBase, ContentOperator
{
	/// <summary>
	/// The only constructor is protected, so instances exist only as subclasses.
	/// </summary>
	protected ImageFilterBase()
	{
	}
}

internal sealed class Encodings : TextEncodingBase
{
	/// <summary>
	/// UTF-8 without a byte order mark, set not to throw on invalid bytes; the private constructor
	/// leaves Instance as the single object.
	/// </summary>
	private Encodings()
		: base(new System.Text.UTF8Encoding(false, false))
	{
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public static readonly Encodings Instance = new Encodings();

	[System.Runtime.CompilerServices.SpecialName]
	private protected override bool EmitsPreamble() => false;

	public override string ToString() => ResourceStrings.ResolveString(1898113694);
}
