/*
 * Represents a manifest resource inside an assembly. It turns the dotted resource name into a
 * slash-separated path relative to the assembly, and opens the resource's stream through the
 * resolver's resource provider. The assembly name used to strip the prefix comes from the
 * identity, or from its root key when the identity has no name.
 */
using System;
using System.IO;
using System.Text;

sealed class EmbeddedResource : dbg
{
    private readonly string _resourceName;

    internal EmbeddedResource(AssemblyResolver resolver, AssemblyIdentity identity, string resourceName) : base(resolver, identity)
    {
        _resourceName = resourceName;
    }

    private string GetAssemblyName()
    {
        string name = aiqc.GetName();
        // Falls back to the root key's name when the identity itself has no name.
        if (name == null)
        {
            name = aiqb.GetRootKey().GetName();
        }
        return name;
    }

    protected override string __nfb008d21d8277253dadf6006()
    {
        return ToResourceName(_resourceName, GetAssemblyName());
    }

    internal override string Extension()
    {
        return Path.GetExtension(_resourceName);
    }

    internal override Stream OpenStream()
    {
        Stream stream = null;
        AssemblyResourceProvider provider = aiqb.GetContext(aiqc, null);
        if (provider != null)
        {
            try
            {
                stream = provider.OpenManifestResource(_resourceName);
            }
            catch (IOException ex)
            {
                // A missing or unloadable resource is swallowed so the null check below reports
                // it; any other IOException propagates.
                if (!(ex is FileNotFoundException) && !(ex is FileLoadException))
                    throw;
            }
        }
        // A null stream, from a missing provider or a swallowed exception, becomes an IOException
        // that names the resource.
        return stream ?? throw new IOException(ExceptionMessages.kxj(_resourceName));
    }

    internal static string ToResourceName(string name, string assemblyName)
    {
        // Example: name "Lib.Images.icon.png" with assembly "Lib" gives prefixLength 4, lastDot
        // 15-4=11, and after removal "Images.icon.png" becomes "Images/icon.png", because only
        // dots before the last one are replaced.
        int prefixLength = name.StartsWith(assemblyName, StringComparison.Ordinal) ? assemblyName.Length + 1 : 0;
        int lastDot = name.LastIndexOf('.') - prefixLength;
        StringBuilder builder = new StringBuilder(name);
        builder.Remove(0, prefixLength);
        // When no dot follows the prefix, lastDot is negative and the name is returned with only
        // the prefix removed.
        if (lastDot >= 0)
        {
            builder.Replace('.', '/', 0, lastDot);
        }
        return builder.ToString();
    }
}
