using System;
using System.Diagnostics;
using System.IO;
using GemBox.IO;

#if SYSTEM_64 && ASYNC_AWAIT

#endif

namespace GemBox.Spreadsheet.Objects
{
	internal sealed class ExcelObjectEmbedLinkSource : ExcelObjectSource
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly MemoryStream embed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string link;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MemoryStream linkStream;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool linkStreamCreated;

		public ExcelObjectEmbedLinkSource(MemoryStream embed, string link)
		{
			this.embed = embed;
			this.link = link;
		}

		public override ExcelObjectSourceType SourceType => ExcelObjectSourceType.EmbedAndLink;

		public override MemoryStream Embed => this.embed;

		public override string Link => this.link;

		internal MemoryStream LinkStream
		{
			get
			{
				if (!this.linkStreamCreated)
				{
					this.linkStreamCreated = true;
					try
					{
						this.linkStream = External.IO.StreamUtilities.ReadAll(this.link);
					}
					catch (Exception)
					{
					}
				}

				return this.linkStream;
			}

			set
			{
				if (value != null)
				{
					this.linkStreamCreated = true;
					this.linkStream = value;
				}
			}
		}

		protected override MemoryStream StreamCore => this.LinkStream ?? this.embed;
	}
}
