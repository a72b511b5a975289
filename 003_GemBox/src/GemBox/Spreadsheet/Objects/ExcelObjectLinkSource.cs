using System;
using System.Diagnostics;
using System.IO;
using GemBox.IO;

#if SYSTEM_64 && ASYNC_AWAIT

#endif

namespace GemBox.Spreadsheet.Objects
{
	internal sealed class ExcelObjectLinkSource : ExcelObjectSource
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string link;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal MemoryStream linkStream;

		public ExcelObjectLinkSource(string link)
		{
			this.link = link;
		}

		public override ExcelObjectSourceType SourceType => ExcelObjectSourceType.Link;

		public override MemoryStream Embed => null;

		public override string Link => this.link;

		protected override MemoryStream StreamCore
		{
			get
			{
				if (this.linkStream == null)
				{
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
		}
	}
}
