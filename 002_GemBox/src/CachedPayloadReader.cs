/*
 * Parses a FieldDescriptor from the held stream and keeps it in cachedValue. GetCachedValue calls
 * ReadValue only when cachedValue.ixw() is false.
 */
using System;
using System.IO;

#nullable disable
internal sealed class CachedPayloadReader : StreamHolderBase
{
	internal CachedPayloadReader(System.IO.Stream stream)
		: base(stream)
	{
	}

	internal FieldDescriptor GetCachedValue()
	{
		if (this.cachedValue.ixw())
		{
			return this.cachedValue.ixx();
		}
		this.cachedValue = this.ReadValue();
		return this.cachedValue.ixx();
	}

	private FieldDescriptor ReadValue()
	{
		try
		{
			// The stream is rewound before each read, so the reader's current position never
			// matters.
			this.GetBaseStream().Position = 0;
			using (var reader = new ByteReader(this.GetBaseStream(), true))
			{
				// The first byte selects the format, and the next three are read and ignored. Only
				// format 1 is parsed; any other format gives null.
				byte format = reader.lah();
				reader.lah();
				reader.lah();
				reader.lah();
				switch (format)
				{
					case 1:
						return new MetadataReader().qam(reader, 0);
				}
				return null;
			}
		}
		catch (System.Exception error)
		{
			// Fatal errors are rethrown, while other errors end the read with a null result.
			if (ExceptionExtensions.IsFatal(error))
			{
				throw;
			}
		}
		return null;
	}

	private CachedValue<FieldDescriptor> cachedValue;
}
#nullable restore
