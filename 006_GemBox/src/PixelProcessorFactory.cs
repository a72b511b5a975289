/*
 * PixelProcessorFactory keeps an image configuration and an enabled flag, and creates a
 * PixelProcessor for each image, passing itself along. FontFolderSource offers every file under
 * one folder, located through an environment variable, as a font source.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class PixelProcessorFactory : ImageFilter
{
    private readonly ImageConfiguration _configuration;
    private readonly bool _enabled;

    public PixelProcessorFactory(ImageConfiguration configuration, bool enabled)
    {
        _configuration = configuration;
        _enabled = enabled;
    }

    public ImageConfiguration GetConfiguration() => _configuration;

    public bool IsEnabled() => _enabled;

    /// <summary>
    /// Each call makes a new processor bound to this factory, through which it can read the
    /// configuration and the enabled flag.
    /// </summary>
    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new PixelProcessor<TPixel>(settings, this, image, context);
    }
}

internal sealed class FontFolderSource : FontSourceBase
{
    public FontFolderSource()
    {
    }

    /// <summary>
    /// Returns one entry covering every file under the folder, searched recursively. If the
    /// environment variable is unset, Path.Combine throws on the null part. The catch turns that
    /// failure, or any other non-critical one, into an empty result; ExceptionFilter.IsCritical
    /// failures are rethrown.
    /// </summary>
    internal override IEnumerable<ResolvedTypeInfo> GetFontFamilies()
    {
        try
        {
            var directory = Path.Combine(Environment.GetEnvironmentVariable(ResourceStrings.GetString(-1865146653))!, ResourceStrings.GetString(-1865146672));
            return new ResolvedTypeInfo[1]
            {
                new ResolvedTypeInfo(
                    UriHelper.FromPath(directory),
                    FileSystemResolver.EnumerateFiles(directory, SearchOption.AllDirectories))
            };
        }
        catch (Exception ex)
        {
            if (ExceptionFilter.IsCritical(ex))
                throw;
            return Array.Empty<ResolvedTypeInfo>();
        }
    }

    /// <summary>
    /// Uses the collection stored under one fixed key in the request, and defers to the base
    /// matching only when that is null.
    /// </summary>
    internal override FontCollection
        MatchFont(FontRequest keys)
        => keys[ResourceStrings.GetString(-1865146685)] ?? base.MatchFont(keys);
}
