/*
 * Imports a document from a stream through a pooled reader, turning format read errors into
 * processing errors.
 */
using System.IO;
using System.Threading;

internal static class ReaderExtensions
{
	public static ImportResult DeserializeFrom(this DocumentImporter importer, ImageCache cache, Stream stream, CancellationToken cancellationToken)
	{
		var reader = new PooledReadStream(cache, stream);
		try
		{
			return importer.Import(reader, cancellationToken);
		}
		catch (FormatReadException exception)
		{
			throw new ProcessingException2(importer.GetColorSpace(), exception);
		}
		finally
		{
			// Disposal runs in finally, so the pooled reader is released on success, on wrapped
			// errors and on any other exception.
			reader.Dispose();
		}
	}

	static ProcessingException2 CreateException(FormatReadException exception, ColorSpace3 colorSpace)
		=> new ProcessingException2(colorSpace, exception);
}
