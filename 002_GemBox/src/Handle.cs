/*
 * Wraps an XmlPeekReader, and each Unwrap call builds a new ObjectLabel over that same reader.
 */
using System.Diagnostics;

internal struct Handle
{
#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly XmlPeekReader reader;

#endregion

#region Constructors

	internal Handle(XmlPeekReader reader)
	{
		this.reader = reader;
	}

#endregion

#region Methods

	public ObjectLabel Unwrap()
	{
		return new ObjectLabel(this.reader);
	}

#endregion
}
