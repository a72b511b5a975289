/*
 * Bundles a part path, content type and memory stream; the constructor checks all three, and the
 * private setters keep them fixed afterwards.
 */
using System;
using System.IO;

namespace GemBox.Spreadsheet.OpenXml.Preservation
{
	internal sealed class PreservedPart
	{
		public string Path { get; private set; }
		public string ContentType { get; private set; }
		public MemoryStream Stream { get; private set; }

		public PreservedPart(string path, string contentType, MemoryStream stream)
		{
			// An empty path also throws ArgumentNullException, as does an empty content type.
			if (String.IsNullOrEmpty(path))
				throw new ArgumentNullException("path");

			if (String.IsNullOrEmpty(contentType))
				throw new ArgumentNullException("contentType");

			if (stream == null)
				throw new ArgumentNullException("stream");
			
			this.Path = path;
			this.ContentType = contentType;
			this.Stream = stream;
		}
	}
}
