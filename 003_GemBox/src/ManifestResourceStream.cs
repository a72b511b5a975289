/*
 * Opens an embedded resource as a stream through a resource manager holder that the base source
 * looks up by key. The resource is read either as a stream for the current UI culture or as an
 * object that must itself be a Stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;

internal sealed class ManifestResourceStream : ResourceBackedSource {
    private readonly string resourcePath;

    private readonly bool useStream;

    internal ManifestResourceStream(ApplicationInfo application, ResourceKey resourceKey, string resourcePath, bool useStream) : base(application, resourceKey) {
        this.resourcePath = resourcePath;
        this.useStream = useStream;
    }

    protected override string GetResourcePath() {
        return resourcePath;
    }

    internal override string GetName() {
        // Path.GetExtension keeps the leading dot, so "a/b.png" gives ".png", and a path with no
        // extension gives an empty string.
        return Path.GetExtension(resourcePath);
    }

    internal override Stream OpenStream() {
        Stream stream = null;
        ResourceManagerHolder holder = source.cgwd(key, null);
        if (holder != null) {
            try {
                // When GetObject returns something that is not a Stream, the as cast makes the
                // result null.
                stream = ((!useStream) ? (holder.cwco().GetObject(resourcePath) as Stream) : holder.cwcm().GetStream(resourcePath, CultureInfo.CurrentUICulture));
            } catch (SystemException value) {
                // Only missing-resource and missing-satellite errors are swallowed; every other
                // SystemException is rethrown.
                if (!(value is MissingManifestResourceException) && !(value is MissingSatelliteAssemblyException)) {
                    throw;
                }
            }
        }
        // A missing holder, a swallowed error or a null result all end in an IOException naming
        // the path.
        return stream ?? throw new IOException(ResourceMessages.biee(resourcePath));
    }
}
