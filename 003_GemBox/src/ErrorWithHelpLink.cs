/*
 * Base for parse exceptions that carry a Value2 descriptor. Their help link and entry list come
 * from the ValueDescriptor2 that each subclass supplies through GetInfo.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal abstract class ErrorWithHelpLink : ParseException4
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Value2 descriptor;
	private protected abstract ValueDescriptor2 GetInfo();
	private protected ErrorWithHelpLink(string message, Value2 descriptor)
		: base(message, null)
	{
		this.descriptor = descriptor;
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public Value2 Descriptor => descriptor;
	/// <summary>
	/// The value is computed from GetInfo on every read, and assigning it always throws
	/// NotSupportedException.
	/// </summary>
	public sealed override string HelpLink
	{
		get
		{
			return GetInfo().GetDescription();
		}
		set
		{
			throw new System.NotSupportedException();
		}
	}
	public System.Collections.Generic.IEnumerable<PdfObjectType> GetEntries()
	{
		// ToList materializes the entries, so the caller gets a finished list rather than a lazy
		// sequence.
		return EnumNames.cxdw(GetInfo().GetKey()).ToList();
	}
}
