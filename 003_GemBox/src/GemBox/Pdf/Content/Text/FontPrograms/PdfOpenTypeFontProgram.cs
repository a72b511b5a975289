/*
 * Parses the held stream into a TrueTypeOpenFont on the first read of Font and caches that result
 * for later reads. The stream is rewound and turned into a byte array, then wrapped in a private
 * FontFile so the deserializer can open new in-memory streams over the same bytes.
 */
using GemBox.Drawing.Text.Fonts;
using GemBox.Drawing.Text.Fonts.IO;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen;
using GemBox.IO;
using System;
using System.Diagnostics;
using System.IO;
using static GemBox.Pdf.Text.PdfEncodingExtensions;

namespace GemBox.Pdf.Content.Text.FontPrograms
{
	internal sealed class PdfOpenTypeFontProgram : PdfFontProgram
	{
		internal PdfOpenTypeFontProgram(Stream data)
			: base(data)
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TrueTypeOpenFont font;

		public TrueTypeOpenFont Font
		{
			get
			{
				if (this.font == null)
				{
					this.Data.Position = 0;
					this.font = (TrueTypeOpenFont)FontSerializerProvider.Deserialize(new FontFile(this.Data.ToArray()));
				}
				return this.font;
			}
		}
		private sealed class FontFile : GemBox.Drawing.Text.Fonts.IO.FontFile
		{
			private readonly byte[] data;

			public FontFile(byte[] data)
			{
				this.data = data;
			}

			/// <summary>
			/// Reports the .ttf extension for every program, whatever format its bytes actually
			/// hold.
			/// </summary>
			internal override string Extension => ".ttf";

			internal override Stream Open() => new MemoryStream(this.data);

			/// <summary>
			/// Uri and LastWriteTimeUtc throw NotSupportedException, since this font exists only as
			/// bytes in memory and has no file location or timestamp.
			/// </summary>
			internal override Uri Uri => throw new NotSupportedException();
			internal override DateTime LastWriteTimeUtc => throw new NotSupportedException();
		}
	}
}
