using System;
using System.Collections.Generic;
using XmlNodeType = System.Xml.XmlNodeType;

internal sealed class FileStreamFactory : IResourceLoader {
	public FileStreamFactory() {
	}

	public System.IO.Stream OpenStream(string path) {
		return System.IO.File.OpenRead(path);
	}

	public System.IO.Stream OpenEmbedded(string path) {
		// Despite the member name, File.Create opens the path for writing and truncates or creates
		// the file.
		return System.IO.File.Create(path);
	}
}
