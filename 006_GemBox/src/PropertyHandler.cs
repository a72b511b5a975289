/// <summary>
/// Handles a property whose value is an int wrapped in CachedNumber: it reads and writes the int
/// through host.GetStyles(), and compares and hashes by it. SetStyle passes value.cgya(), or its
/// default when null, to ColorFactory.brio.
/// </summary>
internal sealed class PropertyHandler : ComparerBase
{
	public PropertyHandler() { }

	public PdfKeyDescriptor GetStyleSheet()
	{
		return DefaultValueSource.cgwi;
	}

	public void SetStyle(CacheItem target, DefaultValueSource value)
	{
		ColorFactory.brio(target, value.cgya().GetValueOrDefault(), true);
	}

	public Operand GetValueAt(ServiceHost host)
	{
		return CachedNumber.FromInt32(host.GetStyles().axib());
	}

	public void SetValueAt(ServiceHost host, Operand value)
	{
		host.GetStyles().axic(((CachedNumber)(object)value).GetInt32());
	}

	public bool AreEqual(Operand first, Operand second)
	{
		return ((CachedNumber)(object)first).GetInt32() == ((CachedNumber)(object)second).GetInt32();
	}

	public int GetHash(Operand value)
	{
		return ((CachedNumber)(object)value).GetInt32();
	}
}
