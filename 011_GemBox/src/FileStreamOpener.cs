/*
 * Maps file names to file streams, reading existing files or creating, and overwriting, files for
 * writing.
 */
using GemBox.Pdf.Objects;
using System.Diagnostics.CodeAnalysis;

internal sealed class FileStreamOpener : IResourceResolver
{
	public FileStreamOpener()
	{
	}

	public System.IO.Stream OpenStream(string fileName) => System.IO.File.OpenRead(fileName);

	public System.IO.Stream OpenEmbeddedStream(string fileName) => System.IO.File.Create(fileName);
}
