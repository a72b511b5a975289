/*
 * Document part created from a URI with a stream or from a path; BuildPackage opens and loads a
 * package from its source.
 */
using System;
using System.IO;

internal sealed class StreamDocumentPart : DocumentPartBase
{
    internal StreamDocumentPart(Uri uri, Stream stream, PackageOptions options) : base(uri, stream, options)
    {
    }

    internal StreamDocumentPart(String path, PackageOptions options) : base(path, options)
    {
    }

    protected override PackageReader BuildPackage()
    {
        // Base and relative URI texts are concatenated without a separator.
        PackageReader package = PackageReader.Open(GetSource().GetBaseUri().GetText() + GetSource().GetRelativeUri().GetText(), GetSource());
        package.Load();
        return package;
    }
}
