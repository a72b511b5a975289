/*
 * Bit flags that combine with OR to shape a thumbnail request.
 */
using System;

namespace Contracts.DocManagement
{
	[Flags]
	public enum ThumbnailOptions
	{
		None				= 0,
		BiggerSizeOk		= 1 << 0,
		InMemoryOnly		= 1 << 1,
		IconOnly			= 1 << 2,
		ThumbnailOnly		= 1 << 3,
		InCacheOnly			= 1 << 4
	}

}
