/*
 * Abstract resource exposing a URI, a name, a DateTime and a stream. By default it cannot seek and
 * rejects SetCanSeek(true); ToSeekable wraps non-seekable sources through CacheBase.bemq.
 */
using System;
using System.IO;

internal abstract class ResourceSource
{
	internal abstract Uri GetUri();

	internal abstract string GetName();

	internal abstract DateTime __n6ea531eabe4618f94b39d4db();

	internal abstract Stream OpenStream();

	protected ResourceSource()
	{
	}

	internal virtual bool CanSeek()
	{
		return false;
	}

	internal virtual void SetCanSeek(bool value)
	{
		if (value)
		{
			throw new NotSupportedException();
		}
	}

	internal ResourceSource ToSeekable()
	{
		if (!CanSeek())
		{
			return CacheBase.bemq(this);
		}
		return this;
	}

	public override string ToString()
	{
		Uri uri = GetUri();
		return uri?.ToString() ?? base.ToString();
	}
}
