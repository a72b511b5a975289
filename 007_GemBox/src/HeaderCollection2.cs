using System;
using System.Collections.Generic;

/// <summary>
/// The resource records of one section of a DNS message (questions, answers, authorities or
/// additionals).
/// </summary>
internal sealed class HeaderCollection2 : List<ResourceRecord>
{
	public HeaderCollection2()
	{
	}

	/// <summary>
	/// Copies the records, so the caller may reuse its list for the next section.
	/// </summary>
	public HeaderCollection2(IEnumerable<ResourceRecord> records) : base(records)
	{
	}

	/// <summary>
	/// Finds the first record of the given type for the given name; DNS names compare without case.
	/// </summary>
	public bool TryFind(string name, DnsRecordType type, out ResourceRecord record)
	{
		foreach (ResourceRecord item in this)
		{
			if (item.Type() == type && string.Equals(item.Name(), name, StringComparison.OrdinalIgnoreCase))
			{
				record = item;
				return true;
			}
		}

		record = null;
		return false;
	}
}
