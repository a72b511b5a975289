/*
 * Adapts a zip library to the packaging entry interface, working in one of two modes. Read mode
 * parses the stream at construction and wraps each entry for extraction on Open. Write mode
 * buffers each created entry in memory and writes the whole archive to the stream only in Dispose,
 * so Dispose must run for anything to be saved. Both modes keep their entries in one collection
 * keyed by full name, ignoring case.
 */
using System;
using System.Collections.Generic;
using GemBox.Collections;
using GemBox.IO;

namespace GemBox.Spreadsheet
{
	internal sealed class ZipArchive : GemBox.Packaging.IZipArchive
	{
		#region Fields

		private readonly bool isReadOnly;
		/// <summary>
		/// Source of the archive in read mode; target of Save in write mode.
		/// </summary>
		private readonly System.IO.Stream? stream;
		private readonly External.Zip.Internal.ZipFile zipFile;
		private readonly ZipFileEntryCollection entries = new ZipFileEntryCollection();

		#endregion

		#region Constructors

		public ZipArchive(bool isReadOnly, System.IO.Stream? stream, bool useZip64WhenSaving = false)
		{
			this.isReadOnly = isReadOnly;
			this.stream = stream;

			if (this.isReadOnly)
			{
				zipFile = External.Zip.Internal.ZipFile.Read(stream);

				foreach (var zipEntry in zipFile.Entries)
				{
					entries.AddCore(new ZipFileReadEntry(zipEntry));
				}
			}
			else
			{
				zipFile = new External.Zip.Internal.ZipFile
				{
					// Parallel deflate is disabled.
					ParallelDeflateThreshold = -1
				};
			}

			if (useZip64WhenSaving)
				zipFile.UseZip64WhenSaving = External.Zip.Internal.Zip64Option.Always;
		}

		#endregion

		#region Properties

		public IEnumerable<GemBox.Packaging.IZipArchiveEntry> Entries
		{
			get { return entries; }
		}

		#endregion

		#region Methods

		public GemBox.Packaging.IZipArchiveEntry CreateEntry(string entryName, bool compressed)
		{
			// Worksheet parts are buffered in a ChunkedMemoryStream; all other parts use a plain
			// MemoryStream.
			var zipEntry = zipFile.AddEntry(entryName, entryName.StartsWith("xl/worksheets/sheet", StringComparison.Ordinal)
				? new ChunkedMemoryStream()
				: new System.IO.MemoryStream());

			if (!compressed)
			{
				// Stored entries also skip the Windows time stamps.
				zipEntry.CompressionLevel = External.Zip.Internal.Zlib.CompressionLevel.None;
				zipEntry.EmitTimesInWindowsFormatWhenSaving = false;
			}

			var entry = new ZipFileWriteEntry(zipEntry);
			entries.AddCore(entry);
			return entry;
		}

		public GemBox.Packaging.IZipArchiveEntry? GetEntry(string entryName)
		{
			GemBox.Packaging.IZipArchiveEntry entry;
			if (entries.TryGet(entryName, out entry))
				return entry;

			// Retries with backslashes, so a lookup of "xl/workbook.xml" also finds
			// "xl\workbook.xml".
			if (entries.TryGet(entryName.Replace('/', '\\'), out entry))
				return entry;

			return null;
		}

		public void Dispose()
		{
			if (!isReadOnly)
			{
				// Writers may leave a stream at its end; rewinding makes Save read each entry from
				// its start.
				foreach (var zipEntry in zipFile.Entries)
				{
					var inputStream = zipEntry.InputStream;

					if (inputStream.Position != 0)
					{
						inputStream.Seek(0, System.IO.SeekOrigin.Begin);
					}
				}

				zipFile.Save(stream);
			}

			zipFile.Dispose();
		}

		#endregion

		#region Nested Types

		private sealed class ZipFileEntryCollection : AddOnlyKeyedCollection<string, GemBox.Packaging.IZipArchiveEntry>
		{
			/// <summary>
			/// Names are compared ordinally and without case, so "A.xml" and "a.xml" count as the
			/// same key.
			/// </summary>
			public ZipFileEntryCollection() : base(StringComparer.OrdinalIgnoreCase)
			{
			}

			protected override string GetKeyForItem(GemBox.Packaging.IZipArchiveEntry item)
			{
				return item.FullName;
			}
		}

		private sealed class ZipFileReadEntry : GemBox.Packaging.IZipArchiveEntry
		{
			/// <summary>
			/// 200 MiB. Entries up to this uncompressed size are fully extracted into memory on
			/// Open; larger ones get the library's streaming reader.
			/// </summary>
			private const long MaxZipStreamBufferSize = 209715200;
			private const long MaxMemoryStreamSize = 2147483591;

			private readonly External.Zip.Internal.ZipEntry zipEntry;

			public ZipFileReadEntry(External.Zip.Internal.ZipEntry zipEntry)
			{
				this.zipEntry = zipEntry;
			}

			public long CompressedLength
			{
				get { return zipEntry.CompressedSize; }
			}

			public string FullName
			{
				get { return zipEntry.FileName; }
			}

			public long Length
			{
				get { return zipEntry.UncompressedSize; }
			}

			public System.IO.Stream Open()
			{
				return zipEntry.UncompressedSize <= MaxZipStreamBufferSize
					? OpenUncompressed()
					: OpenCompressed();
			}

			private System.IO.Stream OpenCompressed()
			{
				return zipEntry.OpenExtracted();
			}

			private System.IO.Stream OpenUncompressed()
			{
				// The MemoryStream is preallocated to the exact uncompressed size. Its position is
				// reset after extraction so callers read from the start.
				var stream = zipEntry.UncompressedSize >= MaxMemoryStreamSize
					? new ChunkedMemoryStream()
					: new System.IO.MemoryStream((int) zipEntry.UncompressedSize);

				zipEntry.Extract(stream);
				stream.Position = 0;

				return stream;
			}

			public override string ToString()
			{
				return FullName;
			}
		}

		private sealed class ZipFileWriteEntry : GemBox.Packaging.IZipArchiveEntry
		{
			private readonly External.Zip.Internal.ZipEntry zipEntry;

			public ZipFileWriteEntry(External.Zip.Internal.ZipEntry zipEntry)
			{
				this.zipEntry = zipEntry;
			}

			public long CompressedLength
			{
				// Nothing is compressed before saving, so the uncompressed buffer length is
				// reported.
				get { return Length; }
			}

			public string FullName
			{
				get { return zipEntry.FileName; }
			}

			public long Length
			{
				get { return zipEntry.InputStream.Length; }
			}

			public System.IO.Stream Open()
			{
				// Hands out a wrapper around the entry's buffer instead of the buffer itself.
				return new IdentityTransformStream(zipEntry.InputStream, true);
			}

			public override string ToString()
			{
				return FullName;
			}
		}

		#endregion
	}
}
