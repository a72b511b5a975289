/*
 * Holds a PDF stream's data as encoded bytes (source), decoded bytes (decodedSource), or both,
 * along with the Filter and DecodeParms it was encoded with. A decoded read runs source through
 * the filter chain and can cache the decoded bytes, but only once a reader reaches the end. An
 * encoded read with no source encodes decodedSource once and keeps the result as source. Verify
 * checks that the stream's current Filter, DecodeParms and Length still match before a missing
 * form has to be derived.
 */
using GemBox.IO;
using GemBox.Pdf.Filters;
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Objects
{
	#region PdfStreamData

	internal sealed class PdfStreamData
	{
		#region PdfStreamDataFilterCollection

		/// <summary>
		/// Filter collection over this data's frozen Filter and DecodeParms; its setters throw, so
		/// filters opened through it cannot change them.
		/// </summary>
		private sealed class PdfStreamDataFilterCollection : PdfFilterCollection
		{
			#region Constructors

			public PdfStreamDataFilterCollection(PdfStreamData data)
			{
				this.data = data;
			}

			#endregion

			#region Properties

			private protected override PdfBasicObject Filter
			{
				get => data.Filter;
				set => throw new NotSupportedException();
			}

			private protected override PdfBasicObject DecodeParms
			{
				get => data.DecodeParms;
				set => throw new NotSupportedException();
			}

			#endregion

			#region Data

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			private readonly PdfStreamData data;

			#endregion
		}

		#endregion

		#region SetDecodedSourceStream

		/// <summary>
		/// Pass-through reader that copies every byte it returns into a memory buffer; on dispose,
		/// the copy becomes decodedSource only if the end of the stream was reached, so a partial
		/// read never caches truncated data.
		/// </summary>
		private sealed class SetDecodedSourceStream : ReadOnlyTransformStream
		{
			#region Constructors

			public SetDecodedSourceStream(PdfStreamData data, Stream baseStream, int? decodedLength) : base(baseStream)
			{
				this.data = data;
				this.decodedStream = decodedLength.HasValue ? new MemoryStream(decodedLength.Value) : new MemoryStream();
			}

			#endregion

			#region Methods

			public override int Read(byte[] buffer, int offset, int count)
			{
				var c = BaseStream.Read(buffer, offset, count);

				decodedStream.Write(buffer, offset, c);

				// A zero result for a non-empty request marks the end; a zero-count read does not.
				if (c == 0 && count > 0)
					readToEnd = true;

				return c;
			}

			public override int ReadByte()
			{
				var b = BaseStream.ReadByte();

				if (b < 0)
					readToEnd = true;
				else
					decodedStream.WriteByte((byte)b);

				return b;
			}

			protected override void Dispose(bool disposing)
			{
				base.Dispose(disposing);

				if (disposing)
				{
					if (readToEnd)
					{
						decodedStream.Position = 0;
						data.decodedSource = PdfStreamMemoryDataSource.FromStream(decodedStream);
					}

					decodedStream.Dispose();
					decodedStream = null;
				}
			}

			#endregion

			#region Data

			private readonly PdfStreamData data;
			private MemoryStream decodedStream;
			private bool readToEnd;

			#endregion
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Containers are frozen deep read-only, so later edits cannot change the parameters
		/// recorded for this data.
		/// </summary>
		public PdfStreamData(PdfBasicObject filter, PdfBasicObject decodeParms)
		{
			if (filter != null && filter.IsContainer)
				((PdfBasicContainer)filter).SetDeepReadOnly();

			if (decodeParms != null && decodeParms.IsContainer)
				((PdfBasicContainer)decodeParms).SetDeepReadOnly();

			Filter = filter;
			DecodeParms = decodeParms;
		}

		#endregion

		#region Properties

		public PdfFilterCollection Filters
		{
			// A new collection is created on each access.
			get => new PdfStreamDataFilterCollection(this);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Only a file-backed source is replaced with an in-memory copy; any other source is left
		/// as it is.
		/// </summary>
		public void CopyFileDataSourceToMemory(PdfStream parentStream, bool skipDisposed = false)
		{
			if (source is PdfStreamPdfFileDataSource fileDataSource)
				source = fileDataSource.ToMemory(parentStream, skipDisposed);
		}

		public Stream Open(PdfStreamDataState state, PdfStreamDataOptions options, PdfStream parentStream)
		{
			if ((options & PdfStreamDataOptions.ReadToMemory) != 0)
				CopyFileDataSourceToMemory(parentStream);

			switch (state)
			{
				case PdfStreamDataState.Decoded:
					if (decodedSource != null)
						return decodedSource.Open();

					var inputStream = Filters.Open(source.Open(parentStream), PdfStreamDataMode.Read, parentStream);

					if ((options & PdfStreamDataOptions.CacheDecoded) != 0)
					{
						// We cannot read whole input stream here as we don't know its length.
						inputStream = new SetDecodedSourceStream(this, inputStream, parentStream.DecodedLength);
					}

					return inputStream;

				case PdfStreamDataState.Encoded:
					// With no encoded source, decodedSource must be present; it is encoded once
					// through the filters in write mode.
					if (source == null)
					{
						using (var outputStream = new MemoryStream())
						{
							using (var encodeStream = Filters.Open(outputStream, PdfStreamDataMode.Write, parentStream))
							{
								decodedSource.WriteTo(encodeStream);

								// Without CacheDecoded, the decoded copy is dropped once it has
								// been encoded, leaving only source.
								if ((options & PdfStreamDataOptions.CacheDecoded) == 0)
									decodedSource = null;
							}

							// The encoder is closed first, so its final bytes are in the output.
							var memoryDataSource = PdfStreamMemoryDataSource.FromArray(outputStream.ToArray());
							source = memoryDataSource;

							// The parent's Length is set to the encoded byte count.
							parentStream.Length = memoryDataSource.Value.Count;
						}
					}

					return source.Open(parentStream);
			}

			// Any other state gives null.
			return null;
		}

		/// <summary>
		/// File data is copied into memory first; the clone then shares the same source and
		/// decodedSource objects, but records the target stream's current Filter and DecodeParms.
		/// </summary>
		public PdfStreamData Clone(PdfStream stream, PdfStream sourceStream)
		{
			CopyFileDataSourceToMemory(sourceStream);

			var data = new PdfStreamData(stream.Filter, stream.DecodeParms);

			data.source = source;
			data.decodedSource = decodedSource;

			return data;
		}

		/// <summary>
		/// Checks are made only when the requested form is missing and must be derived from the
		/// other one; a mismatch in Filter, DecodeParms or file length throws
		/// InvalidOperationException.
		/// </summary>
		public void Verify(PdfStreamDataState state, PdfStream stream)
		{
			if ((state == PdfStreamDataState.Decoded && decodedSource == null) || (state == PdfStreamDataState.Encoded && source == null))
			{
				if (!object.Equals(Filter, stream.Filter))
					throw new InvalidOperationException(Messages.InvalidPdfStreamEncodedDataState(PdfStream.FilterEntryInfo.Key));

				if (!object.Equals(DecodeParms, stream.DecodeParms))
					throw new InvalidOperationException(Messages.InvalidPdfStreamEncodedDataState(PdfStream.DecodeParmsEntryInfo.Key));

				if (source is PdfStreamPdfFileDataSource fileDataSource && fileDataSource.Length != stream.Length)
					throw new InvalidOperationException(Messages.InvalidPdfStreamEncodedDataState(PdfStream.LengthEntryInfo.Key));
			}
		}

		#endregion

		#region Properties

		public PdfBasicObject Filter
		{
			get;
		}

		public PdfBasicObject DecodeParms
		{
			get;
		}

		#endregion

		#region Data

		/// <summary>
		/// source holds the encoded bytes and decodedSource the decoded ones; Open needs at least
		/// one of them to be set.
		/// </summary>
		internal PdfStreamDataSource source;
		internal PdfStreamMemoryDataSource decodedSource;

		#endregion
	}

	#endregion
}
