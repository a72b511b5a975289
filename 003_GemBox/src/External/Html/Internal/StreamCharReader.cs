/*
 * Supplies characters decoded from a stream with the given encoding one at a time through
 * ReadNext, leaving Current at -1 once the reader reaches the end.
 */
using System;
using System.IO;
using System.Text;
using External.Html;
namespace External.Html.Internal
{
	internal sealed class StreamCharReader : CharReader
	{
		private StreamReader reader;
		public StreamCharReader(Stream stream, Encoding encoding)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			this.reader = new StreamReader(stream, encoding);
			// The first character is read immediately, so an empty stream fails in the
			// constructor.
			this.Current = this.reader.Read();
			if (this.Current < 0)
			{
				throw new ArgumentException("Is empty stream", "stream");
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (this.reader != null)
			{
				if (disposing)
				{
					this.reader.Dispose();
				}
				this.reader = null;
			}
		}
		public override bool ReadNext()
		{
			if (this.Current < 0)
			{
				return false;
			}
			this.Index++;
			this.Current = this.reader.Read();
			return this.Current >= 0;
		}
	}
}
