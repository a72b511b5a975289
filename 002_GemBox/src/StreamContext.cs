/*
 * Tracks a stream's Filter and DecodeParms objects plus two data holders: Decoder supplies the
 * encoded bytes and EncodedData keeps the decoded bytes. GetStream serves decoded data from
 * EncodedData, or runs Decoder's output through the filter chain. When CacheDecoded is set,
 * CachingStream stores those bytes back into EncodedData on dispose, but only after a full read. A
 * request for encoded data while Decoder is null encodes EncodedData through the filters and makes
 * the result the new Decoder. ValidateState checks that the filter objects and length still match
 * the stream before such a conversion.
 */
using System;
using System.Diagnostics;
using System.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;

internal sealed class StreamContext
{
	public StreamContext(PdfBasicObject filterObject, PdfBasicObject decodeParmsObject)
	{
		if (filterObject != null && filterObject.IsContainer())
		{
			((PdfBasicContainer)filterObject).MakeDeep();
		}

		if (decodeParmsObject != null && decodeParmsObject.IsContainer())
		{
			((PdfBasicContainer)decodeParmsObject).MakeDeep();
		}
		this.filterObject = filterObject;
		this.decodeParmsObject = decodeParmsObject;
	}

	public PdfFilterCollection CreateFilters()
	{
		return new StreamContext.OwnerFilterCollection(this);
	}

	/// <summary>
	/// Only a StreamRange decoder is replaced by its axop result; any other decoder, or null, is
	/// left as is.
	/// </summary>
	public void UpdateDecoded(PdfStream pdfStream, bool value)
	{
		StreamRange range = this.Decoder as StreamRange;
		if (range != null)
		{
			this.Decoder = range.axop(pdfStream, value);
		}
	}

	public System.IO.Stream GetStream(PdfStreamDataState state, PdfStreamDataOptions options, PdfStream pdfStream)
	{
		// ReadToMemory refreshes a range-backed decoder before any data is read.
		if ((options & PdfStreamDataOptions.ReadToMemory) != 0)
		{
			this.UpdateDecoded(pdfStream, false);
		}
		switch (state)
		{
		case PdfStreamDataState.Decoded:
		{
			// Cached decoded bytes take priority, which skips running the filters again.
			if (this.EncodedData != null)
			{
				return this.EncodedData.kvl();
			}
			System.IO.Stream stream = this.CreateFilters().ApplyFilters(this.Decoder.Decode(pdfStream), PdfStreamDataMode.Read, pdfStream, null);
			if ((options & PdfStreamDataOptions.CacheDecoded) != 0)
			{
				stream = new StreamContext.CachingStream(this, stream, pdfStream.DecodedLength);
			}
			return stream;
		}
		case PdfStreamDataState.Encoded:
		{
			// With no Decoder only decoded bytes exist, so they are encoded through the filters in
			// write mode into memory.
			if (this.Decoder == null)
			{
				System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
				try
				{
					using (System.IO.Stream stream = this.CreateFilters().ApplyFilters(new FilterWriteStream(memoryStream, true), PdfStreamDataMode.Write, pdfStream, null))
					{
						this.EncodedData.kvk(stream);
					}
					// Without CacheDecoded the decoded copy is dropped, leaving the new Decoder as
					// the only holder.
					if ((options & PdfStreamDataOptions.CacheDecoded) == 0)
					{
						this.EncodedData = null;
					}
					memoryStream.Position = 0L;
					ByteHelper data = ByteHelper.kvh(memoryStream);
					this.Decoder = data;
					pdfStream.bouo(data.GetValue().jgb());
				}
				finally
				{
					((System.IDisposable)memoryStream).Dispose();
				}
			}
			return this.Decoder.Decode(pdfStream);
		}
		// Any other state yields null rather than a stream.
		default:
			return null;
		}
	}

	/// <summary>
	/// The copy takes the cloned stream's filter objects but shares this context's Decoder and
	/// EncodedData references.
	/// </summary>
	public StreamContext Clone(PdfStream clonedStream, PdfStream pdfStream)
	{
		this.UpdateDecoded(pdfStream, false);
		return new StreamContext(clonedStream.bour(), clonedStream.bout())
		{
			Decoder = this.Decoder,
			EncodedData = this.EncodedData
		};
	}

	public PdfBasicObject GetOwner()
	{
		return this.filterObject;
	}

	public PdfBasicObject GetParent()
	{
		return this.decodeParmsObject;
	}

	public void ValidateState(PdfStreamDataState state, PdfStream pdfStream)
	{
		// Checks apply only when the requested form must be produced from the other holder with
		// this context's filters. The filter objects must equal the stream's current ones, and a
		// range decoder's length must match pdfStream.Length; any mismatch throws
		// InvalidOperationException.
		if ((state == PdfStreamDataState.Decoded && this.EncodedData == null) || (state == PdfStreamDataState.Encoded && this.Decoder == null))
		{
			if (!object.Equals(this.GetOwner(), pdfStream.bour()))
			{
				throw new InvalidOperationException(MessageFormatter.FormatType(PdfStream.boub.aiee()));
			}
			if (!object.Equals(this.GetParent(), pdfStream.bout()))
			{
				throw new InvalidOperationException(MessageFormatter.FormatType(PdfStream.bouc.aiee()));
			}
			StreamRange range = this.Decoder as StreamRange;
			if (range != null && range.axoo() != pdfStream.Length)
			{
				throw new InvalidOperationException(MessageFormatter.FormatType(PdfStream.boua.aiee()));
			}
		}
	}

	internal StreamDecoderBase Decoder;

	internal ByteHelper EncodedData;

	private readonly PdfBasicObject filterObject;

	private readonly PdfBasicObject decodeParmsObject;

	/// <summary>
	/// Exposes the owner's filter objects to the filter collection; the setters throw
	/// NotSupportedException, so the collection cannot replace them.
	/// </summary>
	private sealed class OwnerFilterCollection : PdfFilterCollection
	{
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override PdfBasicObject FilterObject
		{
			get
			{
				return this.owner.GetOwner();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private protected override PdfBasicObject DecodeParmsObject
		{
			get
			{
				return this.owner.GetParent();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public OwnerFilterCollection(StreamContext owner)
		{
			this.owner = owner;
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly StreamContext owner;
	}

	/// <summary>
	/// Passes reads through while copying every byte returned into a memory buffer, which is
	/// presized from capacity when given.
	/// </summary>
	private sealed class CachingStream : ReadOnlyStream
	{
		public CachingStream(StreamContext owner, System.IO.Stream stream, int? capacity) : base(stream, false)
		{
			this.owner = owner;
			this.buffer = ((capacity != null) ? new System.IO.MemoryStream(capacity.Value) : new System.IO.MemoryStream());
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int num = this.aGuJKjyjl4hzmUl4d8().Read(buffer, offset, count);
			this.buffer.Write(buffer, offset, num);
			// An empty read marks the end; only then is the buffer complete enough to
			// cache.
			if (num == 0 && count > 0)
			{
				this.completed = true;
			}
			return num;
		}

		public override int ReadByte()
		{
			int num = this.aGuJKjyjl4hzmUl4d8().ReadByte();
			// A negative ReadByte result marks the end of data and is not copied.
			if (num < 0)
			{
				this.completed = true;
			}
			else
			{
				this.buffer.WriteByte((byte)num);
			}
			return num;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// Only a stream read to its end publishes the buffer as EncodedData; a partial
				// read is discarded.
				if (this.completed)
				{
					this.buffer.Position = 0L;
					this.owner.EncodedData = ByteHelper.kvh(this.buffer);
				}
				this.buffer.Dispose();
				this.buffer = null;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly StreamContext owner;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.IO.MemoryStream buffer;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool completed;
	}
}
