/*
 * Reads an entry from a file under the root context's base directory. The timestamp path is built
 * with Path.Combine, while OpenRead resolves the name as a relative URI against that directory and
 * opens its local path.
 */
using System;
using System.IO;

internal sealed class FileEntry : EntryBase
{
	private readonly string fileName;

	internal FileEntry(AssemblyResolver resolver, EntryOptions options, string fileName)
		: base(resolver, options) => this.fileName = fileName;

	protected override string Name => this.fileName;

	internal override string Extension => Path.GetExtension(this.fileName);

	internal override DateTime LastWriteTimeUtc => File.GetLastWriteTimeUtc(Path.Combine(ContentRoot.GetRootContext().GetBaseDirectory(), this.fileName));

	internal override Stream OpenRead() => File.OpenRead(new Uri(new Uri(ContentRoot.GetRootContext().GetBaseDirectory()), this.fileName).LocalPath);
}
