using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

[Serializable]
internal sealed class ArchiveException : Exception
{
	public ArchiveException()
		: base(StringTable.bvwc(-1060877506))
	{
	}

	private ArchiveException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
