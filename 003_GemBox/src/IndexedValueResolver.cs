/*
 * Maps a file name that parses as an index into the load context's root paths to that path, and
 * returns any other name unchanged.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed class IndexedValueResolver : ReferenceParser
{
    private readonly PackageLoadContext context;

    internal IndexedValueResolver(PackageLoadContext context)
    {
        this.context = context;
    }

    protected override string NormalizeFileName(string fileName)
    {
        int result;
        // With three root paths, "2" maps to index 2, while "3", "-1" and "x" come back as given.
        if (int.TryParse(fileName, NumberStyles.Integer, (IFormatProvider) CultureInfo.InvariantCulture, out result) && (result >= 0 && result < this.context.GetRootPaths().Count))
            return this.context.GetRootPaths()[result];
        return fileName;
    }
}
