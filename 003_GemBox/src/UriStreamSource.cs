/*
 * Stream source backed by a Uri. Its name comes from UriFactory.bkfd, its timestamp is always
 * DateTime.MinValue converted to UTC, and OpenStream fetches the Uri with WebRequest and returns
 * the response stream.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;

internal sealed class UriStreamSource : StreamSource2
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Uri uri;

	internal UriStreamSource(Uri uri)
	{
		this.uri = uri;
	}

	[SpecialName]
	internal override Uri GetUri()
	{
		return uri;
	}

	[SpecialName]
	internal override string GetName()
	{
		return UriFactory.bkfd(uri);
	}

	[SpecialName]
	internal override DateTime __n07f23511c80ca5a2faca97c6()
	{
		DateTime minValue = System.DateTime.MinValue;
		return minValue.ToUniversalTime();
	}

	internal override Stream OpenStream()
	{
		// Each call sends a new request, and request failures are raised from GetResponse.
		return WebRequest.Create(uri).GetResponse().GetResponseStream();
	}
}
