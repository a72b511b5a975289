/// <summary>
/// Holds a MarkupWriter and two format sources. TryRegisterName records a name under the start type
/// and also under the end and base types when those are given. A null name returns false without
/// touching the store, and any other name always registers under the start type.
/// </summary>
internal struct ReferenceScanner<T0> where T0 : SelfBound<T0>
{
	private MarkupWriter nameStorage;

	private IFormatSource<T0> items;

	private IFormatSource<T0> customMarkups;

	public ReferenceScanner(MarkupWriter nameStorage, IFormatSource<T0> items, IFormatSource<T0> customMarkups)
	{
		this.nameStorage = nameStorage;
		this.items = items;
		this.customMarkups = customMarkups;
	}

	private bool TryRegisterName(string name, string rangeStartType, string rangeEndType, string baseNameStorageType)
	{
		if (name == null)
		{
			return false;
		}
		nameStorage.RegisterName(rangeStartType, name);
		// A null rangeEndType or baseNameStorageType just skips that registration.
		if (rangeEndType != null)
		{
			nameStorage.RegisterName(rangeEndType, name);
		}
		if (baseNameStorageType != null)
		{
			nameStorage.RegisterName(baseNameStorageType, name);
		}
		return true;
	}
}
