/*
 * Abstract source of picture or object data that is embedded, linked by path, or both. Create
 * picks the concrete source from an explicit source type, or, when none is given, from which of
 * stream and path are present.
 */
using System.IO;
using GemBox.Spreadsheet;

internal abstract class IPictureSource
{
	public abstract ExcelObjectSourceType SourceType();

	public abstract MemoryStream GetStream();

	public abstract string GetName();

	protected abstract MemoryStream OpenStream();

	protected IPictureSource()
	{
	}

	/// <summary>
	/// Rewinds the opened stream so that reading starts at byte 0; a null stream is returned as is.
	/// </summary>
	public MemoryStream GetRewoundStream()
	{
		MemoryStream memoryStream = OpenStream();
		if (memoryStream != null)
		{
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	public static IPictureSource Create(MemoryStream stream, string path, ExcelObjectSourceType? sourceType)
	{
		// An explicit type decides the result even when stream or path is null. An enum value
		// outside the three handled cases gives null.
		if (sourceType.HasValue)
		{
			switch (sourceType.GetValueOrDefault())
			{
			case ExcelObjectSourceType.Embed:
				return new EmbeddedObjectDataSource(stream);
			case ExcelObjectSourceType.Link:
				return new LinkedFileSource(path)
				{
					cachedStream = stream
				};
			case ExcelObjectSourceType.EmbedAndLink:
			{
				ms source = new ms(stream, path);
				source.poe(stream);
				return source;
			}
			default:
				return null;
			}
		}
		// With no type given, both a stream and a path build ms, a stream alone embeds, a path
		// alone links, and neither gives null.
		if (stream != null && path != null)
		{
			return new ms(stream, path);
		}
		if (stream != null)
		{
			return new EmbeddedObjectDataSource(stream);
		}
		if (path != null)
		{
			return new LinkedFileSource(path);
		}
		return null;
	}
}
