/*
 * Wraps an embedded object's in-memory bytes with no link, so the same stream serves as both the
 * embedded data and the content, and Link is always null.
 */
using System.Diagnostics;
using System.IO;

namespace GemBox.Spreadsheet.Objects
{
	internal sealed class ExcelObjectEmbedSource : ExcelObjectSource
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly MemoryStream embed;

		public ExcelObjectEmbedSource(MemoryStream embed)
		{
			this.embed = embed;
		}

		public override ExcelObjectSourceType SourceType => ExcelObjectSourceType.Embed;

		public override MemoryStream Embed => this.embed;

		public override string Link => null;

		/// <summary>
		/// The base Stream property rewinds this shared stream to position 0 on each access.
		/// </summary>
		protected override MemoryStream StreamCore => this.embed;
	}
}
