/*
 * Resolves external resources by URI and name, and releases resources it handed out.
 */
using System;

internal interface IResourceCache
{
    IExternalResource ResolveResource(Uri uri, string name);
    void ReleaseResource(IExternalResource resource);
}
