/// <summary>
/// Generic shortcuts that pass the reading or writing of a T to the accessor held in
/// ObjectAccessor&lt;T&gt;.apog.
/// </summary>
internal static class ObjectAccessors
{
	public static T ReadValue<T>(XmlPeekReader prepr, bool shouldThrow)
	{
		return ObjectAccessor<T>.apog.Read(prepr, shouldThrow);
	}

	public static void WriteValue<T>(XmlWriterHelper prepr, T op)
	{
		ObjectAccessor<T>.apog.__ne548fbde43ae51be5099b6a9(prepr, op);
	}
}
