/// <summary>
/// Holds a shading record's settings (type, bit depths, function kind, color space, component
/// count, background, extend flags, raw data and name) with public getters and mostly protected
/// setters, so subclasses fill it. The static fields expose the numeric codes of the related kind
/// values. The function kind constrains the component count: SetFunction fixes the count when only
/// one length is valid, and SetColorComponents rejects any count outside the current function's
/// ValidLengths. For this reason the function must be set before the component count.
/// </summary>
internal class ShadingDescriptor
{
	public static readonly int FunctionKindSampled = ShadingFunctionKind.Sampled.Code;
	public static readonly int FunctionKindExponential = ShadingFunctionKind.Block128.Code;
	public static readonly int FunctionKindStitching = ShadingFunctionKind.Stitching.Code;
	public static readonly int FunctionKindPostScript = ShadingFunctionKind.PostScript.Code;
	public static readonly int ColorSpaceDeviceGray = ShadingColorSpace.Default.Id;
	public static readonly int ColorSpaceDeviceRgb = ShadingColorSpace.Token1.Id;
	public static readonly int ColorSpaceDeviceCmyk = ShadingColorSpace.Token2.Id;
	public static readonly int ColorSpaceCalRgb = ShadingColorSpace.Token3.Id;
	public static readonly int ColorSpaceLab = ShadingColorSpace.Token4.Id;
	public static readonly int ExtendStart = TokenKind.Start.Code;
	public static readonly int ExtendEnd = TokenKind.End.Code;
	public static readonly int BoxFlagNone = BoxFlags.None.Code;
	public static readonly int BoxFlagLeft = BoxFlags.Left.Code;
	public static readonly int BoxFlagRight = BoxFlags.Right.Code;

	/// <summary>
	/// Each field stays at its default until a subclass calls the matching setter.
	/// </summary>
	private int shadingType;
	private int bitsPerCoordinate;
	private ShadingFunctionKind function;
	private ShadingColorSpace colorSpace;
	private int colorComponents;
	private int bitsPerComponent;
	private TokenKind? background;
	private BoxFlags? extend;
	private byte[] data;
	private string name;

	protected ShadingDescriptor()
	{
	}

	public int GetShadingType()
	{
		return shadingType;
	}

	protected void SetShadingType(int value)
	{
		shadingType = value;
	}

	public int GetBitsPerCoordinate()
	{
		return bitsPerCoordinate;
	}

	protected void SetBitsPerCoordinate(int value)
	{
		bitsPerCoordinate = value;
	}

	public BoxFlags? GetExtend()
	{
		return extend;
	}

	protected void SetExtend(BoxFlags? value)
	{
		extend = value;
	}

	public ShadingFunctionKind GetFunction()
	{
		return function;
	}

	protected void SetFunction(ShadingFunctionKind value)
	{
		function = value;
		// A function kind allowing just one component count fixes the count; that single valid
		// length is the value passed to SetColorComponents.
		if (function.ValidLengths.Length == 1)
			SetColorComponents(function.ValidLengths[0]);
	}

	public ShadingColorSpace GetColorSpace()
	{
		return colorSpace;
	}

	protected void SetColorSpace(ShadingColorSpace value)
	{
		colorSpace = value;
	}

	public virtual int GetColorComponents()
	{
		return colorComponents;
	}

	/// <summary>
	/// The value is stored before it is validated, so a rejected count stays stored. Example: with
	/// valid lengths 1 and 3, a value of 2 is saved and then throws.
	/// </summary>
	protected virtual void SetColorComponents(int value)
	{
		colorComponents = value;
		foreach (int length in GetFunction().ValidLengths)
		{
			if (length == colorComponents)
				return;
		}

		throw new EncryptionException(StringTable.GetLabel(-535710464) + colorComponents.ToString() + StringTable.GetLabel(-535710401) + GetFunction().ToString());
	}

	public int GetBitsPerComponent()
	{
		return bitsPerComponent;
	}

	protected void SetBitsPerComponent(int value)
	{
		bitsPerComponent = value;
	}

	public byte[] GetData()
	{
		return data;
	}

	protected void SetData(byte[] value)
	{
		// The array is cloned on the way in, so later changes to the caller's array do not reach
		// this object. GetData returns the stored array itself.
		data = value == null ? null : (byte[])value.Clone();
	}

	public TokenKind? GetBackground()
	{
		return background;
	}

	protected void SetBackground(TokenKind? value)
	{
		background = value;
	}

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}
}
