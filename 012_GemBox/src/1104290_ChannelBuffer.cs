/*
 * Stores image samples interleaved by pixel, with one scale factor per channel computed from its
 * bit depth, and can extract one channel or expand the samples into 8-bit RGBA bytes.
 * MatrixPresets keeps a 4x4 matrix and its inverse to move points between model and world space.
 * ImageEncoderBase gives encoders a format, an extension and a fresh value per call.
 * DirectorySourceProvider finds a working directory and wraps it, searched recursively, into a
 * source collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class ChannelBuffer : ResolverBase
{
    /// <summary>
    /// One factor per channel maps a sample of that channel's bit depth onto the 0–256 byte range.
    /// </summary>
    private readonly double[] scales;
    private readonly int width;
    private readonly int height;
    private readonly int channelCount;
    /// <summary>
    /// All channels of pixel 0 come first, then those of pixel 1, and so on, so the length is
    /// channelCount * width * height.
    /// </summary>
    private readonly int[] data;

    internal ChannelBuffer(int width, int height, int channelCount, int[] bitDepths)
    {
        this.width = width;
        this.height = height;
        this.channelCount = channelCount;
        // The factor is 256 / 2^depth. Depth 8 gives 1.0. Depth 16 gives 1/256, so 65535 becomes
        // about 255.996 and truncates to 255. Depth 4 gives 16, so 15 becomes 240.
        scales = bitDepths.Select(o => 256d / (1 << o)).ToArray();
        data = new int[channelCount * width * height];
    }

    internal int GetWidth() { return width; }
    internal int GetHeight() { return height; }
    public int GetChannelCount() { return channelCount; }
    internal int[] GetData() { return data; }
    public double[] GetScales() { return scales; }

    public int[] ExtractChannel(int channel)
    {
        if (0 <= channel && channel < GetChannelCount())
        {
            // Starting at the channel's index and stepping by the channel count yields one value
            // per pixel. For channel 1 of 3, the reads are indices 1, 4, 7 and so on.
            int n = GetWidth() * GetHeight(), j = channel;
            int[] array = new int[n];
            for (var i = 0; i < n; i++)
            {
                array[i] = GetData()[j];
                j += GetChannelCount();
            }
            return array;
        }
        // A negative or too-large channel index is rejected here instead of reading another
        // channel's samples.
        throw new ArgumentOutOfRangeException(StringResources.GetString(1104290861));
    }

    internal void SetData(int x, int y, int stride, int[] values)
    {
        // Stride counts pixels per row, so pixel (x, y) starts at channelCount * (x + y * stride).
        // Values are copied as one contiguous run, so they must already be interleaved.
        Array.Copy(values, 0, GetData(), GetChannelCount() * (x + y * stride), values.Length);
    }

    /// <summary>
    /// Each sample is multiplied by its channel factor and truncated to a byte, giving four output
    /// bytes per pixel.
    /// </summary>
    private static byte[] ToRgbaBytes(int width, int height, int channels, double[] channelScales, int[] values)
    {
        int n = channels * width * height;
        byte[] result = new byte[4 * width * height];

        switch (channels)
        {
            case 1:
                {
                    var q = channelScales[0];
                    // With one channel, n equals the pixel count, so each sample becomes a gray
                    // pixel with equal R, G and B and opaque alpha.
                    for (int j = 0, i = 0; j < n; j++)
                    {
                        var gray = (byte)(q * values[j]);
                        result[i++] = gray;
                        result[i++] = gray;
                        result[i++] = gray;
                        result[i++] = 255;
                    }
                    break;
                }

            case 3:
                {
                    var r = channelScales[0];
                    var g = channelScales[1];
                    var b = channelScales[2];

                    // Three samples are consumed per pixel, and an opaque alpha byte is appended.
                    for (int j = 0, i = 0; j < n; )
                    {
                        result[i++] = (byte)(r * values[j++]);
                        result[i++] = (byte)(g * values[j++]);
                        result[i++] = (byte)(b * values[j++]);
                        result[i++] = 255;
                    }
                    break;
                }

            case 4:
                {
                    var r = channelScales[0];
                    var g = channelScales[1];
                    var b = channelScales[2];
                    var a = channelScales[3];

                    for (int j = 0, i = 0; j < n; )
                    {
                        result[i++] = (byte)(r * values[j++]);
                        result[i++] = (byte)(g * values[j++]);
                        result[i++] = (byte)(b * values[j++]);
                        result[i++] = (byte)(a * values[j++]);
                    }
                    break;
                }

            // Only 1, 3 or 4 channels map to RGBA. Any other count throws, with the count in the
            // message.
            default:
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(1104290902), $"{StringResources.GetString(1104292931)}{channels}");
                }
        }

        return result;
    }
}

internal sealed class MatrixPresets
{
    private Matrix4x4 inverse, matrix;
    public MatrixPresets() : this(DefaultMatrix) { }
    /// <summary>
    /// The inverse is computed once here, so model transforms don't invert the matrix on every
    /// call.
    /// </summary>
    public MatrixPresets(Matrix4x4 value) { matrix = value; Matrix4x4.Invert(matrix, out inverse); }
    public static readonly Matrix4x4 DefaultMatrix = Transforms.sse;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public WorldPoint TransformToWorld(in Paint2 value) { return new WorldPoint(Vector3.Transform(value.agul(), matrix)); }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Paint2 TransformToModel(in WorldPoint value) { return new Paint2(Vector3.Transform(value.ajha(), inverse)); }
}

internal abstract class ImageEncoderBase<T> : IReadOnlyHolder<T>, IImageFormatInfo where T : class, new()
{
    public abstract GemBox.Imaging.ImageFileFormat Format();
    public abstract string GetFileExtension();
    public virtual T Value() { return new T(); }
}

internal sealed class DirectorySourceProvider : SourceProvider
{
    internal override IEnumerable<UriItemCollection> GetSources()
    {
        // A non-fatal failure while locating or searching the directory yields an empty sequence,
        // while fatal exceptions are rethrown.
        try
        {
            var path = FindCurrentDirectory();
            if (path != null)
            {
                return new[] { new UriItemCollection(UriHelper2.ToUri(path), SystemFontProvider.agda(path, SearchOption.AllDirectories)) };
            }
            return Array.Empty<UriItemCollection>();
        }
        catch (Exception exception)
        {
            if (ExceptionExtensions.IsFatal(exception))
            {
                throw;
            }
            return Array.Empty<UriItemCollection>();
        }
    }

    internal static string FindCurrentDirectory()
    {
        var directory = Directory.GetCurrentDirectory();

        // A current directory equal to this resource string is treated as unusable, and the entry
        // assembly's directory is used instead.
        if (directory == StringResources.GetString(1104285408)) directory = null;
        if (directory == null)
        {
            var entryPath = AssemblyResolver.GetEntryAssemblyPath();
            if (string.IsNullOrEmpty(entryPath)) return null;

            // Going through Uri turns a file URI into a local path before its directory is taken.
            directory = Path.GetDirectoryName(new Uri(entryPath).LocalPath);
        }

        // The trailing separator lets callers append file names directly.
        if (directory[directory.Length - 1] != Path.DirectorySeparatorChar) directory += Path.DirectorySeparatorChar.ToString();

        return directory;
    }
}
