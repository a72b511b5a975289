/*
 * Opens a URL through an optional internal loader first and otherwise through an external
 * resolver, which also supplies the base URI.
 */
using System;
using System.IO;

sealed class ResourceStreamResolver : IStreamOpener
{
	private readonly IResourceLoader pdfInternalReferenceLoader;
	private IStreamOpener pdfExternalReferenceResolver;

	public ResourceStreamResolver(IResourceLoader pdfInternalReferenceLoader, IStreamOpener pdfExternalReferenceResolver)
	{
		this.pdfInternalReferenceLoader = pdfInternalReferenceLoader;
		this.pdfExternalReferenceResolver = pdfExternalReferenceResolver;
	}

	public Uri GetUri()
	{
		return this.pdfExternalReferenceResolver.GetUri();
	}

	public MemoryStream ReadToStream(string url, ExternalContentKind context)
	{
		// With a loader, the URL is made absolute against GetUri(). A cached result gives null and
		// returned data is wrapped in a MemoryStream; otherwise the resolved URI replaces url
		// before the external resolver is called.
		if (this.pdfInternalReferenceLoader != null)
		{
			IRemoteResource resolveResult = this.pdfInternalReferenceLoader.OpenResource(new UriMaker(this.GetUri()).MakeUri(url), context);
			this.pdfInternalReferenceLoader.ReleaseResource(resolveResult);
			if (resolveResult.IsCached())
			{
				return null;
			}
			else if (resolveResult.GetData() != null)
			{
				return new MemoryStream(resolveResult.GetData());
			}

			url = resolveResult.GetUri().ToString();
		}

		return this.pdfExternalReferenceResolver.ReadToStream(url, context);
	}
}
