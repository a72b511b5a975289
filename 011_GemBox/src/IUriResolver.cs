/*
 * Reports a Uri, and opens a MemoryStream for a path together with a base path.
 */
using System;
using System.IO;

internal interface IUriResolver
{
	Uri GetUri();

    MemoryStream OpenStream(string path, string basePath);
}
