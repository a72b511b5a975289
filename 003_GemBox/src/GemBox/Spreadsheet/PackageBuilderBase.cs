/*
 * Base for package builders that open, create and list named part streams. Subclasses supply
 * TryGetPart, CreatePartInternal, GetPartRelationships and DisposeInternal. CreatePart records
 * each stream it returns, so Dispose can check that every one was closed before the subclass
 * releases its resources. WriteContentOrManifestXml writes the predefined types and the Parts
 * entries as one XML document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace GemBox.Spreadsheet
{
	internal abstract class PackageBuilderBase : IDisposable
	{
		#region Properties

		/// <summary>
		/// Keys compare case-insensitively, so two names that differ only in case share one entry.
		/// </summary>
		public IDictionary<string, string> Parts { get; } = new Dictionary<string, string>(
			StringComparer.OrdinalIgnoreCase);

		#endregion

		#region Methods

		public abstract bool TryGetPart(string path, out Stream stream);

		/// <summary>
		/// Throws SpreadsheetException instead of returning false when the part is absent.
		/// </summary>
		public Stream GetPart(string path)
		{
			if (!this.TryGetPart(path, out var stream))
				throw new SpreadsheetException("Part \"" + path + "\" does not exist.");

			return stream;
		}

		public abstract OpenXml.IO.Packaging.RelationshipCollection GetPartRelationships(string path);

		public Stream CreatePart(string path, string contentType)
		{
			var stream = this.CreatePartInternal(path, contentType);
			this.createdStreams.Add(new PartStreamData { Stream = stream, Path = path, ContentType = contentType });
			return stream;
		}

		protected abstract Stream CreatePartInternal(string path, string contentType);

		private struct PartStreamData
		{
			public Stream Stream;
			public string Path;
			public string ContentType;
		}

		private List<PartStreamData> createdStreams = new List<PartStreamData>();

		#endregion

		#region Methods (IDisposable)

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// When the check runs, any recorded stream that can still write counts as unclosed. It is
		/// listed in the exception, and the throw then skips DisposeInternal. Dispose() always
		/// passes true, and on Mono the check is skipped.
		/// </summary>
		public void Dispose(bool exceptionIfNotClosed)
		{
			if (exceptionIfNotClosed && !Utilities.IsMonoRuntime())
			{
				var sb = new StringBuilder();

				foreach (var streamData in this.createdStreams)
				{
					if (streamData.Stream.CanWrite)
						sb.Append("\npath: " + streamData.Path + ", contentType: " + streamData.ContentType);
				}

				if (sb.Length > 0)
					throw new SpreadsheetException("Internal: following part streams were not properly closed:" + sb.ToString() +
						"\nPlease contact support@vendor.example with details of this exception.");
			}

			this.DisposeInternal();
		}

		protected abstract void DisposeInternal();

		#endregion

		/// <summary>
		/// Writes the XML declaration, the strategy's start, every predefined type and one entry
		/// per Parts pair, then closes the root and flushes. The writer is returned unclosed, so
		/// the caller must close it.
		/// </summary>
		protected XmlTextWriter WriteContentOrManifestXml(FileFormatStrategy fileFormatStrategy, Stream outputStream)
		{
			var predefinedTypes = fileFormatStrategy.GetPredefinedTypes();

			var writer = new XmlTextWriter(outputStream, new UTF8Encoding(false));
			writer.WriteStartDocument(true);
			fileFormatStrategy.WriteStart(writer);

			foreach (var pair in predefinedTypes)
				fileFormatStrategy.WritePredefinedType(writer, pair);

			foreach (var pair in this.Parts)
				fileFormatStrategy.WritePart(writer, pair, predefinedTypes);

			writer.WriteEndElement();
			writer.Flush();

			return writer;
		}
	}
}
