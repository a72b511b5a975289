/// <summary>
/// Array node of int elements that reports DataType.SignedLong and clones itself by passing itself
/// to the base copy constructor.
/// </summary>
internal sealed class IntegerType : ArrayBase<int>
{

public IntegerType(ArrayInput input) : base(input)
	{
	}

	private IntegerType(IntegerType source) : base(source)
	{
	}

public override DataType Kind()
	{
		return DataType.SignedLong;
	}

	public override IValueNode Clone()
	{
		return new IntegerType(this);
	}
}
