using System.IO;

#if SYSTEM_64 && ASYNC_AWAIT

#endif

namespace GemBox.Spreadsheet.Objects
{
	internal abstract class ExcelObjectSource
	{
		public abstract ExcelObjectSourceType SourceType { get; }

		public abstract MemoryStream Embed { get; }

		public abstract string Link { get; }

		protected abstract MemoryStream StreamCore { get; }

		public MemoryStream Stream
		{
			get
			{
				MemoryStream stream = this.StreamCore;
				if (stream != null)
					stream.Position = 0;

				return stream;
			}
		}

		public static ExcelObjectSource Create(MemoryStream stream, string link, ExcelObjectSourceType? sourceType)
		{
			if (sourceType != null)
			{
				switch (sourceType.GetValueOrDefault())
				{
					case ExcelObjectSourceType.Embed:
						return new ExcelObjectEmbedSource(stream);

					case ExcelObjectSourceType.Link:
						return new ExcelObjectLinkSource(link) { linkStream = stream };

					case ExcelObjectSourceType.EmbedAndLink:
						return new ExcelObjectEmbedLinkSource(stream, link) { LinkStream = stream };

					default:
						return null;
				}
			}

			if (stream != null && link != null)
				return new ExcelObjectEmbedLinkSource(stream, link);

			if (stream != null)
				return new ExcelObjectEmbedSource(stream);

			if (link != null)
				return new ExcelObjectLinkSource(link);

			return null;
		}
	}
}
