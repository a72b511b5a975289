/*
 * Extension helpers over documents and pixel containers. Both public GetSettings overloads use one
 * private lookup. It returns the document's own execution settings, or ExecutionSettings.Default()
 * when the document or its settings are null, and GetEncoder and GetMemoryPool read from that
 * result. GetEncoder maps a path's extension to a catalog and then to an encoder, and fails with a
 * NotSupportedException that lists what is registered. The Allocate overloads bound the requested
 * length by the container's capacity before passing allocation to its configuration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal static class DocumentExtensions
{
    public static EncoderBase2 GetEncoder(this Canvas3 a, string b)
    {
        Guard.NotNull<string>(b, ResourceStrings.GetString(-1865252294));
        // Path.GetExtension keeps the leading dot, so "page.png" yields ".png". A path without an
        // extension yields an empty string, and that is what the registry is searched with.
        string extension = Path.GetExtension(b);
        ICatalog catalog = DocumentExtensions.GetSettings(a).GetRegistry().FindByExtension(extension);
        if (catalog == null)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(ResourceStrings.GetString(-1865252309) + extension + ResourceStrings.GetString(-1865252240));
            // The message lists every known catalog with its extensions joined, one formatted line
            // each, so the caller sees which choices are supported.
            foreach (ICatalog item in DocumentExtensions.GetSettings(a).GetItems())
                stringBuilder.AppendFormat(ResourceStrings.GetString(-1865252262), (object) item.GetName(), (object) string.Join(ResourceStrings.GetString(-1865244128), item.GetExtensions()), (object) Environment.NewLine);
            throw new NotSupportedException(stringBuilder.ToString());
        }
        // A catalog can be known without an encoder registered for it. This second failure lists
        // each registered catalog with its encoder's type name instead.
        EncoderBase2 encoder = DocumentExtensions.GetSettings(a).GetRegistry().GetEncoder(catalog);
        if (encoder != null)
            return encoder;
        StringBuilder stringBuilder1 = new StringBuilder();
        stringBuilder1.AppendLine($"{ResourceStrings.GetString(-1865252309)}{extension}{ResourceStrings.GetString(-1865252172)}{catalog.GetName()}{ResourceStrings.GetString(-1865252240)}");
        foreach (KeyValuePair<ICatalog, EncoderBase2> keyValuePair in DocumentExtensions.GetSettings(a).GetRegistry().Encoders)
            stringBuilder1.AppendFormat(ResourceStrings.GetString(-1865252262), (object) keyValuePair.Key, (object) keyValuePair.Value.GetType().Name, (object) Environment.NewLine);
        throw new NotSupportedException(stringBuilder1.ToString());
    }

    public static void Apply(this Canvas3 a, CanvasOperationBase b) => a.Execute(b);

    public static Task SaveAsync(this Canvas3 a, SaveOptions2 b, CancellationToken c) => a.SaveCoreAsync(b, c);

    public static ExecutionSettings GetSettings(this Canvas3 a) => DocumentExtensions.GetSettings((IDocumentBase) a);

    public static ExecutionSettings GetSettings(this Handle a) => DocumentExtensions.GetSettings((IDocumentBase) a);

    /// <summary>
    /// The null-conditional call plus ?? covers two cases: a null document, and a document that
    /// returns no settings.
    /// </summary>
    private static ExecutionSettings GetSettings(IDocumentBase a) => (a != null ? a.GetExecutionSettings() : null) ?? ExecutionSettings.Default();

    public static IMemoryList<TPixel> GetPixelBuffer<TPixel>(this Chunk<TPixel> a) where TPixel : unmanaged, IPixel<TPixel>
    {
        // A null chunk turns the whole chain null, so a missing chunk and a missing buffer both
        // end in the same ArgumentNullException.
        IPixelBuffer<TPixel> buffer = a?.Configuration.Options.PixelBuffer;
        if (buffer == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865252201));
        return buffer;
    }

    public static Memory<TPixel> Allocate<TPixel>(this Chunk<TPixel> a, int b) where TPixel : unmanaged, IPixel<TPixel>
    {
        Guard.NotNull<Chunk<TPixel>>(a, ResourceStrings.GetString(-1865252223));
        // Together these checks bound b to the range from 0 to the capacity inclusive; with a
        // capacity of 100, a request of 100 passes and 101 does not.
        Guard.MustBeGreaterThanOrEqualTo(b, 0, ResourceStrings.GetString(-1865252108));
        Guard.MustBeLessThanOrEqualTo(b, a.GetCapacity(), ResourceStrings.GetString(-1865252108));
        return a.Configuration.Allocate(b);
    }

    public static Memory<TPixel> Allocate<TPixel>(this Image<TPixel> a, int b) where TPixel : unmanaged, IPixel<TPixel>
    {
        Guard.NotNull<Image<TPixel>>(a, ResourceStrings.GetString(-1865252223));
        Guard.MustBeGreaterThanOrEqualTo(b, 0, ResourceStrings.GetString(-1865252108));
        Guard.MustBeLessThanOrEqualTo(b, a.GetCapacity(), ResourceStrings.GetString(-1865252108));
        // Unlike the chunk overload, the image allocates through its root's data configuration.
        return a.Root.Data.Configuration.Allocate(b);
    }

    internal static MemoryPool GetMemoryPool(this IDocumentBase a) => DocumentExtensions.GetSettings(a).GetPolicy();
}
