/*
 * Drawing surface that keeps two caches for its whole lifetime: CachedResource objects under
 * arbitrary keys, and PNG-encoded image data for each ImageSourceRef. It reports PNG and JPEG as
 * supported formats, builds one InternalContext lazily, and creates an XmlDrawingContext only for
 * SvgContext targets. Dispose releases disposable resources, empties both caches and disposes the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed class ResourceCache : DrawingSurface, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private InternalContext internalContext;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<object, CachedResource> resources = new Dictionary<object, CachedResource>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<ImageSourceRef, CachedData> imageData = new Dictionary<ImageSourceRef, CachedData>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ImageFormat2[] SupportedFormats = new ImageFormat2[2]
	{
		ImageFormat2.Png,
		ImageFormat2.Jpeg
	};

	internal ResourceCache(ImageCache imageCache)
		: base(imageCache, true, false)
	{
	}

	internal InternalContext GetDefaultOptions()
	{
		// The context is created on first use and reused afterwards.
		return internalContext ?? (internalContext = new InternalContext(GetSurface(), false, false, false));
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public sealed override ImageFormat2[] GetSupportedFormats()
	{
		return SupportedFormats;
	}

	internal CachedResource GetCachedEntry(object key)
	{
		if (!resources.TryGetValue(key, out var value))
		{
			return null;
		}
		return value;
	}

	internal void AddCachedEntry(object key, CachedResource resource)
	{
		// Dictionary.Add throws on a duplicate key, so a key can be added only once.
		// GetCachedEntry tells whether it is already present.
		resources.Add(key, resource);
	}

	internal CachedData GetStreamData(ImageSourceRef source)
	{
		if (!imageData.TryGetValue(source, out var data))
		{
			// Each source is encoded to PNG once. The stream is rewound so CachedData reads it
			// from the start while it is still open.
			using (MemoryStream stream = new MemoryStream())
			{
				source.cyys.ataa(stream, new PngEncoder());
				stream.Position = 0L;
				data = new CachedData(stream, null, null);
			}
			imageData.Add(source, data);
		}
		return data;
	}

	protected override DrawingContextBase CreateDrawingContextCore(object target)
	{
		if (!(target is SvgContext svgContext))
		{
			// Targets other than SvgContext get no drawing context.
			return null;
		}
		return new XmlDrawingContext(svgContext, this);
	}

	public void Dispose()
	{
		foreach (CachedResource value in resources.Values)
		{
			if (value is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		resources.Clear();
		imageData.Clear();
		internalContext?.Dispose();
	}
}
