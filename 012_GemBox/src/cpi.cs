/*
 * Opens a resource named by a path through a custom service obtained from mly, and derives a
 * slash-separated resource name relative to a base path. When the service is absent, or it reports
 * the file as not found or not loadable, OpenStream throws an IOException built from the path.
 */
using System;
using System.IO;
using System.Text;

internal sealed class cpi : agj
{
    private readonly string resourcePath;

    internal cpi(AssemblyResolver library, ada options, string path) : base(library, options)
    {
        resourcePath = path;
    }

    private string GetBasePath()
    {
        var path = mlz.lou();
        // Falls back to the load context's value when mlz.lou() returns null.
        path ??= mly.GetLoadContext().lou();
        return path;
    }

    protected override string RelativeName => ToResourceName(resourcePath, GetBasePath());

    internal override string Extension => Path.GetExtension(resourcePath);

    internal override Stream OpenStream()
    {
        Stream? stream = null;
        var customService = mly.GetContextFor(mlz, null);
        if (customService != null)
        {
            try
            {
                stream = customService.agea(resourcePath);
            }
            catch (IOException e)
            {
                // Only not-found and load failures are swallowed, which leaves stream null so the
                // IOException below is thrown; other IO errors propagate.
                if (!((e is FileNotFoundException) || (e is FileLoadException)))
                    throw;
            }
        }
        return stream ?? throw new IOException(ast.orj(resourcePath));
    }

    internal static string ToResourceName(string path, string basePath)
    {
        // The + 1 also drops the separator that follows the base path.
        var notLocalStartIndex = path.StartsWith(basePath, StringComparison.Ordinal) ?
            basePath.Length + 1 : 0;

        var lastIndexOfDot = path.LastIndexOf('.') - notLocalStartIndex;
        var pathSB = new StringBuilder(path);

        pathSB.Remove(0, notLocalStartIndex);
        if (lastIndexOfDot >= 0)
        {
            // Dots before the last dot become slashes: base root and path root/a.b.c.ttf give
            // a/b/c.ttf. With no dot after the base, nothing is replaced.
            pathSB.Replace('.', '/', 0, lastIndexOfDot);
        }
        return pathSB.ToString();
    }
}
