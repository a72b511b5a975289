/*
 * Opens a named stream from an assembly located through the resolver. With isRes set, the stream
 * comes from the provider's resource manager for the current UI culture. Otherwise an object is
 * taken from the invariant resource set and used only if it is a Stream. Missing manifest or
 * satellite resources are swallowed, and every null result becomes an IOException naming the path.
 */
using System;
using System.IO;

#nullable enable

internal sealed class EmbeddedResourceStream : PdfStreamable
{
	private readonly string path;
	private readonly bool isRes;

	internal EmbeddedResourceStream(AssemblyResolver resolver, AssemblyIdentity identity, string path, bool isRes)
		: base(resolver, identity)
	{
		this.path = path;
		this.isRes = isRes;
	}

	protected override string? Path => path;

	internal override string? GetExtension() => System.IO.Path.GetExtension(path);

	internal override Stream? OpenStream()
	{
		var stream = default(Stream);

		// If the resolver returns no context, stream stays null and the method throws.
		if (resolver.GetContext(identity, null) is { } provider)
		{
			try
			{
				if (isRes)
					stream = provider.GetResourceManager().GetStream(path, System.Globalization.CultureInfo.CurrentUICulture);
				else
					stream = provider.GetInvariantResourceSet().GetObject(path) as Stream;
			}
			catch (Exception e) when (e is System.Resources.MissingManifestResourceException or System.Resources.MissingSatelliteAssemblyException)
			{
				// Do nothing.
			}
		}

		return stream ?? throw new IOException(ExceptionMessages.FileNotFound(path));
	}
}
