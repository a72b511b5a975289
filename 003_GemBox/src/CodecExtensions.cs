/*
 * Maps a file path's extension to an encoder registered in a configuration. It also gives encoder
 * hosts, context sources and image frames access to their configuration, memory allocator and
 * pixel rows. Every context lookup goes through the private GetContext(INativeWrapper), which
 * falls back to the default configuration, so the encoder search, the error listings and
 * GetContextLayout all read the same configuration. GetWriterForExtension first resolves a format
 * by extension and then an encoder for that format. If either step fails, it throws with a listing
 * of what is available.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

static class CodecExtensions
{
	/// <exception cref="NotSupportedException">Documents with <paramref name="filePath"/> extension not supported.</exception>
	public static Encoder GetWriterForExtension(this EncoderHost host, string filePath)
	{
		// Only the path is checked here. Path.GetExtension returns the extension with its leading
		// dot, or an empty string for a name like "report"; an empty string then fails the format
		// lookup below.
		Guard.NotNull(filePath, StringTable.GetLabel(-535614085));

		var extension = Path.GetExtension(filePath);

		var extensionFormat = GetContext(host).GetFormatsManager().FindFormatByExtension(extension);
		// An unknown extension builds a message listing every image format with its secondary
		// names, one format per line, and then throws.
		if (extensionFormat is null)
		{
			var supportedExtensions = new StringBuilder();
			supportedExtensions.AppendLine(StringTable.GetLabel(-535614102) + extension + StringTable.GetLabel(-535614331));

			foreach (var supportedExtensionFormat in GetContext(host).GetImageFormats())
				supportedExtensions.AppendFormat(StringTable.GetLabel(-535614245), supportedExtensionFormat.GetLabel(), string.Join(StringTable.GetLabel(-535621664), supportedExtensionFormat.GetSecondaryNames()), Environment.NewLine);

			throw new NotSupportedException(supportedExtensions.ToString());
		}
		else
		{
			var loader = GetContext(host).GetFormatsManager().FindEncoder(extensionFormat);

			// A known format with no registered encoder lists the registered encoders instead,
			// each as its key and the encoder's type name.
			if (loader is null)
			{
				var supportedExtensions = new StringBuilder();
				supportedExtensions.AppendLine(StringTable.GetLabel(-535614102) + extension + StringTable.GetLabel(-535614271) + extensionFormat.GetLabel() + StringTable.GetLabel(-535614331));

				foreach (var pair in GetContext(host).GetFormatsManager().Encoders)
					supportedExtensions.AppendFormat(StringTable.GetLabel(-535614245), pair.Key, pair.Value.GetType().Name, Environment.NewLine);

				throw new NotSupportedException(supportedExtensions.ToString());
			}
			else
				return loader;
		}
	}

	#region Encoding

	public static void Register(this EncoderHost host, Part part)
	{
		host.Accept(part);
	}

	/// <summary>
	/// Returns the host's AcceptAsync task unchanged, so how cancellation is honoured is up to the
	/// host.
	/// </summary>
	public static System.Threading.Tasks.Task SaveAsync(this EncoderHost host, SaveOptions3 options, System.Threading.CancellationToken cancellationToken)
	{
		return host.AcceptAsync(options, cancellationToken);
	}
	#endregion

	#region Context

	public static Configuration GetContext(this EncoderHost host)
	{
		return GetContext((INativeWrapper)host);
	}

	public static Configuration GetContext(this ContextSource2 source)
	{
		return GetContext((INativeWrapper)source);
	}

	/// <summary>
	/// A null wrapper gets Configuration.GetDefault(), and so does a null host or source, because
	/// casting null to the interface stays null. A wrapper with no configuration gets the same
	/// default, so callers never receive null from this method.
	/// </summary>
	private static Configuration GetContext(INativeWrapper wrapper)
	{
		var configuration = wrapper?.GetConfiguration();

		if (configuration == null)
			configuration = Configuration.GetDefault();

		return configuration;
	}

	/// <summary>
	/// The allocator comes through the same fallback, so a null wrapper gets the default
	/// configuration's allocator.
	/// </summary>
	internal static MemoryAllocator GetContextLayout(this INativeWrapper wrapper)
	{
		return GetContext(wrapper).GetMemoryAllocator();
	}
	#endregion

	#region Pixels

	public static IMemoryGroup<TPixel> GetPixelBuffer<TPixel>(this PixelImage<TPixel> image)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		// The null-conditional makes the whole chain null for a null image. A null buffer is
		// reported the same way, as ArgumentNullException.
		SegmentedMemoryList<TPixel> buffer = image?.RootFrame.PixelBuffer.MemoryGroup;

		if (buffer == null)
			throw new ArgumentNullException(StringTable.GetLabel(-535614226));

		return buffer;
	}

	public static Memory<TPixel> GetPixelMemory<TPixel>(this PixelImage<TPixel> image, int rowIndex)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull(image, StringTable.GetLabel(-535614444));
		// The guards bound rowIndex to 0 through height minus one. For a height of 10, row 9
		// passes and row 10 is rejected.
		Guard.MustBeGreaterThanOrEqualTo(rowIndex, 0, StringTable.GetLabel(-535614463));
		Guard.MustBeLessThan(rowIndex, image.Height(), StringTable.GetLabel(-535614463));

		return image.RootFrame.GetRowMemory(rowIndex);
	}

	public static Memory<TPixel> GetPixelMemory<TPixel>(this ImageFrame<TPixel> frame, int rowIndex)
		where TPixel : unmanaged, IPixel<TPixel>
	{
		Guard.NotNull(frame, StringTable.GetLabel(-535614444));
		Guard.MustBeGreaterThanOrEqualTo(rowIndex, 0, StringTable.GetLabel(-535614463));
		Guard.MustBeLessThan(rowIndex, frame.GetHeight(), StringTable.GetLabel(-535614463));

		// The row comes from this frame, whose height the bounds were checked against.
		return frame.GetRowMemory(rowIndex);
	}
	#endregion
}
