/*
 * Base for output writers that map resources to indices and images and that memoize string names
 * for fonts and streams. Each name is computed once per key through kx.nxj, and later calls return
 * the stored name even if the underlying data has changed.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

internal abstract class ValueWriterBase : IOutputTarget {

    public abstract IOutputSink Convert(IOutputSink sink);
    public abstract bool TryResolve(object provider, PageSize size, ReportState state, [NotNullWhen(true)] out EmbeddedImage2 image);
    public abstract bool TryGetIndex(BackgroundType background, out int index);
    public abstract bool TryGetIndex(fvd value, out int index);
    public abstract bool TryGetIndex(IOutputTarget.iuu value, out int index);
    public abstract bool TryGetIndex(ColorStop[] stops, out int index);
    public abstract bool TryGetIndex(DrawableSource source, out int index);
    public abstract bool TryGetIndex(Bounds bounds, out int index);
    public abstract bool TryGetIndex(CharBuffer<byte> buffer, out int index);
    public abstract bool TryResolveObject(object value, out EmbeddedImage2 image);

    protected readonly Dictionary<FontSource, string> resourceStrings = new Dictionary<FontSource, string>();
    protected readonly Dictionary<Stream, string> streamStrings = new Dictionary<Stream, string>();

    protected ValueWriterBase() { }

    public string GetFontName(FontSource source) {
        if (!resourceStrings.TryGetValue(source, out string name)) {
            // The stream opened from the source is disposed once the name is built, and the result
            // is wrapped between two fixed strings.
            using (var stream = source.__ne0979b05ab432d4400d480c7())
                resourceStrings.Add(source, name = StringTable.bvwc(-1060901442) + kx.nxj(stream) + StringTable.bvwc(-1060649552));
        }
        return name;
    }

    public string GetStreamName(Stream stream) {
        // Keys are Stream instances, so the name belongs to the object rather than to its content,
        // and the caller keeps ownership of the stream.
        if (!streamStrings.TryGetValue(stream, out string name)) {
            streamStrings.Add(stream, name = kx.nxj(stream));
        }
        return name;
    }
}
