/// <summary>
/// Exposes a key, an initializer and handle operations: GetHandle and SetHandle go through the
/// host's styles object, handles match only by reference identity, and Initialize calls
/// ColorFactory.briq only when source.cgyk() is null, ignoring InvalidFieldValueException.
/// </summary>
internal sealed class ObjectFactory3 : ComparerBase
{
	public ObjectFactory3()
	{
	}

	public PdfKeyDescriptor GetDefaultKey()
	{
		return DefaultValueSource.cgwm;
	}

	public void Initialize(CacheItem item, DefaultValueSource source)
	{
		if (source.cgyk() == null)
		{
			try
			{
				ColorFactory.briq(item, source.cgyi(), true);
			}
			catch (InvalidFieldValueException)
			{
			}
		}
	}

	public Operand GetHandle(ServiceHost host)
	{
		return host.GetStyles().axif();
	}

	public void SetHandle(ServiceHost host, Operand handle)
	{
		host.GetStyles().axig(handle);
	}

	public bool AreSameHandle(Operand first, Operand second)
	{
		return ReferenceEquals(first, second);
	}

	public int GetHandleHashCode(Operand handle)
	{
		return handle.GetHashCode();
	}
}
