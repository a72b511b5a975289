/*
 * Moves Operand values between a DefaultValueSource, cache items and a host's palette object, and
 * compares and hashes them through Operand's own Equals and GetHashCode.
 */
using System;

internal sealed class AclHandler : ComparerBase
{
	public PdfKeyDescriptor GetKind()
	{
		return DefaultValueSource.cgwv;
	}

	public void ApplyTo(CacheItem item, DefaultValueSource source)
	{
		Operand operand = source.cgza();
		ColorFactory.brih(item, operand, true);
		// Items that are also a cyk receive the same operand through amyy as well.
		cyk cyk = (object)item as cyk;
		if (cyk != null)
		{
			cyk.amyy(operand);
		}
	}

	public Operand GetAcl(ServiceHost host)
	{
		return host.GetPalettes().qjd();
	}

	public void SetAcl(ServiceHost host, Operand value)
	{
		host.GetPalettes().qje(value);
	}

	public bool AreEqual(Operand first, Operand second)
	{
		return first.Equals((object)second);
	}

	public int GetHash(Operand value)
	{
		return value.GetHashCode();
	}
}
