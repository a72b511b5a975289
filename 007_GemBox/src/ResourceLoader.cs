/*
 * Turns a reference string into a Uri, using an optional base, and opens it as a MemoryStream
 * through ResourceCache. OpenStream returns null when a file URI points to a missing file or when
 * ResourceCache reports it cannot open the URI.
 */
using System;
using System.IO;

internal sealed class ResourceLoader : ResourceLoaderBase2
{
	private readonly Uri _baseUri;

	public ResourceLoader(Uri baseUri)
	{
		this._baseUri = baseUri;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Uri BaseUri() => this._baseUri;

	public MemoryStream OpenStream(string reference, LoadOptions loadOptions)
	{
		Uri uri = this.ResolveUri(reference);

		if (uri == null)
		{
			return null;
		}
		else if (uri.IsFile)
		{
			if (!File.Exists(uri.LocalPath))
			{
				return null;
			}
		}
		else if (!ResourceCache.CanOpenUri(uri))
		{
			return null;
		}

		return ResourceCache.OpenUri(uri);
	}

	public Uri ResolveUri(string reference)
	{
		// A reference starting with two backslashes gets a scheme and a pooled separator put in
		// front. The scheme comes from the base URI, or from a pooled default when there is no
		// base.
		if (reference.StartsWith(@"\\", StringComparison.Ordinal))
		{
			string scheme;
			Uri baseUrl = this.BaseUri();
			if (baseUrl != null)
			{
				scheme = baseUrl.Scheme;
			}
			else
			{
				scheme = StringPool.GetString(-1530269276);
			}

			reference = scheme + StringPool.GetString(-1530269235) + reference;
		}

		Uri uri;
		// On Unix, a reference containing '/' is first tried relative to the base, before the
		// absolute test below gets a chance to accept it as it stands.
		if (Environment.OSVersion.Platform == PlatformID.Unix && CharUtilities.ContainsChar(reference, '/') && this.BaseUri() != null && Uri.TryCreate(this.BaseUri(), reference, out uri))
		{
			return uri;
		}

		// If reference is an absolute URI, return it.
		if (Uri.TryCreate(reference, UriKind.Absolute, out uri))
		{
			return uri;
		}

		// If baseUri is set, try to convert reference to an absolute URI using it.
		if (this.BaseUri() != null && Uri.TryCreate(this.BaseUri(), reference, out uri))
		{
			return uri;
		}

		// Last, try converting reference to a file URI.
		return new Uri(Path.GetFullPath(reference));
	}
}
